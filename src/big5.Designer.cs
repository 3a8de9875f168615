namespace PelriRia {
    /// <summary>
    ///   一個強型別的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，其透過類似 ResGen 或 Visual Studio 的工具
    // 利用來自專案的資源檔案產生的類別。
    // 若要加入或移除成員，請編輯 .ResX 檔案，然後重新執行 ResGen
    // (利用 /str 選項)，或是重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class big5 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal big5() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelriRia.big5", typeof(big5).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用這個強型別資源類別，針對所有的資源查閱覆寫目前執行緒的 CurrentUICulture 屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string about {
            get {
                return ResourceManager.GetString("about", resourceCulture);
            }
        }
        
        internal static string allcolumn {
            get {
                return ResourceManager.GetString("allcolumn", resourceCulture);
            }
        }
        
        internal static string appclose {
            get {
                return ResourceManager.GetString("appclose", resourceCulture);
            }
        }
        
        internal static string appname {
            get {
                return ResourceManager.GetString("appname", resourceCulture);
            }
        }
        
        internal static string begindownload {
            get {
                return ResourceManager.GetString("begindownload", resourceCulture);
            }
        }
        
        internal static string big5_txt {
            get {
                return ResourceManager.GetString("big5_txt", resourceCulture);
            }
        }
        
        internal static string close {
            get {
                return ResourceManager.GetString("close", resourceCulture);
            }
        }
        
        internal static string closelog {
            get {
                return ResourceManager.GetString("closelog", resourceCulture);
            }
        }
        
        internal static string column {
            get {
                return ResourceManager.GetString("column", resourceCulture);
            }
        }
        
        internal static string config {
            get {
                return ResourceManager.GetString("config", resourceCulture);
            }
        }
        
        internal static string contact {
            get {
                return ResourceManager.GetString("contact", resourceCulture);
            }
        }
        
        internal static string count {
            get {
                return ResourceManager.GetString("count", resourceCulture);
            }
        }
        
        internal static string dateerror {
            get {
                return ResourceManager.GetString("dateerror", resourceCulture);
            }
        }
        
        internal static string deletedoc {
            get {
                return ResourceManager.GetString("deletedoc", resourceCulture);
            }
        }
        
        internal static string download_restart {
            get {
                return ResourceManager.GetString("download_restart", resourceCulture);
            }
        }
        
        internal static string downloadend {
            get {
                return ResourceManager.GetString("downloadend", resourceCulture);
            }
        }
        
        internal static string downloading {
            get {
                return ResourceManager.GetString("downloading", resourceCulture);
            }
        }
        
        internal static string downloadlog {
            get {
                return ResourceManager.GetString("downloadlog", resourceCulture);
            }
        }
        
        internal static string gbk_txt {
            get {
                return ResourceManager.GetString("gbk_txt", resourceCulture);
            }
        }
        
        internal static string help {
            get {
                return ResourceManager.GetString("help", resourceCulture);
            }
        }
        
        internal static string lb_type {
            get {
                return ResourceManager.GetString("lb_type", resourceCulture);
            }
        }
        
        internal static string log {
            get {
                return ResourceManager.GetString("log", resourceCulture);
            }
        }
        
        internal static string login {
            get {
                return ResourceManager.GetString("login", resourceCulture);
            }
        }
        
        internal static string loginfailure {
            get {
                return ResourceManager.GetString("loginfailure", resourceCulture);
            }
        }
        
        internal static string loglist {
            get {
                return ResourceManager.GetString("loglist", resourceCulture);
            }
        }
        
        internal static string newversion {
            get {
                return ResourceManager.GetString("newversion", resourceCulture);
            }
        }
        
        internal static string noarticles {
            get {
                return ResourceManager.GetString("noarticles", resourceCulture);
            }
        }
        
        internal static string redate {
            get {
                return ResourceManager.GetString("redate", resourceCulture);
            }
        }
        
        internal static string redownload {
            get {
                return ResourceManager.GetString("redownload", resourceCulture);
            }
        }
        
        internal static string run {
            get {
                return ResourceManager.GetString("run", resourceCulture);
            }
        }
        
        internal static string search {
            get {
                return ResourceManager.GetString("search", resourceCulture);
            }
        }
        
        internal static string search_date {
            get {
                return ResourceManager.GetString("search_date", resourceCulture);
            }
        }
        
        internal static string show {
            get {
                return ResourceManager.GetString("show", resourceCulture);
            }
        }
        
        internal static string stopdownload {
            get {
                return ResourceManager.GetString("stopdownload", resourceCulture);
            }
        }
        
        internal static string style {
            get {
                return ResourceManager.GetString("style", resourceCulture);
            }
        }
        
        internal static string style1 {
            get {
                return ResourceManager.GetString("style1", resourceCulture);
            }
        }
        
        internal static string style2 {
            get {
                return ResourceManager.GetString("style2", resourceCulture);
            }
        }
        
        internal static string unlogin {
            get {
                return ResourceManager.GetString("unlogin", resourceCulture);
            }
        }
        
        internal static string waiting {
            get {
                return ResourceManager.GetString("waiting", resourceCulture);
            }
        }
    }
}
