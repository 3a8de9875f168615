/*
 * Holds one article and moves it between a JSON reply, an XML file on disk and generated HTML
 * pages. parsejson fills the fields from a JSON object. For type 1 articles with an image URL it
 * also downloads the image, makes a JPEG thumbnail that fits in 170x170, and copies the image and
 * body text into a subfolder named by signcode. parsejson builds its folder from the datetime
 * field, so that field must be assigned first, for example by save, delete or load. save writes
 * signcode_docid.xml and a matching .ok marker in the date folder under the configured save path,
 * and load reads that XML back. outputHtml renders one article, outputIndexHtml renders a card
 * grid, static helpers keep the last sign time in sign.dat, and ArticleObject reads and writes a
 * four-line resign record.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace PelriRia
{
    class Article
    {
        public String title = "";
        public String logo = "";
        public String content = "";
        public String author = "";
        public String columnname = "";
        public int columnid = 0;
        public int docid = 0;
        /// <summary>
        /// Local file name of the downloaded image inside dir, after any PNG to JPEG conversion;
        /// the index page shows the thumbnail named s plus this name.
        /// </summary>
        public String picfilename = "";
        public String outputnum = "";
        public String signtime = "";
        /// <summary>
        /// signcode and docid together name every per-article file: signcode_docid.xml, .ok, .html
        /// and _resign.dat, as well as the signcode subfolder made by parsejson.
        /// </summary>
        public String signcode = "";
        public String datetime = "";
        public int typeid = 0;

        /// <summary>
        /// Remote image URL from the JSON img field; save and outputHtml count it as present only
        /// when its trimmed length is more than 10 characters.
        /// </summary>
        public String img = "";
        public String coverpic = "";
        public String video = "";

        /// <summary>
        /// Date folder under the configured save path. parsejson, save and load set it, and
        /// outputHtml uses it to build the image path.
        /// </summary>
        public String dir = "";
        public java.util.Vector pics = new java.util.Vector();
        public java.util.Vector videos = new java.util.Vector();
        public java.util.HashMap picsMap = new java.util.HashMap();

        private MessageView messageView = null;
        private StringResource stringResource = null;

        public Article(MessageView mv)
        {
            messageView = mv;
            stringResource = new StringResource();
            appConfig = new AppConfig();
        }


        /// <summary>
        /// Result of the last parsejson, save, delete or load call; msg holds the server message or
        /// exception text when that call failed.
        /// </summary>
        public Boolean isSuccess = false;
        public String msg = "";
        private AppConfig appConfig = null;

        /// <summary>
        /// For docid 42 and signcode AB this returns AB_42.xml; save and load rely on this name,
        /// and delete finds the file with the pattern *_42.xml.
        /// </summary>
        private String getArticleFileName(String docid, String signcode)
        {
            return signcode + "_" + docid + ".xml";
        }

        /// <summary>
        /// Returns false with msg set when the reply's success value is the text false or when
        /// parsing or folder creation throws. An image failure sets isSuccess to false and clears
        /// img but keeps the text fields already filled.
        /// </summary>
        public Boolean parsejson(String json)
        {
            WebClient wc = new WebClient();
            this.isSuccess = false;
            this.msg = "";
            try
            {
                JObject jsonObj = JObject.Parse(json);
                // parsestring turns a missing key into an empty string, so only an explicit false
                // takes the error branch; a reply with no success key is treated as valid.
                String success = parsestring(jsonObj["success"]);
                if (success.Equals("false"))
                {
                    this.msg = parsestring(jsonObj["message"]);
                    messageView.Message("[" + this.datetime + "]下載稿件出錯，錯誤信息:" + this.msg, Color.Red);
                    return false;
                }
                this.title = parsestring(jsonObj["title"]);
                this.content = parsestring(jsonObj["content"]);
                this.author = parsestring(jsonObj["author"]);
                this.columnname = parsestring(jsonObj["columnname"]);
                this.outputnum = parsestring(jsonObj["outputnum"]);
                this.signcode = parsestring(jsonObj["signcode"]);
                this.signtime = parsestring(jsonObj["signtime"]);
                // parseint gives 0 for missing or non-numeric values, so a bad docid becomes 0
                // rather than an exception.
                this.docid = parseint(jsonObj["docid"]);
                this.columnid = parseint(jsonObj["column"]);
                this.typeid = parseint(jsonObj["type"]);

                // This local copy is used only in the progress messages below; the folder path is
                // built from the datetime field unchanged.
                string datetime = HttpUtils.convertToBig5(this.datetime);

                // The datetime field is not set in this method, so it must hold the date folder
                // name before the call; the folder is created if absent.
                this.dir = Path.Combine(appConfig.getSavePath(), this.datetime);
                if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
                img = parsestring(jsonObj["img"]);

                // Set before the image step, so a text-only article or one of another type reports
                // success with no download.
                this.isSuccess = true;

                if ( this.typeid == 1 && !string.IsNullOrEmpty(img))
                {

                    try
                    {
                        // The larger image is requested from the img URL with every occurrence of
                        // small replaced by big, and saved under the last path segment of img.
                        String bigimg = img.Replace("small", "big");
                        String pic = Path.GetFileName(img);
                        // URLs ending in mp4 skip the whole image step, leaving isSuccess true and
                        // img unchanged.
                        if (!pic.ToLower().EndsWith("mp4"))
                        {
                            messageView.Message("[" + datetime + "]正在下載圖片:" + img, Color.Blue);
                            wc.DownloadFile(bigimg, Path.Combine(dir, pic));
                            // If the big file cannot be opened as an image, the original URL is
                            // downloaded as m plus the name and the thumbnail is built from that;
                            // pic still names the big file.
                            if (!smallPic(Path.Combine(dir, pic), Path.Combine(dir, "s" + pic), 170, 170))
                            {
                                wc.DownloadFile(img, Path.Combine(dir, "m" + pic));
                                smallPic(Path.Combine(dir, "m" + pic), Path.Combine(dir, "s" + pic), 170, 170);
                            }
                            messageView.Message("[" + datetime + "]下載完成圖片:" + img, Color.Blue);

                            //轉JPG
                            if (pic.ToLower().EndsWith("png"))
                            {
                                FileUtils fileUtils = new FileUtils();
                                String filename = fileUtils.convertJPEG(Path.Combine(dir, pic));
                                img = img.Replace(pic, filename);
                                pic = filename;
                                smallPic(Path.Combine(dir, pic), Path.Combine(dir, "s" + pic), 170, 170);
                            }

                            picfilename = pic;
                            //保存圖片文件名和編號到sys文件夾
                            var sysFolder = Path.Combine(dir, this.signcode);
                            var txtFile = Path.Combine(sysFolder, this.signcode) + ".txt";
                            var imgExt = Path.GetExtension(pic) ;
                            if (imgExt.ToLower().Equals(".jpeg")) imgExt = ".jpg";
                            var imgFile = Path.Combine(sysFolder, this.signcode) + imgExt;
                            // signcode comes from the reply, so each derived path must resolve
                            // under dir; a value such as ../x throws here and the catch below
                            // handles it, before anything is written.
                            if (!isInsideFolder(dir, sysFolder) || !isInsideFolder(dir, txtFile) || !isInsideFolder(dir, imgFile))
                            {
                                throw new IOException("Invalid file name: " + this.signcode);
                            }
                            if (!System.IO.Directory.Exists(sysFolder)) System.IO.Directory.CreateDirectory(sysFolder);
                            // The text file holds only the article body and is replaced on each
                            // run.
                            using (StreamWriter sw = new StreamWriter(txtFile))
                            {
                                sw.WriteLine(this.content);
                            }

                            // Overwrite is on, so downloading the same article again replaces the
                            // earlier copy.
                            System.IO.File.Copy(Path.Combine(dir, pic), imgFile, true);
                        }

                    }
                    catch (Exception e)
                    {
                        // Any failure in the image step marks the whole parse as unsuccessful and
                        // clears img, so save writes no img element for this article.
                        this.isSuccess = false;
                        img = "";
                        if ( messageView != null) messageView.Message( e.Message, Color.Red);
                    }
                }

                return this.isSuccess;

            }
            catch (Exception e)
            {
                // Reached on JSON parse errors or folder creation failures; no message is shown,
                // only msg is set.
                this.isSuccess = false;
                this.msg = e.Message;
                return false;
            }
        }


        /// <summary>
        /// Writes the fields to signcode_docid.xml in the date folder and creates the .ok marker
        /// only after doc.Save returns. If the XML already exists nothing is written and the call
        /// still returns true, so delete must run first to replace a saved article.
        /// </summary>
        public Boolean save(String dateTime)
        {
            // Sets datetime so later getFileName, getReSignFileName and parsejson calls use this
            // date.
            this.datetime = dateTime;
            this.isSuccess = false;
            this.msg = "";
            string filename = "";
            List<String> picfiles = null;
            this.dir = "";
            try
            {
                
                //建立文檔目錄
                this.dir = Path.Combine(appConfig.getSavePath(), datetime);
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                filename = Path.Combine(dir, getArticleFileName(""+docid,signcode));
                // signcode is part of the file name; a value that would leave the date folder is
                // rejected with msg set and nothing written.
                if (!isInsideFolder(dir, filename))
                {
                    this.msg = "Invalid file name: " + signcode;
                    return false;
                }
                if ( File.Exists(filename ) == false )
                {
                    //建立文檔對象
                    String xml = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><Doc></Doc>";
                    XmlDocument doc = new XmlDocument();

                    doc.LoadXml(xml);

                    XmlNode node = doc.SelectSingleNode("Doc");
                    if ( node != null )
                    {
                        // Each field becomes one child element of Doc. load reads them back by
                        // these element names, so the names here and in load must match.
                        XmlNode element = doc.CreateElement("title");
                        element.InnerText = this.title;
                        node.AppendChild(element);
                        element = doc.CreateElement("content");
                        element.InnerText = this.content;
                        node.AppendChild(element);
                        element = doc.CreateElement("docid");
                        element.InnerText = this.docid + "";
                        node.AppendChild(element);
                        element = doc.CreateElement("columnname");
                        element.InnerText = this.columnname;
                        node.AppendChild(element);
                        element = doc.CreateElement("outputnum");
                        element.InnerText = this.outputnum;
                        node.AppendChild(element);
                        element = doc.CreateElement("signcode");
                        element.InnerText = this.signcode;
                        node.AppendChild(element);
                        element = doc.CreateElement("column");
                        element.InnerText = this.columnid + "";
                        node.AppendChild(element);
                        element = doc.CreateElement("author");
                        element.InnerText = this.author;
                        node.AppendChild(element);
                        element = doc.CreateElement("signtime");
                        element.InnerText = this.signtime;
                        node.AppendChild(element);
                        element = doc.CreateElement("datetime");
                        element.InnerText = this.datetime;
                        node.AppendChild(element);
                        element = doc.CreateElement("type");
                        element.InnerText = this.typeid+"";
                        node.AppendChild(element);
                        //新增圖片名字屬性
                        element = doc.CreateElement("picfilename");
                        element.InnerText = this.picfilename ?? "";
                        node.AppendChild(element);

                        // Same more-than-10-characters rule as outputHtml; a shorter img is left
                        // out, so a fresh Article loaded from this file keeps img empty.
                        if (this.img.Trim().Length > 10)
                        {
                            XmlElement picnode = doc.CreateElement("img");
                            picnode.InnerText = this.img;
                            node.AppendChild(picnode);
                        }

                        //保存書面XML
                        doc.Save(filename);
                        // For AB_42.xml the marker is AB_42.ok, containing the single line ok.
                        filename = Path.ChangeExtension(filename, ".ok");
                        createOkFile(filename);

                        // This path returns true without setting isSuccess, which stays false from
                        // the start of the method; callers should check the return value.
                        return true;
                    }
                }

                // Reached when the XML file already exists; this counts as success without
                // rewriting anything.
                this.isSuccess = true;
                
        }
            catch (Exception e)
            {
                this.isSuccess = false;
                this.msg = e.Message;
             
            }

            return this.isSuccess;
        }

        /// <summary>
        /// Matches on docid alone with *_docid.xml, so any signcode prefix matches, and only the
        /// first match is removed. It returns true when nothing matches. GetFiles runs outside the
        /// try, so a missing date folder throws to the caller instead of setting msg.
        /// </summary>
        public Boolean delete(String dateTime, int docid)
        {
            this.datetime = dateTime;
            this.isSuccess = false;
            this.msg = "";
            string filename = "";
            // A local dir, so this.dir is left as it was.
            string dir = Path.Combine(appConfig.getSavePath(), datetime);

            //此文檔已經下載過，需要刪除原有xml文件，重新保存文件
            String[] fileNames = System.IO.Directory.GetFiles(dir, "*_" + docid + ".xml");
            if (fileNames.Length == 0) return true;

            filename = fileNames[0];
            try
            {
                if (File.Exists(filename))  {
                    File.Delete(filename);
                }
                // The marker is removed after the XML, in the reverse of save's order; for
                // AB_42.xml it deletes AB_42.ok.
                filename = Path.ChangeExtension(filename, ".ok");
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                this.isSuccess = true;

            }
            catch (Exception e)
            {
                this.isSuccess = false;
                this.msg = e.Message;
            }

            return this.isSuccess;
        }

        /// <summary>
        /// Builds the same path save writes, savePath/dt/AB_42.xml for docid 42 and signcode AB,
        /// and loads it.
        /// </summary>
        public Boolean load(String dt,String docid,String signcode)
        {
            String filePath = Path.Combine(appConfig.getSavePath(), dt, getArticleFileName(docid,signcode));
            return load(filePath);
        }

        /// <summary>
        /// 載入稿件對象
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Boolean load(String filename)
        {
            this.isSuccess = false;
            this.msg = "";

            try
            {
                // dir comes from the file's folder, so outputHtml finds the image next to the XML.
                this.dir = System.IO.Path.GetDirectoryName(filename);
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(filename);
                // A file without a Doc root makes rootNode null; the ChildNodes access then
                // throws, and the exception text goes to msg.
                XmlNode rootNode = doc.SelectSingleNode("Doc");
                XmlNodeList nodes = rootNode.ChildNodes;
                // Elements are matched by name and unknown ones are ignored. Fields whose element
                // is absent keep their current values, so reusing one Article for several loads
                // can carry values over.
                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlNode node = nodes.Item(i);
                  
                    if ( node.Name.Equals("title")) this.title = node.InnerText;
                    if (node.Name.Equals("content")) this.content = node.InnerText;
                    if (node.Name.Equals("docid")) this.docid = this.parseint(node.InnerText);
                    if (node.Name.Equals("columnname")) this.columnname = node.InnerText;
                    if (node.Name.Equals("outputnum")) this.outputnum = node.InnerText;
                    if (node.Name.Equals("signcode")) this.signcode = node.InnerText;
                    if (node.Name.Equals("column")) this.columnid = this.parseint(node.InnerText);
                    if (node.Name.Equals("type")) this.typeid = this.parseint(node.InnerText);
                    if (node.Name.Equals("author")) this.author = node.InnerText;
                    if (node.Name.Equals("signtime")) this.signtime = node.InnerText;
                    if (node.Name.Equals("datetime")) this.datetime = node.InnerText;
                    if (node.Name.Equals("picfilename")) this.picfilename = node.InnerText;

                    if (node.Name.Equals("img")) this.img = node.InnerText;
                }
                this.isSuccess = true;
            }
            catch (Exception e)
            {
                this.isSuccess = false;
                this.msg = e.Message;
            }

            return this.isSuccess;
        }

        /// <summary>
        /// 生成HTML內容
        /// </summary>
        /// <returns></returns>
        public string outputHtml()
        {            
            // Builds one article page: the title at the configured font size plus 4 pt, a line
            // with outputnum, column name and sign time, an optional image, then the body.
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
            html.Append("<title>" + stringResource.GetString("appname") + "</title>");
            html.Append("</head>");
            html.Append("<body style=\"margin:0;min-width:800px;width:100%;background:#fff;\">");
            html.Append("<div style=\"background:#fff;margin:0 30px;padding:15px;border-top:0px solid #ddd;\">");
            html.Append("<div style=\"font-size:"+(appConfig.getFontsize()+4) +"pt;font-weight:bold;text-align:center\">" + System.Web.HttpUtility.HtmlEncode(this.title) + "</div>");
            html.Append("<div style=\"text-align:center;margin-top:10px;margin-bottom:5px\">" + System.Web.HttpUtility.HtmlEncode(this.outputnum) + "&nbsp;&nbsp;&nbsp;&nbsp;" + System.Web.HttpUtility.HtmlEncode(this.columnname) + "&nbsp;&nbsp;&nbsp;&nbsp;" + System.Web.HttpUtility.HtmlEncode(this.signtime) + "</div>");
            
            if (this.img != null && this.img.Trim().Length > 10)
            {
                html.Append("<div id=\"picid\" style=\"text-align:center;margin-top:15px\">");
                // The image path is dir plus picfilename, the full-size local copy rather than the
                // s thumbnail, displayed 600 pixels wide.
                html.Append("<img src='"+System.Web.HttpUtility.HtmlEncode(this.dir+"/"+picfilename) + "' width=600 />");
                html.Append("</div>");
            }
            // The body is inserted without HTML encoding; each newline becomes a br tag, and its
            // size is the configured font size plus 4 in px rather than pt.
            html.Append("<div id=\"contentid\" style=\"font-size:" + (appConfig.getFontsize()+4) +"px;line-height:200%;margin-top:30px;\">" + this.content.Replace("\n", "<br/>") + "</div>");
            html.Append("</div>");
            html.Append("</body></html>");
            return html.ToString();
        }
        public string getFileName()
        {
            // Result is savePath/datetime/signcode_docid.html, so datetime, signcode and docid
            // must already be set.
            string htmlFile = System.IO.Path.Combine(appConfig.getSavePath(), this.datetime);
            htmlFile = System.IO.Path.Combine(htmlFile, this.signcode + "_" + this.docid + ".html");
            return htmlFile;
        }

        public String getReSignFileName()
        {
            // For signcode AB and docid 42 this ends in AB_42_resign.dat, the four-line format
            // ArticleObject reads and writes.
            string htmlFile = System.IO.Path.Combine(appConfig.getSavePath(), this.datetime);
            htmlFile = System.IO.Path.Combine(htmlFile, this.signcode + "_" + this.docid + "_resign.dat");
            return htmlFile;            
        }

        /// <summary>
        /// Writes htmlcon and a line break as UTF-8 without a byte order mark, replacing any
        /// existing file. On failure it closes whatever was opened, ignores errors from a writer or
        /// stream that is still null, and returns false.
        /// </summary>
        public Boolean createHtmlFile(String filename, String htmlcon)
        {
            System.IO.FileStream stream = null;
            System.IO.StreamWriter writer = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                stream = new System.IO.FileStream(filename, System.IO.FileMode.Create);

                writer = new System.IO.StreamWriter(stream, encoding);
                writer.WriteLine(htmlcon);
                writer.Close();
                writer.Dispose();
                stream.Close();
                stream.Dispose();
                return true;
            }
            catch (Exception)
            {
               

                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch (Exception)
                {
                }
                try
                {
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Same write pattern as createHtmlFile with the fixed content ok; save calls it once the
        /// XML has been written.
        /// </summary>
        public Boolean createOkFile(String filename)
        {
            System.IO.FileStream stream = null;
            System.IO.StreamWriter writer = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                stream = new System.IO.FileStream(filename, System.IO.FileMode.Create);

                writer = new System.IO.StreamWriter(stream, encoding);
                writer.WriteLine("ok");
                writer.Close();
                writer.Dispose();
                stream.Close();
                stream.Dispose();
                return true;
            }
            catch (Exception)
            {


                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch (Exception)
                {
                }
                try
                {
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
                return false;
            }
        }


        /// <summary>
        /// Stores signtime in sign.dat in the date folder. It returns false without writing when
        /// that folder does not exist yet, so it works only after save or parsejson has created it.
        /// </summary>
        public static Boolean writeLastSignTime(string datetime, string signtime)
        {
            AppConfig appconfig = new AppConfig();
            string folder = Path.Combine(appconfig.getSavePath(), datetime);
            


            if (!System.IO.Directory.Exists(folder)) return false;
            string filePath = Path.Combine(folder, "sign.dat");
            System.IO.FileStream stream = null;
            System.IO.StreamWriter writer = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create);

                writer = new System.IO.StreamWriter(stream, encoding);
                writer.WriteLine(signtime);
                writer.Close();
                writer.Dispose();
                stream.Close();
                stream.Dispose();
                return true;
            }
            catch (Exception)
            {
                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch (Exception)
                {
                }
                try
                {
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the first line of sign.dat only if it is exactly 16 characters after trimming. A
        /// missing folder or file, other content, or an empty file gives an empty string; on an
        /// empty file ReadLine returns null and Trim throws into the catch.
        /// </summary>
        public static string getLastSignTime(string datetime)
        {
            AppConfig appconfig = new AppConfig();
            string folder = Path.Combine(appconfig.getSavePath(), datetime);

            if (!System.IO.Directory.Exists(folder)) return "";
            string filePath = Path.Combine(folder, "sign.dat");
            System.IO.FileStream stream = null;
            System.IO.StreamReader reader = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open);

                reader = new System.IO.StreamReader(stream, encoding);
                string data = reader.ReadLine().Trim();
                reader.Close();
                reader.Dispose();
                stream.Close();
                stream.Dispose();
                if (!string.IsNullOrEmpty(data) && data.Length == 16) return data;
                return "";
            }
            catch (Exception)
            {
                try
                {
                    reader.Close();
                    reader.Dispose();
                }
                catch (Exception)
                {
                }
                try
                {
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// Turns a null, meaning a missing JSON key, into an empty string and anything else into
        /// its ToString text.
        /// </summary>
        public string parsestring(Object obj)
        {
            try
            {

                if (obj == null) return "";
                return obj.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// "42" gives 42; null, "12a" or a number beyond int range gives 0.
        /// </summary>
        public int parseint(Object obj)
        {
            try
            {

                if (obj == null) return 0;
                return int.Parse(obj.ToString());
            }
            catch (Exception)
            {
                return 0;
            }
        }


        /// <summary>
        /// Scales oldfile to fit inside w by h while keeping its aspect ratio, and saves it as JPEG
        /// to newfile. It returns false instead of throwing when the file cannot be read as an
        /// image or the result cannot be saved.
        /// </summary>
        private bool smallPic(string oldfile, string newfile, int h, int w)
        {
            System.Drawing.Image imgUpload = null;
            System.Drawing.Image imgNail = null;
            try
            {
                imgUpload = System.Drawing.Image.FromFile(oldfile);
                System.Drawing.Image.GetThumbnailImageAbort callback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

                int oldheight = imgUpload.Height;   //원본이미지 높이
                int oldwidth = imgUpload.Width;     //원본이미지 넓이

                int newheight, newwidth;

                double ratio_h = oldheight * 1d / h;      // 높이에 대한 비율

                double ratio_w = oldwidth * 1d / w;       // 넓이에 대한 비율

                // The larger ratio decides, so the longer side fits: 1700x850 into 170x170 gives
                // ratio_w 10 and ratio_h 5, so maxratio is 10 and the result is 170x85.
                double maxratio = ratio_h > ratio_w ? ratio_h : ratio_w;      // 비율을 비교해서 큰 값의 비율로 적용한다.

                // Images already inside the box are kept at their own size, not enlarged.
                if (maxratio < 1.0)
                {
                    newheight = oldheight;
                    newwidth = oldwidth;
                }
                else
                {
                    // Math.Max keeps each side at least 1 pixel; a 3400x10 image has maxratio 20,
                    // and its height of 0.5 would otherwise truncate to 0.
                    newheight = Math.Max(1, (int)(oldheight / maxratio));
                    newwidth = Math.Max(1, (int)(oldwidth / maxratio));
                }

                // 섬네일 이미지 생성
                imgNail = imgUpload.GetThumbnailImage(newwidth, newheight, callback, System.IntPtr.Zero);

                // Always JPEG data whatever newfile's extension is, so the s thumbnail of a PNG is
                // still JPEG.
                imgNail.Save(newfile, System.Drawing.Imaging.ImageFormat.Jpeg);

                imgUpload.Dispose();
                imgNail.Dispose();
                return true;
            }
            catch (Exception)
            {
                if (imgUpload != null) imgUpload.Dispose();
                if (imgNail != null) imgNail.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Abort callback required by GetThumbnailImage; returning false never cancels.
        /// </summary>
        private bool ThumbnailCallback()
        {
            return false;

        }

        private static bool isInsideFolder(string folder, string path)
        {
            // Adds exactly one separator to the resolved folder, so a sibling such as dir2 does
            // not match dir, and the folder itself does not count as inside.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each article becomes one card: a clickable title, a thumbnail or the first 100
        /// characters of the body, the sign time, and outputnum with column name. Clicks call
        /// openDocument, which passes docid, signcode and this page's datetime to
        /// window.external.openWeb on the hosting browser control.
        /// </summary>
        public string outputIndexHtml(List<Article> lists,String datetime)
        {
            StringBuilder indexHtml = new StringBuilder();
            indexHtml.Append(html_head);
            indexHtml.Append(body_pre);
            string lastscript = " <script type='text/javascript'> "
                   + "function openDocument(signcode,docid){"
                   + "  window.external.openWeb(docid,signcode," +
                   "\""+datetime+"\""+
                   ");}" 
                   + "</script>  ";
            for (int i = 0; i < lists.Count; i++)
            {
                Article article = lists[i];
                // signcode sits inside a quoted JavaScript argument inside an HTML attribute, so
                // it is JavaScript-encoded first and then HTML-encoded.
                string signcode = System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.JavaScriptStringEncode(article.signcode));
                indexHtml.Append("<div class='imageContainer'>");
                indexHtml.Append("<div class='imageTitle'>"
                     +"<a href='#' onclick='javascript:openDocument(\"" + signcode + "\",\""+article.docid+"\")'"
                    + " style='font-size:14px;text-decoration: none;'>" + System.Web.HttpUtility.HtmlEncode(article.title) +  "</a></div>");
                indexHtml.Append("<div class='imageItem'>");
                // A picfilename longer than 10 characters selects the thumbnail, referenced as s
                // plus the name relative to the page; the index file and smallPic's output share
                // the date folder.
                if ( article.picfilename.Length>10)
                {
                    indexHtml.Append("<div class='imageObj'><div>" +
                        "<a href='#' onclick='javascript:openDocument(\"" + signcode + "\",\"" + article.docid + "\")'"
                        + " style='text-decoration: none;'>" +
                    "<img src='s" + System.Web.HttpUtility.HtmlEncode(article.picfilename) + "'  />" +
                     "</a></div></div>");
                }
                else
                {
                    string con = article.content;
                    // Articles without a long enough picfilename show up to 100 characters of body
                    // text, inserted without encoding.
                    if (!string.IsNullOrEmpty(con) && con.Length > 100) con = con.Substring(0, 100);

                    indexHtml.Append("<div class='imageObj'><div style='padding:10px;font-size:12px;overflow:hidden;line-height:200%'>" + con + "</div></div>");
                }
                indexHtml.Append("</div>");
                indexHtml.Append("<div class='imageTitle' style='font-size:14px;height:18px;text-align:left'>&nbsp;&nbsp;" + System.Web.HttpUtility.HtmlEncode(article.signtime) + "</div>");
                indexHtml.Append("<div class='imageTitle' style='font-size:14px;height:18px;text-align:left'>&nbsp;&nbsp;" + System.Web.HttpUtility.HtmlEncode(article.outputnum) + "&nbsp;&nbsp;&nbsp;&nbsp;" + System.Web.HttpUtility.HtmlEncode(article.columnname) + "</div>");       
                indexHtml.Append("</div>");
            }
            indexHtml.Append(body_tail);
            indexHtml.Append(lastscript);
            indexHtml.Append(html_tail);
            return indexHtml.ToString();
        }
        /// <summary>
        /// Same page shell with no cards and no script, for an empty list.
        /// </summary>
        public string outputBlankIndexHtml()
        {
            StringBuilder indexHtml = new StringBuilder();
            indexHtml.Append(html_head);
            indexHtml.Append(body_pre);
            indexHtml.Append(body_tail);
            indexHtml.Append(html_tail);
            return indexHtml.ToString();
        }

        /// <summary>
        /// Writes outputIndexHtml for lists to the index file of the date folder as UTF-8 without a
        /// byte order mark, replacing any earlier index; returns false on any failure.
        /// </summary>
        public Boolean createIndexHtmlFile(string datetime,List<Article> lists)
        {
            System.IO.FileStream stream = null;
            System.IO.StreamWriter writer = null;
            try
            {
                String filePath = getIndexFileName(datetime);
                string indexHtml = outputIndexHtml(lists,datetime);
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create);

                writer = new System.IO.StreamWriter(stream, encoding);
                writer.WriteLine(indexHtml);
                writer.Close();
                writer.Dispose();
                stream.Close();
                stream.Dispose();
                return true;
            }
            catch (Exception)
            {


                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch (Exception)
                {
                }
                try
                {
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        public String getIndexFileName(String datetime)
        {
            string htmlFile = System.IO.Path.Combine(appConfig.getSavePath(), datetime);
            // Hyphens are removed only in the file name: a datetime of a-b-c gives folder a-b-c
            // and file index_abc.html.
            htmlFile = System.IO.Path.Combine(htmlFile, "index_"+datetime.Replace("-","")+".html");
            return htmlFile;
        }


        /// <summary>
        /// Page head and CSS shared by both index builders. Cards are 215 pixels wide and float
        /// left, and imageObj's 95% bottom padding keeps a near-square box whose absolutely placed
        /// inner div centres the image or text.
        /// </summary>
        private string html_head = "<!DOCTYPE html><html lang='zh'><head><meta charset='utf-8'>"
            + "<meta http-equiv='X-UA-Compatible' content='IE=edge'>"
            + "<meta name='viewport' content='"+
            "width=device-width,"+
            "initial-scale=1.0'>"
            + "\t<title></title>" +
              "\t<style>\t" +
              "*{margin:0;padding:0;}.imageList{overflow:hidden;padding:10px;}" +
        ".imageContainer{float:left;width:215px;border:1px solid #dddddd;margin:3px;padding:3px}" +
        ".imageItem{margin:10px;}.imageObj{width:100%;padding-bottom:95%;position:relative;background:#f2f7fb}" +
        ".imageObj div{position:absolute;top:0;left:0;right:0;bottom:0;display:flex;justify-content:center;align-items:center;}" +
        ".imageObj img{display:block;object-fit:cover;}" +
        ".imageTitle{font-size:13px;text-align:center;height:33px;margin-top:2px;overflow:hidden}" +
              "</style>" +
            "</head>" +
            "<body>" ;
        private string body_pre = "<div style='width:100%;height:500px;'>" +
            "<div class='imageList'>";
        private string body_tail = "</div></div>";

        private string html_tail = "</body></html>";

    }

    /// <summary>
    /// One resign record from a four-line file holding docid, outputnum, signtime and optype in
    /// that order, the order writeReSignTime writes them.
    /// </summary>
    class ArticleObject
    {
        public int docid = 0;
        public String outputnum = "";
        public String signtime = "";
        public int optype = 0;

        public String msg = "";

        public ArticleObject()
        {
        }

        /// <summary>
        /// Returns false when the file is missing, has fewer than four lines, or its docid or
        /// optype line is not an integer; a missing line makes Trim throw into the inner catch.
        /// Fields read before the failure keep their new values.
        /// </summary>
        public Boolean read(string filename)
        {
            Boolean isSuccess = false;
            try
            {
                System.IO.FileStream stream = null;
                System.IO.StreamReader reader = null;

                try
                {
                    System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                    stream = new System.IO.FileStream(filename, System.IO.FileMode.Open);

                    reader = new System.IO.StreamReader(stream, encoding);
                    this.docid = int.Parse(reader.ReadLine().Trim());
                    this.outputnum = reader.ReadLine().Trim();
                    this.signtime = reader.ReadLine().Trim();
                    this.optype = int.Parse(reader.ReadLine().Trim());
                    reader.Close();
                    reader.Dispose();
                    stream.Close();
                    stream.Dispose();
                    return true;
                }
                catch (Exception)
                {
                    try
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                isSuccess = false;
                this.msg = e.Message;
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes the four lines read expects. docid, outputnum and signtime come from the
        /// arguments but optype comes from this object's field, so set optype before calling.
        /// </summary>
        public Boolean writeReSignTime( string filename,string docid,string outputnum,string signtime)
        {
            System.IO.FileStream stream = null;
            System.IO.StreamWriter writer = null;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                stream = new System.IO.FileStream(filename, System.IO.FileMode.Create);

                writer = new System.IO.StreamWriter(stream, encoding);
                writer.WriteLine(docid);
                writer.WriteLine(outputnum);
                writer.WriteLine(signtime);
                writer.WriteLine(this.optype);
                writer.Close();
                writer.Dispose();
                stream.Close();
                stream.Dispose();
                return true;
            }
            catch (Exception)
            {


                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch (Exception)
                {
                }
                try
                {
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception)
                {
                }
                return false;
            }

        }
    }

}
