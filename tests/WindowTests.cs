/*
 * Starts MainForm with no server running, over articles that SaveArticle put on disk. It checks
 * what the windows do with them: the day list, the grid filters, the article and index pages,
 * deletion, the log view and the language switch. Controls are found by name, buttons are pressed
 * through PerformClick, and a grid cell click is raised through reflection. Subjects is filled
 * before the window starts, so the column filter can map names to ids.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PelriRia.Tests
{
    /// <summary>
    /// The jobs on downloaded articles, from the windows as Program creates them.
    /// </summary>
    public class WindowTests : TestSupport
    {
        private MainForm StartWithArticles()
        {
            SaveArticle(today, 1, "文字一", "港聞", 1, false);
            SaveArticle(today, 2, "圖片二", "國際", 2, true);
            SaveArticle(today, 3, "文字三", "舊欄目", 2, false);
            // Both column names are mapped, so each filter by name also catches articles by
            // columnid.
            Subjects.Instance["港聞"] = "1";
            Subjects.Instance["國際"] = "2";
            return StartMainForm();
        }

        /// <summary>
        /// OnCellClick is protected, so it is reached through reflection. Column 1 is the title
        /// column that Titles reads.
        /// </summary>
        private static void ClickRow(MainForm form, int row)
        {
            DataGridView grid = Find<DataGridView>(form, "dgv_list");
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, row) });
        }

        [Fact]
        public void StartRemovesOldDayFoldersAndListsTheRecentDays()
        {
            // With listdays 5, the folder 6 days old is deleted with a message and the one 5 days
            // old is kept. The list then shows six days, newest first, from today back to Day(5).
            WriteConfig("listdays", "5", "autodelete", "true");
            Directory.CreateDirectory(Path.Combine(savePath, Day(6)));
            Directory.CreateDirectory(Path.Combine(savePath, Day(5)));
            MainForm form = StartMainForm();

            Assert.False(Directory.Exists(Path.Combine(savePath, Day(6))));
            Assert.True(Directory.Exists(Path.Combine(savePath, Day(5))));
            Assert.Contains("刪除目錄[" + Day(6) + "]", Messages(form));
            ListView days = Find<ListView>(form, "lv_days");
            Assert.Equal(Enumerable.Range(0, 6).Select(Day), days.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(today, days.SelectedItems[0].Text);
        }

        [Fact]
        public void WithoutAppConfigTheSettingsWindowOpensFirstAndItsValuesAreReadBack()
        {
            // Without app.config the settings window opens as a modal before the main window. The
            // handler records the default server text, then fills the fields and presses ok.
            File.Delete(ConfigFile);
            string server = null;
            OnDialog(dialog =>
            {
                server = Find<TextBox>(dialog, "server").Text;
                Find<TextBox>(dialog, "server").Text = serverUrl;
                Find<TextBox>(dialog, "username").Text = "desk";
                Find<TextBox>(dialog, "savepath").Text = savePath;
                Find<NumericUpDown>(dialog, "listdays").Value = 9;
                Find<NumericUpDown>(dialog, "waiting").Value = 20;
                Find<ComboBox>(dialog, "lang").SelectedIndex = 1;
                Find<CheckBox>(dialog, "autodown").Checked = false;
                Click(dialog, "ok");
            });
            MainForm form = StartMainForm();

            Assert.Equal("http://www.newsagency.example", server);
            AppConfig appConfig = new AppConfig();
            Assert.Equal(new object[] { serverUrl, "desk", savePath, 9, 20, "gbk", false },
                new object[] { appConfig.getUrl(), appConfig.getUserName(), appConfig.getSavePath(), appConfig.getListdays(), appConfig.GetIntSetting("waiting"), appConfig.getLang(), appConfig.isAutoDown });
            // listdays 9 gives ten days, today plus nine, just as 5 gave six.
            Assert.Equal(10, Find<ListView>(form, "lv_days").Items.Count);
        }

        [Fact]
        public void ChoosingADayColumnOrTypeFillsTheGrid()
        {
            MainForm form = StartWithArticles();
            Assert.Equal(new[] { "圖片二", "文字一", "文字三" }, Titles(form));

            Find<ComboBox>(form, "cb_type").SelectedItem = "文字";
            // The filters combine: the text type together with column 2 leaves only article 3,
            // because article 2 is a picture.
            Assert.Equal(new[] { "文字一", "文字三" }, Titles(form));
            Find<ComboBox>(form, "cb_column").SelectedItem = "國際";
            Assert.Equal(new[] { "文字三" }, Titles(form));
            Find<ComboBox>(form, "cb_type").SelectedItem = "圖文";
            Assert.Equal(new[] { "圖片二", "文字三" }, Titles(form));

            // Yesterday has no folder, so the grid empties and a no-match message is logged.
            Find<ListView>(form, "lv_days").Items[1].Selected = true;
            Assert.Empty(Titles(form));
            Assert.Contains("[" + Day(1) + "]沒有文檔匹配任何資料!", Messages(form));

            // Deleting the picture article's thumbnail does not drop it from the list.
            File.Delete(Path.Combine(savePath, today, "spicture_2.jpg"));
            Find<ListView>(form, "lv_days").Items[0].Selected = true;
            Assert.Equal(new[] { "圖片二", "文字三" }, Titles(form));
        }

        [Fact]
        public void ClickingARowShowsItsPage()
        {
            MainForm form = StartWithArticles();
            DataGridView grid = Find<DataGridView>(form, "dgv_list");
            int row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "圖片二").Index;
            // The page is written only on the click and is named signcode_docid.html. Its img uses
            // the full day-folder path.
            string page = Path.Combine(savePath, today, "SC2_2.html");
            Assert.False(File.Exists(page));
            ClickRow(form, row);

            string html = File.ReadAllText(page);
            Assert.Contains(">圖片二</div>", html);
            Assert.Contains("<img src='" + Path.Combine(savePath, today) + "/picture_2.jpg'", html);
        }

        [Fact]
        public void ThePicturePageListsTheArticlesAndOpensThemThroughOpenWeb()
        {
            Article marked = new Article(null);
            marked.docid = 5;
            marked.signcode = "SC'5";
            marked.title = "<b>五</b>";
            Assert.True(marked.save(today));
            MainForm form = StartWithArticles();
            Click(form, "show");

            // The index page is named after the day without its dashes, and its thumbnails are
            // relative file names.
            string index = Path.Combine(savePath, today, "index_" + today.Replace("-", "") + ".html");
            string html = File.ReadAllText(index);
            Assert.Contains(">圖片二</a>", html);
            Assert.Contains(">文字一</a>", html);
            Assert.Contains("<img src='spicture_2.jpg'", html);
            Assert.Contains("openDocument(\"SC2\",\"2\")", html);
            Assert.Contains("window.external.openWeb(docid,signcode,\"" + today + "\")", html);
            Assert.Contains("openDocument(\"SC\\u00275\",\"5\")", html);
            Assert.Contains(">&lt;b&gt;五&lt;/b&gt;</a>", html);
            Assert.DoesNotContain("SC'5", html);

            // The form is the browser's ObjectForScripting, so the page's window.external.openWeb
            // reaches MainForm.openWeb, which is called here directly with the same arguments.
            Assert.Same(form, Find<WebBrowser>(form, "wb_article").ObjectForScripting);
            form.openWeb("1", "SC1", today);
            Assert.Contains(">文字一</div>", File.ReadAllText(Path.Combine(savePath, today, "SC1_1.html")));
            form.openWeb("5", "SC'5", today);
            Assert.Contains(">&lt;b&gt;五&lt;/b&gt;</div>", File.ReadAllText(Path.Combine(savePath, today, "SC'5_5.html")));
        }

        [Fact]
        public void DeletingADayRemovesItsFolderAndEmptiesTheGrid()
        {
            MainForm form = StartWithArticles();
            // deletedoc acts on the selected day, which is today at startup.
            Click(form, "deletedoc");
            Assert.False(Directory.Exists(Path.Combine(savePath, today)));
            Assert.Empty(Titles(form));
        }

        [Fact]
        public void TheLogButtonShowsAndHidesTheMessagesThatTheLogFileKeeps()
        {
            MainForm form = StartMainForm();
            MessageView messageView = Find<MessageView>(form, "messageView");
            // The message view starts hidden, and the log button toggles it along with its own
            // caption.
            Assert.False(messageView.Visible);
            Click(form, "log");
            Assert.True(messageView.Visible);
            Assert.Equal("關閉紀錄列表", Find<Button>(form, "log").Text);
            Click(form, "log");
            Assert.False(messageView.Visible);
            Assert.Equal("紀錄列表", Find<Button>(form, "log").Text);

            // Today has no folder, so startup logs the no-match message both in the view and in
            // today's log file.
            string log = File.ReadAllText(Path.Combine(new AppConfig().getLogPath(), System.DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains("[" + today + "]沒有文檔匹配任何資料!", messageView.Text);
            Assert.Contains("[" + today + "]沒有文檔匹配任何資料!", log);
        }

        [Fact]
        public void TheLanguageButtonsChangeTheCaptionsAndAreSaved()
        {
            MainForm form = StartMainForm();
            Assert.Equal("刪除稿件", Find<Button>(form, "deletedoc").Text);
            // Each language button changes the captions and saves lang right away, as a new
            // AppConfig reads it back with no explicit save.
            Click(form, "gbk_txt");
            Assert.Equal("删除稿件", Find<Button>(form, "deletedoc").Text);
            Assert.Equal("gbk", new AppConfig().getLang());
            Click(form, "big5_txt");
            Assert.Equal("刪除稿件", Find<Button>(form, "deletedoc").Text);
            Assert.True(new AppConfig().isBig5());
        }
    }
}
