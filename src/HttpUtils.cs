/*
 * Talks to a configured HTTP server and manages locally saved article files. Instance methods
 * build GET URLs from the ip base address and send them through fetchURL. They then either return
 * the raw text or pass it to parsejson, which sets isSuccess and msg. msg, returnValue and
 * isSuccess are shared fields that each request method resets first, so callers read them right
 * after the call that set them. Static methods work on per-date folders under
 * appConfig.getSavePath(): they list and filter article XML files, extract ids from file names,
 * delete folders and compute date strings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace PelriRia
{
    class HttpUtils
    {
        object requestEncoding;
        /// <summary>
        /// Base server address; the constructor overwrites this default with appConfig.getUrl(),
        /// and setIp can replace it again.
        /// </summary>
        string ip = "http://www.sample-host.example";
        public string token = "";
        /// <summary>
        /// Holds the last error text or server message, cleared at the start of each request
        /// method.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// Trimmed body of the most recent fetchURL response. It is left in place after parsejson,
        /// so callers can read the full JSON after a successful check.
        /// </summary>
        public string returnValue = "";
        String url = "";
        bool isDebug = false;
        /// <summary>
        /// Set only by parsejson: true when the response's success field reads true in any letter
        /// case.
        /// </summary>
        bool isSuccess = false;
        /// <summary>
        /// Working copy of the HTML passed to parseHtmlPhotos, rewritten in place as images are
        /// found.
        /// </summary>
        public string htmlcon = "";
        AppConfig appConfig = null;
        /// <summary>
        ///  http請求實例化
        /// </summary>
        public HttpUtils()
        {
            appConfig = new AppConfig();
            this.ip= appConfig.getUrl();
        }


        /// <summary>
        /// Replaces the base address used by every later URL built in this instance.
        /// </summary>
        public void setIp(string ip)
        {
            this.ip = ip;

        }

        //檢查更新
        public string getApp()
        {

            return (this.ip + "/client/SetupPelriRia.msi");
        }

        //下載幫助
        public string getHelp()
        {

            return (this.ip + "/client/cnahelp.docx");
        }

      
        /// <summary>
        /// 登錄
        /// </summary>
        /// <param name="username">用戶名</param>
        /// <param name="pwd">密碼</param>
        /// <returns></returns>
        public bool login(string username, string pwd)
        {

            // Checks run in the order username, password, base address. The first empty one sets
            // msg and returns false before any network call; otherwise the three-argument overload
            // makes the request.
            returnValue = "";
            msg = "";
            if (string.IsNullOrEmpty(username))
            {
                msg = "登录用户名为空";
                return false;
            }
            if (string.IsNullOrEmpty(pwd))
            {
                msg = "登录密码为空";
                return false;
            }
            if (string.IsNullOrEmpty(ip))
            {
                msg = "采编地址为空";
                return false;
            }

            return login(ip, username, pwd);
        }
   /// <summary>
        /// 登錄
        /// </summary>
        /// <param name="username">用戶名</param>
        /// <param name="pwd">密碼</param>
        /// <returns></returns>
        public bool login(string ip, string username, string pwd)
        {

            returnValue = "";
            msg = "";
            // The stored token and truename on this instance's AppConfig are cleared before the
            // request, so a failed login leaves them empty.
            appConfig.token = "";
            appConfig.truename = "";
            try
            {

                url = ip + "/client/member_login.jsp?op=login&fn_username=" + urlencode(username) + "&fn_password=" + urlencode(pwd);
                string rtc = fetchURL(url);
                // fetchURL returns the literal "error" on any exception, with msg already holding
                // the exception text; otherwise parsejson decides the result from the success
                // field.
                if (rtc.Equals("error"))
                {
                    return false;

                }
                return parsejson(rtc);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }

        }
        //加載稿件列表
        public static List<Article> loadArticleList(string datetime,string columnname,string typename)
        {
            // Returns an empty list when the date folder does not exist; otherwise each *.xml file
            // in it is loaded as an Article and filtered.
            List<Article> result = new List<Article>();

            AppConfig appConfig = new AppConfig();

            string savepath = Path.Combine(appConfig.getSavePath(), datetime);
            if (!Directory.Exists(savepath))
                return result;
            string[] files = Directory.GetFiles(savepath, "*.xml");
            

            // Files are ordered by CustomComparer before loading, and the result keeps that order
            // because articles are appended as they pass the filters.
            Array.Sort(files, new CustomComparer());

            //載入稿件
            for (int i = 0; i < files.Length; i++)
            {
                Article article = new Article(null);
                //用來載入的文件名稱
                article.load(files[i]);

                // Files whose loaded docid is zero or negative are skipped.
                if (article.docid <= 0)
                {

                    continue;
                }


                // "圖文" keeps every article. For any other typename, typeid 0 is kept only when
                // typename is "文字", and typeid 1 only when it is "圖片"; other typeids pass
                // regardless. Example: typename "圖片" drops typeid 0 and keeps typeid 1.
                if(!typename.Equals("圖文") &&
                    (
                        (article.typeid==0 && !typename.Equals("文字"))||
                        (article.typeid == 1 && !typename.Equals("圖片")
                        )
                    )
                   )
                {

                    continue;
                }

                if (!string.IsNullOrEmpty(columnname))
                {
                    //先根據子欄目匹配，再根據欄目匹配
                    string subjectid =Subjects.Instance.getSubjectid(columnname);
                    // An article matches when its columnname equals the argument, or when its
                    // columnid, as text, equals the id Subjects gives for that name.
                    if (columnname.Equals(article.columnname)  || subjectid.Equals(article.columnid + ""))
                        result.Add(article);
                }
                else {
                    // A null or empty columnname keeps every article that passed the type filter.
                    result.Add(article);

                }
            }
            return result;
        }
        public static List<string> loadDocids(string datetime)
        {
            // Each id is the text between the first underscore and the next dot of an XML file
            // name. For example, "abc_123.xml" gives x1 3, x2 7 and the id "123". Names with no
            // underscore past the first character, or no dot after it, add nothing.
            List<string> result = new List<string>();
            AppConfig appConfig = new AppConfig();
            string savepath = Path.Combine(appConfig.getSavePath(), datetime);
            if (!Directory.Exists(savepath))
                return result;
            string[] files = Directory.GetFiles(savepath, "*.xml");

            for (int i = 0; i < files.Length; i++)
            {
                string filename = Path.GetFileName( files[i]);
                int x1 = filename.IndexOf('_');
                int x2 = filename.IndexOf('.', x1 + 1);
                if(x1>0 && x2 > x1)
                    result.Add(filename.Substring(x1+1,x2-x1-1));
      
            }
            return result;
        }

        public static bool deleteDayDocs(string datetime)
        {

            // A missing folder counts as success; a deletion error is shown in an error box and
            // reported as false.
            try
            {
                AppConfig appConfig = new AppConfig();

                string savepath = Path.Combine(appConfig.getSavePath(), datetime);
                if (!Directory.Exists(savepath))
                    return true;

                Directory.Delete(savepath, true);
                return true;
            }
            catch (Exception e)
            {

                MessageBoxEx.ShowError(null, "刪除已下載的稿件時出錯； ，錯誤信息：" + e.Message);
                return false;
            }

        }

        public static bool deleteDirectory(string datetime,MessageView mv)
        {

            string savepath = "";
            try
            {
                AppConfig appConfig = new AppConfig();

                savepath = Path.Combine(appConfig.getSavePath(), datetime);
                if (!Directory.Exists(savepath))
                    return true;

                Directory.Delete(savepath, true);
                return true;
            }
            catch (Exception ex)
            {
                // The failure is reported in red to mv, then an empty del.txt is created inside
                // the folder. A failure to create it is also reported, and false is returned
                // either way.
                mv.Message("刪除目錄[" + datetime + "]出錯:" + ex.Message, System.Drawing.Color.Red);
                try
                {
                    //創建一個文件，下次運行的時候刪除
                    System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(savepath,"del.txt"), System.IO.FileMode.Create);
                    fs.Close();
                    fs.Dispose();
                }
                catch (Exception ex2)
                {
                    mv.Message("創建目錄[" + datetime + "]下的del.txt文件時出錯:" + ex2.Message, System.Drawing.Color.Red);

                }
                return false;
            }

        }

        //加載從登錄日期到當前日期（或者簽收日期天）並且小於當前簽收日期的日期
        public static List<string> loadDateTime(string datetime)
        {
            AppConfig appConfig = new AppConfig();


            List<string> result = new List<string>();

            // datetime is parsed using appConfig.dateformat as the short date pattern, and every
            // added day is formatted with the same pattern.
            System.Globalization.DateTimeFormatInfo dateformat = new System.Globalization.DateTimeFormatInfo();
            dateformat.ShortDatePattern = appConfig.dateformat;
            DateTime tmpDatetime = Convert.ToDateTime(datetime, dateformat);
            // sp.Days counts whole days from the parsed date to now. Example: a date three days
            // back gives 3, so days +1, +2 and +3 are formatted, and the last equals today's
            // string.
            TimeSpan sp = System.DateTime.Now - tmpDatetime;

            string nowdatetime = System.DateTime.Now.ToString(appConfig.dateformat);
            result.Add(datetime);
            // Comparisons are on formatted strings, not DateTime values, so they follow date order
            // only when the format sorts as text. The input string itself is added first whenever
            // it parses.
            if (datetime.CompareTo(nowdatetime) < 0)
            {
                for (int j = 1; j <= sp.Days; j++)
                {

                    string d = tmpDatetime.AddDays(j).ToString(appConfig.dateformat);
                    // Days whose text sorts after today's are skipped.
                    if (d.CompareTo(nowdatetime) > 0)
                    {
                        continue;

                    }
                    result.Add(d);
                }


            }

            return result;

        }

        //刪除指定日期前的文件目錄
        //<summary>
        //刪除 指定日期前-datetimes
        //路徑形式 xx/datetimes
        //</summary>
        public static List<string> loadDateTimeDirectories(int days)
        {
            List<string> result = new List<string>();
            AppConfig appConfig = new AppConfig();
            string savepath = appConfig.getSavePath();
            if (!Directory.Exists(savepath))
                return result;

            string[] directories = Directory.GetDirectories(savepath);
            // The cutoff is now minus days, formatted. Full paths of subfolders whose names sort
            // before it as text are returned; with days 0 the cutoff is today. A missing save path
            // gives an empty list.
            DateTime datetime=System.DateTime.Now.AddDays(-1*days);
            string nowdatetime = datetime.ToString(appConfig.dateformat);
            for (int i = 0; i < directories.Length; i++)
            {
                string d = Path.GetFileName(directories[i]);
                if (d.CompareTo(nowdatetime) < 0)
                {
                    result.Add(directories[i]);
                    continue;

                }

            }
            return result;

        }

        public List<string> parseHtmlPhotos(string content)
        {
            htmlcon = content;
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(htmlcon))
                return result;

            int i = 0;
            int j = 0;
            do
            {

                // Each pass finds the first remaining src="/picpath; i+5 skips src=" and i+13
                // skips the whole prefix, so the value runs to the closing quote. The path is
                // stored and each occurrence in htmlcon becomes its bare file name, which removes
                // the match so the next search moves on.
                i = htmlcon.IndexOf("src=\"/picpath");
                j = i < 0 ? -1 : htmlcon.IndexOf("\"", i + 13);
                if (i >= 0 && j > i)
                {
                    //找到最近的>
                    //找到最近的寬度，
                    String tmp = htmlcon.Substring(i + 5, j - i - 5);
                    String tmp2 = Path.GetFileName(tmp);
                    result.Add(tmp);
                    htmlcon = htmlcon.Replace(tmp, tmp2);

                    int k = htmlcon.IndexOf(">", i);
                    int e1 = htmlcon.IndexOf("width=\"", i);
                    if (e1 >= 0)
                    {
                        int e = htmlcon.IndexOf("px", e1);
                        // A width is rewritten only when width=" follows the image, its px comes
                        // before the next > and the two are less than 12 characters apart.
                        // Example: width="640px" gives tmp "640", and every "640px" in htmlcon
                        // becomes "800px".
                        if (e >= 0 && e < k && e1 > e - 12)
                        {
                            tmp = htmlcon.Substring(e1 + 7, e - e1 - 7);
                            htmlcon = htmlcon.Replace(tmp + "px", "800px");
                        }
                    }

                }

            } while (i >= 0 && j > i);


            // The rewritten HTML stays in htmlcon for the caller to read.
            return result;
        }
    
        public string getSubjectList() {

            // Returns the raw response text, or an empty string on request failure with msg
            // holding the reason; the reply is not checked by parsejson here.
            returnValue = "";
            msg = "";
            isSuccess = false;
            try
            {

                url = ip + "/client/member_do.jsp?op=subject&lang="+appConfig.getLang();
                string rtc = fetchURL(url);
                if (rtc.Equals("error"))
                {
                    return "";

                }
                return rtc;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return "";
            }
 

        }


        public string getResignList(string dateTime)
        {

            returnValue = "";
            msg = "";
            isSuccess = false;
            try
            {

                // Only dateTime is URL-encoded; the language and user name from appConfig are
                // appended as they are.
                url = ip + "/client/member_do.jsp?op=clientrelist&datetime=" + urlencode(dateTime) + "&lang=" + appConfig.getLang()+"&un="+appConfig.getUserName();
                string rtc = fetchURL(url);
                if (rtc.Equals("error"))
                {
                    return "";

                }
                return rtc;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return "";
            }


        }

        //獲取稿件列表
        public bool getArticles(string signTime, string dateTime, MessageView mv)
        {

            returnValue = "";
            msg = "";
            isSuccess = false;
            try
            {

                // The returned bool reflects only the success field, while the full JSON list
                // stays in returnValue. Request failures are reported in red to mv together with
                // the URL.
                url = ip + "/client/member_do.jsp?op=clientlist&datetime=" + urlencode(dateTime) + "&downtime=" + urlencode(signTime) + "&un=" + appConfig.getUserName() + "&lang=" + appConfig.getLang();
                string rtc = fetchURL(url);
                if (rtc.Equals("error"))
                {
                    mv.Message("獲取稿件列表出錯，url：" + url, System.Drawing.Color.Red);
                    mv.Message("出錯信息：" + msg, System.Drawing.Color.Red);
                    return false;

                }
                // The return value is dropped because parsejson also sets isSuccess, which is what
                // gets returned.
                parsejson(rtc);
                return isSuccess;
            }
            catch (Exception ex)
            {
                mv.Message("獲取稿件列表出錯，url：" + url, System.Drawing.Color.Red);
                mv.Message("獲取稿件列表出錯信息："+ex.Message, System.Drawing.Color.Red);
                msg = ex.Message;
                return false;
            }


        }
        //根據id獲取稿件
        public string getArticle(string id,MessageView mv)
        {
            returnValue = "";
            msg = "";
            isSuccess = false;
            try
            {

                // Returns the raw text for one article id, or an empty string on failure.
                url = ip + "/client/member_do.jsp?op=clientfetchid&id=" + urlencode(id) + "&un=" + appConfig.getUserName() + "&lang=" + appConfig.getLang();
                string rtc = fetchURL(url);
                if (rtc.Equals("error"))
                {
                    return "";

                }
                return rtc;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return "";
            }


        }

        //獲取版本號
        public Boolean getVersion()
        {

            returnValue = "";
            msg = "";
            isSuccess = false;
            try
            {

                // The token value is the current short time string, so the URL changes with the
                // clock. The version data itself is left in returnValue.
                url = ip + "/client/member_do.jsp?op=version&token=" + System.DateTime.Now.ToShortTimeString();
                string rtc = fetchURL(url);
                if (rtc.Equals("error"))
                {
                    return false;

                }
                parsejson(rtc);
                return isSuccess;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }


        }

        
        //抓取網頁內容
        public string fetchURL(String url)
        {

            // Sends a GET with no proxy and no keep-alive and accepts gzip-compressed replies. It
            // reads the whole body as UTF-8 and returns it trimmed, also storing it in
            // returnValue. Any exception closes the response, puts its message in msg and returns
            // "error" instead of throwing.
            msg = "";
            HttpWebResponse webresponse = null;
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(url);
                webrequest.Proxy = null;
                webrequest.KeepAlive = false;
                webrequest.Method = "GET";
                webrequest.ContentType = "application/json; charset=UTF-8";


                webrequest.AutomaticDecompression = DecompressionMethods.GZip;
                webresponse = (HttpWebResponse)webrequest.GetResponse();
                Stream responseStream = webresponse.GetResponseStream();


                StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8);
                //這裡使用utf-8
                string results = streamReader.ReadToEnd();

                returnValue = results.Trim();

                streamReader.Close();
                responseStream.Close();
                if (webresponse != null)
                {
                    webresponse.Close();
                }
                if (webrequest != null)
                {
                    webrequest.Abort();
                }


                return results.Trim();
            }
            catch (Exception ex)
            {
                if (webresponse != null) webresponse.Close();
                msg = ex.Message;
                return "error";
            }

        }

        private string urlencode(string str)
        {
            // Percent-encodes using UTF-8 bytes for use in query strings.
            return System.Web.HttpUtility.UrlEncode(str,Encoding.GetEncoding("UTF-8"));

        }



        public Boolean parsejson(String json)
        {
            // Expects a JSON object with success and message fields; message goes to msg, and
            // isSuccess becomes true only for a success value of "true" in any case. A parse error
            // or a missing field throws inside the try and ends as false, with the exception text
            // in msg.
            isSuccess = false;
            msg = "";
            try
            {

                JObject result = JObject.Parse(json);
                string success = result["success"].ToString();
                msg = result["message"].ToString();
                if (!string.IsNullOrEmpty(success))
                {
                    if (success.ToLower().Equals("true"))
                        isSuccess = true;

                }
                //根據 success判斷是否成功



                return isSuccess;


            }
            catch (Exception e)
            {
                isSuccess = false;
                msg = e.Message;
                return false;

            }

        }


        /// <summary>
        ///  datetime.ToString("yyyy-MM-dd")
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string format(DateTime dt)
        {
            string result = "";
            try
            {
                // Uses a fixed yyyy-MM-dd pattern, independent of appConfig.dateformat.
                result = dt.ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
                result = "";
            }
            return result;
        }

        //转换大五碼
        public static string convertToBig5(string datetime)
        {
            return datetime;
        }

        //转换大陸碼
        public static string convertToGbk(string datetime)
        {
            // Input shorter than 10 characters after trimming is returned unchanged. Longer input
            // is rearranged as characters 6 onward, then 3–4, then 0–1, so "DD/MM/YYYY" becomes
            // "YYYY-MM-DD".
            if (string.IsNullOrEmpty(datetime) || datetime.Trim().Length < 10)
                return datetime;

            else
                return datetime.Substring(6) + "-" + datetime.Substring(3, 2) + "-" + datetime.Substring(0, 2);
        }

    }
}
