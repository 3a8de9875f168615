/*
 * Holds the program's settings as string keys and values in memory, loaded from an "appconfig" XML
 * file beside the executable and written back only when saveConfig is called. Typed getters read
 * the map and fall back to built-in defaults when a key is absent or empty, while setters change
 * only memory, so a saveConfig call is needed to persist them. The same object creates the working
 * folders, checks login through HttpUtils and appends to daily log files that it prunes to ten.
 * The constructor sets the paths and loads the file before any getter is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections;
using System.Windows.Forms; 

namespace PelriRia
{
    public class AppConfig
    {
        private const string SettingsRoot = "/Settings/";
        private const string LocalSection = "Local";
        private const string ValueAttribute = "Value";
        public string token = "";
        private string _appname= "PelriRia";
        /// <summary>
        /// Every stored setting, keyed by XML element name; its indexer returns null for an absent
        /// key, and its sorted order is the element order saveConfig writes.
        /// </summary>
        private SortedList sortedList = new SortedList();
        private SortedList documentList = new SortedList();
        /// <summary>
        /// Kept only in memory: setValue("login") sets this flag instead of the list, so it is
        /// never saved.
        /// </summary>
        private bool _isLogin = false;
        public string truename = "";
        /// <summary>
        /// Fixed once, at construction, to minute precision in yyyyMMddHHmm form.
        /// </summary>
        public string filename_time = DateTime.Now.ToString("yyyyMMddHHmm");
        public string datetimesecondformat = "yyyy-MM-dd HH:mm:ss";
        public string dateformat = "yyyy-MM-dd";
        public string big5dateformat = "dd/MM/yyyy";
        public string datetimeformat = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// Replaced in the constructor by the startup folder, as is configFileName.
        /// </summary>
        public string datapath = @"d:\hkcna";
        private string configFileName =@"d:\hkcna\app.config";
        private string siteurl = "http://www.newsagency.example";
        private string username = "guest";
        private string password = "guest";
        private string lang = "big5";
        /// <summary>
        /// Becomes true only after a file has been parsed without error.
        /// </summary>
        private bool isLoad = false;
        /// <summary>
        /// Starts true and turns false only when loadConfig finds no file; a later saveConfig does
        /// not reset it.
        /// </summary>
        private bool fileExist = true;
        /// <summary>
        /// Loading calls directoryExist, so building this object also creates the work, savepath
        /// and log folders under the startup folder.
        /// </summary>
        public AppConfig()
        {
            datapath = Application.StartupPath;
            configFileName = Path.Combine(datapath, "app.config");

            loadConfig();
        }
        public string appname
        {
            get
            {
                string _value = getValue("appname");
                if (string.IsNullOrEmpty(_value)) return _appname; else return _value;
            }
        }
        /// <summary>
        /// A missing key makes ToLower throw, which is swallowed; only "true" in any case gives
        /// true, so "True" is true and "yes" is false.
        /// </summary>
        public bool isDebug
        {
            get
            {
                string _value = "";
                try
                {
                    _value = getValue("debug").ToLower();
                }
                catch (Exception)
                {
                }
                if (string.IsNullOrEmpty(_value)) _value = "false";
                if (_value.Equals("true"))
                    return true;
                else
                    return false;

            }
        }
        public bool isAutoDown
        {
            get
            {
                if (getUserName().Equals("autouser"))
                    return true;
                else
                {
                    // A missing key makes ToLower throw before the assignment, so _value keeps
                    // "true" and auto-download defaults on. Only a present but empty element reads
                    // as false.
                    string _value = "true";
                    try
                    {
                        _value = getValue("autodown").ToLower();
                    }
                    catch (Exception)
                    {
                    }
                    if (string.IsNullOrEmpty(_value)) _value = "false";
                    if (_value.Equals("true"))
                        return true;
                    else
                        return false;
                }
            }
        }
        /// <summary>
        /// Defaults the other way from isDebug: a missing or empty key gives true, and any value
        /// but "true" gives false.
        /// </summary>
        public bool isAutoDelete
        {
            get
            {
                string _value = "";
                try
                {
                    _value = getValue("autodelete").ToLower();
                }
                catch (Exception)
                {
                }
                if (string.IsNullOrEmpty(_value)) _value = "true";
                if (_value.Equals("true"))
                    return true;
                else
                    return false;

            }
        }
        public bool isConfigFileExist
        {
            get
            {
                return fileExist;
            }
        }
        public int getCounts()
        {
            return sortedList.Count;
        }
        /// <summary>
        /// Returns null for an absent key, which is why callers that chain ToLower wrap the call in
        /// a catch.
        /// </summary>
        public string getValue(String node)
        {
            return (string)sortedList[node]; 
        }
        /// <summary>
        /// The keys "login" and "truename" never enter the list, so saveConfig does not write them;
        /// for other keys Remove then Add replaces a value, because Add throws on an existing key.
        /// </summary>
        public void setValue(String node, String _value)
        {
            if (node.Equals("login")) {
                if (_value.Equals("true")) _isLogin = true; else _isLogin = false;
            }
            else if (node.Equals("truename")) {
                truename = _value;
            }
            else { 
                sortedList.Remove(node);
                sortedList.Add(node, _value);
            }
        }
        /// <summary>
        /// Returns true whatever the outcome.
        /// </summary>
        public bool SetSetting(string key, string valueString)
        {
            setValue(key, valueString); 

            return true;
        }
        public string GetSetting(string key)
        {
            return getValue(key);
        }
        /// <summary>
        /// The section is ignored: all keys share one flat namespace.
        /// </summary>
        public string GetSetting(string section, string key)
        {
            return getValue(key);
        }
        /// <summary>
        /// An absent key gives 0, but a present non-numeric value such as "12a" makes
        /// Convert.ToInt32 throw to the caller.
        /// </summary>
        public int GetIntSetting(string key)
        {
            String value = GetSetting(key);
            if (value != null)
            {
                return Convert.ToInt32(value, 10);
            }
            return 0;
        }
        /// <summary>
        /// 读取配置文件
        /// </summary>
        public void loadConfig()
        {
            try
            {
                directoryExist();
                if (!File.Exists(configFileName))
                {
                    fileExist = false;
                    return;
                }
                // The list is cleared before parsing, so a malformed file leaves it empty and
                // every getter falls back to its default.
                sortedList.Clear();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(configFileName);
                // The root element must be named appconfig; otherwise xmlnode is null and the
                // resulting exception escapes, since only XmlException is caught.
                XmlNode xmlnode = xmldoc.SelectSingleNode("appconfig");
                XmlNodeList xmlnodelist = xmlnode.ChildNodes;
                foreach (XmlNode xnode in xmlnodelist)
                {
                    // Two child elements with the same name make Add throw an ArgumentException,
                    // which is not caught here.
                    sortedList.Add(xnode.Name, xnode.InnerText);
                }
                isLoad = true;
            }
            catch (XmlException e)
            {
            }
        }
        /// <summary>
        /// 保存配置到文件
        /// </summary>
        public void saveConfig()
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement rootNode = xmldoc.CreateElement("appconfig");
                // With no root yet, InsertBefore gets a null reference node and appends, so the
                // declaration lands first and the root follows it.
                xmldoc.InsertBefore(xmldecl, xmldoc.DocumentElement);
                xmldoc.AppendChild(rootNode); 
                for (int i = 0; i < this.sortedList.Count; i++)
                {
                    // Each key becomes an element name, so a key that is not a valid XML name
                    // throws; the catch swallows it and nothing is written.
                    XmlElement element = xmldoc.CreateElement((string)this.sortedList.GetKey(i));
                    element.InnerText = (string)this.sortedList[this.sortedList.GetKey(i)];
                    rootNode.AppendChild(element);
                }
                // The whole file is replaced with the current list contents.
                xmldoc.Save(configFileName);
            }
            catch (Exception e)
            {
            }
        }
        #region "登录"
        /// <summary>
        /// On a failed login the flag is left as it was, and false is returned.
        /// </summary>
        public bool autoLogin()
        {
            if (string.IsNullOrEmpty(getUrl()) || string.IsNullOrEmpty(getUserName()) || string.IsNullOrEmpty(getPassword()))
                return false;
            else
            {
                HttpUtils _HttpUtils = new HttpUtils();
                _HttpUtils.setIp(getUrl());
                if (_HttpUtils.login(getUserName(), getPassword()))
                {
                    setLogin(true);
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// While logged out, every call retries autoLogin, so each one may make a network request.
        /// </summary>
        public bool isLogin()
        {
            if (!_isLogin) {
                autoLogin();
            }
            return _isLogin;
        }
        public void setLogin(bool _value)
        {
            _isLogin = _value;
        }
        #endregion
        #region ConfigFile
        #region Value
        public string getUserName()
        {
            string _value = getValue("username");
            if (string.IsNullOrEmpty(_value))
            {
                return username;
            }
            else
                return _value;
        }
        public void setUsername(string _value)
        {
            this.setValue("username", _value);
        }
        public string getLang()
        {
            string _value = getValue("lang");
            if (string.IsNullOrEmpty(_value))
            {
                return lang;
            }
            else
                return _value;
        }
        /// <summary>
        /// The comparison is exact and case-sensitive: an absent lang falls back to "big5" and
        /// gives true, while "BIG5" gives false.
        /// </summary>
        public bool isBig5()
        {
            if(getLang().Equals("big5"))
                return true;
            else
                return false;
        }
        public void setLang(string _lang)
        {
            this.setValue("lang", _lang);
        }
        public void setLangGbk()
        {
            this.setValue("lang", "gbk");
        }
        public void setLangBig5()
        {
            this.setValue("lang", "big5");
        }

        /// <summary>
        /// Absent or empty gives 30 days; a non-numeric value makes int.Parse throw to the caller,
        /// as in getFontsize and getDowndays.
        /// </summary>
        public int getListdays() {
            string _value = getValue("listdays");
            if (string.IsNullOrEmpty(_value)) {
                return 30;
            }
            else
                return int.Parse(_value);
        }
        public void setListdays(string _value) {
            this.setValue("listdays", _value);
        }

        public int getFontsize()
        {
            string _value = getValue("fontsize");
            if (string.IsNullOrEmpty(_value))
            {
                return 14;
            }
            else
                return int.Parse(_value);
        }
        public void setFontsize(string _value)
        {
            this.setValue("fontsize", _value);
        }

        public int getDowndays()
        {
            string _value = getValue("downdays");
            if (string.IsNullOrEmpty(_value))
            {
                return 3;
            }
            else
                return int.Parse(_value);
        }
        public void setDowndays(string _value) {
            this.setValue("downdays", _value);
        }
        
        public string getPassword()
        {
            string _value = getValue("password");
            if (string.IsNullOrEmpty(_value))
            {
                return password;
            }
            else
                return _value;
        }
        public void setPassword(string _value) {
            this.setValue("password", _value);
        }
        
        public string getUrl()
        {
            string _value = getValue("server");
            if (string.IsNullOrEmpty(_value))
            {
                return siteurl;
            }
            else
                return _value;
        }
        public void setUrl(string _value) {
            this.setValue("server", _value);
        }
        private string getPath()
        {
            return Path.Combine(datapath, "work");
        }
        /// <summary>
        /// A stored value is returned as written; only the default is built under the work folder.
        /// </summary>
        public string getSavePath()
        {
            string _value = getValue("savepath");
            if (string.IsNullOrEmpty(_value))
            {
                return Path.Combine(getPath(), "savepath");
            }
            else
                return _value;
        }
        public void setSavePath(string path)
        {
            setValue("savepath", path);
        }

        /// <summary>
        /// directoryExist does not create this folder.
        /// </summary>
        public string getBackuppath()
        {
            string _value = getValue("backuppath");
            if (string.IsNullOrEmpty(_value))
            {
                return Path.Combine(getPath(), "backuppath");
            }
            else
                return _value;
        }
        public void setBackuppath(string path)
        {
            setValue("backuppath", path);
        }
        public string getLogPath()
        {
            return Path.Combine(getPath(), "log");
        }
        /// <summary>
        /// loadConfig calls this before reading the file, so on the first load getSavePath still
        /// sees an empty list and creates the default savepath, not a configured one.
        /// </summary>
        public void directoryExist()
        {
            if (!Directory.Exists(getPath())) Directory.CreateDirectory(getPath());
            if (!Directory.Exists(getSavePath())) Directory.CreateDirectory(getSavePath());
            if (!Directory.Exists(getLogPath())) Directory.CreateDirectory(getLogPath());
        }
        #endregion
        #endregion
        public bool log(string message)
        {
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {

                // One file per calendar day, named by date, so all of a day's messages go to the
                // same file.
                string filename = System.DateTime.Now.ToString("yyyyMMdd") + ".log";

                filename = Path.Combine(getLogPath(), filename);
                try
                {
                    string[] files = System.IO.Directory.GetFiles(getLogPath(), "*.log");
                    // With more than ten files, they are sorted by CustomComparer and every entry
                    // from index 10 on is deleted, e.g. 13 files lose indexes 12, 11 and 10; which
                    // files survive depends on that comparer's order.
                    if(files.Length>10)
                    {
                        // Pruning runs before the write, so a new day's file can make eleven files
                        // until the next call.
                        Array.Sort(files, new CustomComparer());
                        for (int i = files.Length - 1; i >= 10; i--)
                        {
                            System.IO.File.Delete(files[i]);
                        }
                    }
                }
                catch (Exception)
                {
                }
 
                // The false argument turns off the byte-order mark, so a new daily file does not
                // start with one.
                UTF8Encoding UTF8 = new UTF8Encoding(false);
                // Append creates the file when it does not exist and otherwise adds to its end.
                fs = new FileStream(filename, FileMode.Append);
                sw = new StreamWriter(fs, UTF8);
                // Each line reads " [yyyy-MM-dd HH:mm:ss] " followed by the message.
                string _message = " [" + System.DateTime.Now.ToString(datetimesecondformat) + "] ";
                sw.WriteLine(_message + message);
                sw.Close();
                sw.Dispose();
                fs.Close();
                fs.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                // If the FileStream failed to open, sw is still null; the NullReferenceException
                // from Close is caught by the inner catch.
                try
                {
                    sw.Close();
                    sw.Dispose();
                }
                catch (Exception ex2)
                {
                }
                try
                {
                    fs.Close();
                    fs.Dispose();
                }
                catch (Exception ex2)
                {
                }
            }
            // Reached only after a failure in the outer try.
            return false;


           
        }
    }

}
