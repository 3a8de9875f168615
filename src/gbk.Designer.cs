namespace PelriRia {
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是由 StronglyTypedResourceBuilder 自動產生的。
    // 若要加入或移除成員，請編輯您的 .ResX 檔案，然後重新執行 ResGen。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class gbk {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal gbk() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelriRia.gbk", typeof(gbk).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用這個強類型資源類別，為所有資源查閱覆寫目前執行緒的 CurrentUICulture 屬性。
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
        
        /// <summary>
        ///   查閱類似 <?xml version="1.0" encoding="utf-8"?>
        ///<!DOCTYPE root [
        ///    <!ENTITY ldquo '&#x201c;'>
        ///    <!ENTITY rdquo '&#x201d;'>
        ///    <!ENTITY ensp '&#x2002;'>
        ///    <!ENTITY emsp '&#x2003;'>
        ///    <!ENTITY nbsp '&#x00a0;'>]>
        ///<UserControl:Body xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml" xmlns:UserControl="clr-namespace:PelriRia;assembly=PelriRia">
        ///
        ///
        ///    <Grid Height="527" Width="683">
        ///        <Image Height="41" HorizontalAlignment="Left" Name="image1" Stretch="Fill" VerticalAlignment="Top" Width="130" Margin="25,362,0,0" Source="images/us.jpg" />
        ///        <Label Height="35" Name="label1" Width="201" Margin="190,362,263,130" FontSize="20" Foreground="#FF0000FF" FontWeight="Bold">
        /// [rest of string was truncated] 的當地語系化資源。
        /// </summary>
        internal static string about {
            get {
                return ResourceManager.GetString("about", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 全區域 的當地語系化資源。
        /// </summary>
        internal static string allcolumn {
            get {
                return ResourceManager.GetString("allcolumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 系統關閉... 的當地語系化資源。
        /// </summary>
        internal static string appclose {
            get {
                return ResourceManager.GetString("appclose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢應用程式名稱的當地語系化資源。
        /// </summary>
        internal static string appname {
            get {
                return ResourceManager.GetString("appname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 開始下載... 的當地語系化資源。
        /// </summary>
        internal static string begindownload {
            get {
                return ResourceManager.GetString("begindownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Big5 的當地語系化資源。
        /// </summary>
        internal static string big5_txt {
            get {
                return ResourceManager.GetString("big5_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 關閉 的當地語系化資源。
        /// </summary>
        internal static string close {
            get {
                return ResourceManager.GetString("close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 關閉紀錄列表 的當地語系化資源。
        /// </summary>
        internal static string closelog {
            get {
                return ResourceManager.GetString("closelog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 欄目 的當地語系化資源。
        /// </summary>
        internal static string column {
            get {
                return ResourceManager.GetString("column", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 系統參數設定 的當地語系化資源。
        /// </summary>
        internal static string config {
            get {
                return ResourceManager.GetString("config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 聯絡我們 的當地語系化資源。
        /// </summary>
        internal static string contact {
            get {
                return ResourceManager.GetString("contact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請選擇，每次抓取數量（預設 10）： 的當地語系化資源。
        /// </summary>
        internal static string count {
            get {
                return ResourceManager.GetString("count", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 時間格式不正確 的當地語系化資源。
        /// </summary>
        internal static string dateerror {
            get {
                return ResourceManager.GetString("dateerror", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 删除稿件 的當地語系化資源。
        /// </summary>
        internal static string deletedoc {
            get {
                return ResourceManager.GetString("deletedoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 重新下載.... 的當地語系化資源。
        /// </summary>
        internal static string download_restart {
            get {
                return ResourceManager.GetString("download_restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 下載完畢!. 的當地語系化資源。
        /// </summary>
        internal static string downloadend {
            get {
                return ResourceManager.GetString("downloadend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 系統正在下載... 的當地語系化資源。
        /// </summary>
        internal static string downloading {
            get {
                return ResourceManager.GetString("downloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 文檔異常日誌 的當地語系化資源。
        /// </summary>
        internal static string downloadlog {
            get {
                return ResourceManager.GetString("downloadlog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 簡體中文 的當地語系化資源。
        /// </summary>
        internal static string gbk_txt {
            get {
                return ResourceManager.GetString("gbk_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 使用說明 的當地語系化資源。
        /// </summary>
        internal static string help {
            get {
                return ResourceManager.GetString("help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 稿件類型 的當地語系化資源。
        /// </summary>
        internal static string lb_type {
            get {
                return ResourceManager.GetString("lb_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 紀錄列表 的當地語系化資源。
        /// </summary>
        internal static string log {
            get {
                return ResourceManager.GetString("log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 登入 的當地語系化資源。
        /// </summary>
        internal static string login {
            get {
                return ResourceManager.GetString("login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 用戶名或密码错误！ 的當地語系化資源。
        /// </summary>
        internal static string loginfailure {
            get {
                return ResourceManager.GetString("loginfailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 日誌清單 的當地語系化資源。
        /// </summary>
        internal static string loglist {
            get {
                return ResourceManager.GetString("loglist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 發現新的程式版本：{0},您需要下載更新才能登錄。 的當地語系化資源。
        /// </summary>
        internal static string newversion {
            get {
                return ResourceManager.GetString("newversion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 沒有文檔匹配任何資料! 的當地語系化資源。
        /// </summary>
        internal static string noarticles {
            get {
                return ResourceManager.GetString("noarticles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 重新發佈 的當地語系化資源。
        /// </summary>
        internal static string redate {
            get {
                return ResourceManager.GetString("redate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 再次下載新稿 的當地語系化資源。
        /// </summary>
        internal static string redownload {
            get {
                return ResourceManager.GetString("redownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 開始 的當地語系化資源。
        /// </summary>
        internal static string run {
            get {
                return ResourceManager.GetString("run", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 查詢 的當地語系化資源。
        /// </summary>
        internal static string search {
            get {
                return ResourceManager.GetString("search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 查詢日期： 的當地語系化資源。
        /// </summary>
        internal static string search_date {
            get {
                return ResourceManager.GetString("search_date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 顯示圖片 的當地語系化資源。
        /// </summary>
        internal static string show {
            get {
                return ResourceManager.GetString("show", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 停止下載 的當地語系化資源。
        /// </summary>
        internal static string stopdownload {
            get {
                return ResourceManager.GetString("stopdownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///    查詢類似 稿件顯示格式 的當地語系化資源。
        /// </summary>
        internal static string style {
            get {
                return ResourceManager.GetString("style", resourceCulture);
            }
        }
        
        /// <summary>
        ///    查詢類似 文字格式 的當地語系化資源。
        /// </summary>
        internal static string style1 {
            get {
                return ResourceManager.GetString("style1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 RTF追加編碼 的當地語系化資源。
        /// </summary>
        internal static string style2 {
            get {
                return ResourceManager.GetString("style2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 退出程式成功! 的當地語系化資源。
        /// </summary>
        internal static string unlogin {
            get {
                return ResourceManager.GetString("unlogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請選擇，若設定定時功能，請輸入等待時間，（單位：分鐘）： 的當地語系化資源。
        /// </summary>
        internal static string waiting {
            get {
                return ResourceManager.GetString("waiting", resourceCulture);
            }
        }
    }
}
