/*
 * Returns the text for a key from the big5 or gbk resources, choosing by isBig5 on an AppConfig
 * created with the object; a missing key gives null.
 */
namespace PelriRia
{
    /// <summary>
    /// 按設定的語言讀取 big5 或 gbk 資源中的文字。
    /// </summary>
    class StringResource
    {
        private AppConfig appConfig = new AppConfig();

        public string GetString(string key)
        {
            if (appConfig.isBig5())
                return big5.ResourceManager.GetString(key);
            else
                return gbk.ResourceManager.GetString(key);
        }
    }
}
