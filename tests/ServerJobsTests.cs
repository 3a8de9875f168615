/*
 * Drives MainForm against a NewsServer.Server on a free loopback port, fed with a server.json
 * built by Data. StartServer writes that JSON and starts the server, the app.config from
 * TestSupport points the client at it, and StartMainForm shows the window, which logs in as it
 * starts. Tests then click buttons and pump messages until run is enabled again. After that they
 * check the save folder, the message view text and the grid titles. A test may edit its JObject
 * and rewrite it with WriteServerData between downloads.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PelriRia.Tests
{
    /// <summary>
    /// The jobs that talk to the server, from the main window, against the stand-in server with the test's own data.
    /// </summary>
    public class ServerJobsTests : TestSupport
    {
        /// <summary>
        /// outputnum and signcode are derived from the id. For example, "101" gives "N101" and
        /// "S101", which is why the saved files are named S101_101.
        /// </summary>
        private static JObject ServerArticle(string id, string title, string column, string columnid, string signtime, string type, string img, string content)
        {
            return JObject.FromObject(new { id, title, content, author = "記者", columnname = column, column = columnid, outputnum = "N" + id, signcode = "S" + id, signtime, type, img });
        }

        /// <summary>
        /// Holds four articles: 101 is text, 102 is a picture with a picpath/small img, 103 is text
        /// with an img inside its content, and 104 is signed 40 days back. The account matches the
        /// username and password that WriteConfig writes. A version of "1.0.0" lets the login
        /// through, and "9.0.0" stops it.
        /// </summary>
        private JObject Data(string version)
        {
            return JObject.FromObject(new
            {
                version,
                accounts = new Dictionary<string, string> { { "newsroom", "secret" } },
                subjects = new[] { new { id = "1", name = "港聞" }, new { id = "2", name = "國際" } },
                articles = new[]
                {
                    ServerArticle("101", "文字稿", "港聞", "1", today + " 08:00", "0", "", "第一段。"),
                    ServerArticle("102", "圖片稿", "國際", "2", today + " 09:00", "1", "/picpath/small/parade_photo.png", "圖片說明。"),
                    ServerArticle("103", "內文圖片稿", "舊欄目", "2", today + " 10:00", "0", "", "<p>內文</p><img src=\"/picpath/content/summit_hall.png\" width=\"400px\">"),
                    ServerArticle("104", "舊日稿件", "港聞", "1", Day(40) + " 07:00", "0", "", "舊日的內容。"),
                },
                resign = new object[0],
            });
        }

        /// <summary>
        /// Draws the PNGs that articles 102 and 103 refer to, under the picpath folders of the
        /// server's data folder.
        /// </summary>
        private string StartServerWithPictures(JObject data)
        {
            string dataFolder = StartServer(data);
            DrawPicture(Path.Combine(dataFolder, "picpath", "big", "parade_photo.png"), ImageFormat.Png);
            DrawPicture(Path.Combine(dataFolder, "picpath", "small", "parade_photo.png"), ImageFormat.Png);
            DrawPicture(Path.Combine(dataFolder, "picpath", "content", "summit_hall.png"), ImageFormat.Png);
            return dataFolder;
        }

        /// <summary>
        /// Escape makes every character of part match literally.
        /// </summary>
        private static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void LoginFillsTheColumnsAndAWrongPasswordIsRefused()
        {
            StartServer(Data("1.0.0"));
            MainForm form = StartMainForm();
            Assert.Contains("newsroom登入成功", Messages(form));
            // The column box holds the all-regions entry first, then the subject names in the
            // server's order.
            Assert.Equal(new object[] { "全區域", "港聞", "國際" }, Find<ComboBox>(form, "cb_column").Items.Cast<object>());

            // WriteConfig rewrites the whole file, so only the password differs. OnDialog is set
            // before the window starts because the error box opens during login.
            WriteConfig("password", "wrong");
            string error = null;
            OnDialog(box => { error = BoxText(box); box.Close(); });
            MainForm refused = StartMainForm();
            Assert.Equal("用戶名或密碼錯誤！", error);
            Assert.DoesNotContain("登入成功", Messages(refused));
        }

        [Fact]
        public void ANewerServerVersionStopsTheLogin()
        {
            StartServer(Data("9.0.0"));
            MainForm form = StartMainForm();
            Assert.Contains("發現新的程式版本：9.0.0,您需要下載更新才能登錄。" + serverUrl + "/client/SetupPelriRia.msi", Messages(form));
            Assert.DoesNotContain("登入成功", Messages(form));
            // Only the all-regions entry is left, because the subjects never load.
            Assert.Single(Find<ComboBox>(form, "cb_column").Items);
        }

        [Fact]
        public void DownloadSavesTheDayWithItsPicturesAndAskesOnlyForNewerArticlesNextTime()
        {
            StartServerWithPictures(Data("1.0.0"));
            // With autodown on, startup downloads by itself, and the pump waits until run is
            // enabled again. Article 104 is 40 days old, so it does not land in today's folder.
            WriteConfig("autodown", "true", "downdays", "2");
            MainForm form = StartMainForm();
            Pump(() => Find<Button>(form, "run").Enabled);

            string day = Path.Combine(savePath, today);
            // Each article gets an .xml, and 101 also gets an .ok. Article 102's PNG is saved as
            // parade_photo.jpg plus an s-prefixed thumbnail, the content picture keeps its .png
            // name, and 102 also gets an S102 folder.
            foreach (string file in new[] { "S101_101.xml", "S101_101.ok", "S102_102.xml", "S103_103.xml", "parade_photo.jpg", "sparade_photo.jpg", "summit_hall.png", "S102/S102.jpg", "S102/S102.txt" })
                Assert.True(File.Exists(Path.Combine(day, file)), file);
            // The newest sign time of today's articles is 10:00, from 103.
            Assert.Equal(today + " 10:00", Article.getLastSignTime(today));
            Article pictureArticle = new Article(null);
            pictureArticle.load(today, "102", "S102");
            Assert.Equal("parade_photo.jpg", pictureArticle.picfilename);
            Article contentArticle = new Article(null);
            contentArticle.load(today, "103", "S103");
            // The content is stored with the img src cut to its file name and the width doubled,
            // the same rewrite that parseHtmlPhotos does.
            Assert.Equal("<p>內文</p><img src=\"summit_hall.png\" width=\"800px\">", contentArticle.content);
            Assert.Equal(new[] { "內文圖片稿", "圖片稿", "文字稿" }, Titles(form));
            Assert.Contains("開始下載...", Messages(form));
            Assert.Contains("下載完畢!.", Messages(form));

            Find<ComboBox>(form, "cb_column").SelectedItem = "國際";
            // Column id 2 matches 102 by name and 103 by id.
            Assert.Equal(new[] { "內文圖片稿", "圖片稿" }, Titles(form));

            // 101's file stays deleted after a second run, so the run asks only for articles newer
            // than the stored last sign time. The picture message appears once across both runs.
            File.Delete(Path.Combine(day, "S101_101.xml"));
            Download(form, "run");
            Assert.False(File.Exists(Path.Combine(day, "S101_101.xml")));
            Assert.Equal(1, Count(Messages(form), "正在下載圖片"));
        }

        [Fact]
        public void ARepublishedArticleIsFetchedAgainOnce()
        {
            JObject data = Data("1.0.0");
            StartServer(data);
            MainForm form = StartMainForm();
            Download(form, "run");
            data["articles"][0]["title"] = "文字稿（更正）";
            // A resign entry with a later sign time, written together with the changed title, is
            // meant to make the next run fetch 101 again.
            data["resign"] = JArray.FromObject(new[] { new { docid = "101", outputnum = "N101", signtime = today + " 11:30", optype = "1" } });
            WriteServerData(data);

            Download(form, "run");
            Article article = new Article(null);
            Assert.True(article.load(today, "101", "S101"));
            Assert.Equal("文字稿（更正）", article.title);
            ArticleObject record = new ArticleObject();
            // getReSignFileName locates the record that holds the resign entry's sign time.
            Assert.True(record.read(article.getReSignFileName()));
            Assert.Equal(today + " 11:30", record.signtime);

            // A third run with the same entry still leaves one republish message, so an entry that
            // is already recorded is not fetched again.
            Download(form, "run");
            Assert.Equal(1, Count(Messages(form), "重新發佈:文字稿（更正）"));
        }

        [Fact]
        public void SearchTakesADayAsDdMmYyyyAndDownloadsIt()
        {
            StartServer(Data("1.0.0"));
            MainForm form = StartMainForm();
            string error = null;
            OnDialog(box => { error = BoxText(box); box.Close(); });
            // A yyyy-MM-dd day is refused, while dd/MM/yyyy is accepted.
            Find<TextBox>(form, "tb_search_date").Text = Day(40);
            Click(form, "search");
            Assert.Equal("時間格式不正確", error);

            Find<TextBox>(form, "tb_search_date").Text = System.DateTime.Now.AddDays(-40).ToString("dd/MM/yyyy");
            Download(form, "search");
            Assert.Equal(Day(40), Find<ListView>(form, "lv_days").SelectedItems[0].Text);
            Assert.Equal(new[] { "舊日稿件" }, Titles(form));
            // Only the searched day is saved. autodown is off, so today's folder is never made.
            Assert.False(Directory.Exists(Path.Combine(savePath, today)));
        }

        [Fact]
        public void HelpIsDownloadedIntoTheProgramsFolder()
        {
            string dataFolder = StartServer(Data("1.0.0"));
            Directory.CreateDirectory(Path.Combine(dataFolder, "client"));
            File.WriteAllText(Path.Combine(dataFolder, "client", "cnahelp.docx"), "使用說明");
            // The local copy is deleted first, so the read proves that a fresh download happened.
            // The dialog closed below is the box that opens after help is clicked.
            string help = Path.Combine(Application.StartupPath, "cnahelp.docx");
            File.Delete(help);
            MainForm form = StartMainForm();
            OnDialog(box => box.Close());
            Click(form, "help");
            Assert.Equal("使用說明", File.ReadAllText(help));
        }
    }
}
