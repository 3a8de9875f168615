/*
 * Builds the main window from a button bar, a filter bar, a day list, an article grid, a browser
 * pane and a hidden message panel; Load may delete old day folders and log in, then fills the day
 * list. Choosing a day, column or type reloads the grid through showArticles, and clicking a row
 * calls openWeb, which writes an HTML file and shows it. Downloads run on at most one background
 * thread, started by the run button, the date search, the timer or login. download walks the days,
 * fetching unsaved articles and then re-signed ones. The volatile stopDownload flag is cleared in
 * startDownload and set by the stop button.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace PelriRia
{
    /// <summary>
    /// 主窗口：日期列表、稿件列表、稿件顯示和消息面板。
    /// </summary>
    [ComVisible(true)]
    public class MainForm : Form
    {
        /// <summary>
        /// openConfig replaces this after the settings dialog closes, so later reads go through a
        /// fresh instance.
        /// </summary>
        private AppConfig appConfig = null;
        private StringResource stringResource = null;

        private FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
        private FlowLayoutPanel filterPanel = new FlowLayoutPanel();
        private Button btn_run = null;
        private Button btn_stopdownload = null;
        private Button btn_log = null;
        private TextBox tb_search_date = new TextBox();
        private ComboBox cb_column = new ComboBox();
        private ComboBox cb_type = new ComboBox();
        private ListView lv_days = new ListView();
        private DataGridView dgv_list = new DataGridView();
        private WebBrowser wb_article = new WebBrowser();
        private MessageView messageView = new MessageView();
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs runDownload on the UI thread. A tick during
        /// a running download does nothing, because startDownload returns early.
        /// </summary>
        private System.Windows.Forms.Timer downloadTimer = new System.Windows.Forms.Timer();

        private ListViewDelegate listViewDelegate = null;
        private ComboBoxDelegate comboBoxDelegate = null;
        private DocumentDataGridView documentDataGridView = null;
        private ButtonControlDelegate buttonControlDelegate = new ButtonControlDelegate();
        /// <summary>
        /// Holds the rows last loaded into the grid. btn_show_Click builds its index page from this
        /// list, so the page follows the current filters.
        /// </summary>
        private List<Article> articles = new List<Article>();
        private Thread downloadThread = null;
        /// <summary>
        /// The flag is volatile so the download thread sees the stop button's write. It is read
        /// only between articles and days, so a stop waits for the article in progress.
        /// </summary>
        private volatile bool stopDownload = false;

        public MainForm()
        {
            appConfig = new AppConfig();
            this.Size = new Size(1100, 760);

            addButton("login", delegate { login(); });
            // openConfig swaps appConfig, so the day list is rebuilt in case listdays changed.
            addButton("config", delegate { openConfig(); loadDays(); });
            btn_run = addButton("run", delegate { runDownload(); });
            // This only sets the flag; the download thread re-enables both buttons itself when it
            // ends.
            btn_stopdownload = addButton("stopdownload", delegate { stopDownload = true; });
            btn_stopdownload.Enabled = false;
            addButton("deletedoc", btn_deletedoc_Click);
            addButton("show", btn_show_Click);
            btn_log = addButton("log", delegate { messageView.Visible = !messageView.Visible; setCaptions(); });
            addButton("big5_txt", delegate { appConfig.setLangBig5(); appConfig.saveConfig(); setCaptions(); });
            addButton("gbk_txt", delegate { appConfig.setLangGbk(); appConfig.saveConfig(); setCaptions(); });
            addButton("help", btn_help_Click);

            addControl(filterPanel, new Label(), "search_date");
            addControl(filterPanel, tb_search_date, "tb_search_date");
            Button btn_search = addControl(filterPanel, new Button(), "search");
            btn_search.Click += btn_search_Click;
            addControl(filterPanel, new Label(), "column");
            addControl(filterPanel, cb_column, "cb_column");
            addControl(filterPanel, new Label(), "lb_type");
            addControl(filterPanel, cb_type, "cb_type");
            cb_column.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_type.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_type.Items.AddRange(new object[] { "圖文", "文字", "圖片" });
            cb_type.SelectedIndex = 0;
            cb_column.SelectedIndexChanged += delegate { showArticles(); };
            cb_type.SelectedIndexChanged += delegate { showArticles(); };

            lv_days.Name = "lv_days";
            lv_days.View = View.Details;
            lv_days.Columns.Add("日期", 110);
            lv_days.FullRowSelect = true;
            lv_days.HideSelection = false;
            lv_days.MultiSelect = false;
            lv_days.Width = 130;
            lv_days.SelectedIndexChanged += delegate { showArticles(); };

            dgv_list.Name = "dgv_list";
            dgv_list.Columns.Add(new DataGridViewImageColumn());
            // Text columns follow the image column at index 0, so title is 1 and the last is 8.
            // setCaptions renames headers 2 and 3, and dgv_list_CellClick reads cells 5 to 7, by
            // these positions.
            foreach (string header in new string[] { "標題", "欄目", "類型", "簽發時間", "日期", "稿號", "簽發編碼", "發稿編號" })
                dgv_list.Columns.Add(header, header);
            dgv_list.Columns[0].HeaderText = "圖片";
            dgv_list.Columns[1].Width = 360;
            dgv_list.AllowUserToAddRows = false;
            dgv_list.ReadOnly = true;
            dgv_list.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv_list.Height = 260;
            dgv_list.CellClick += dgv_list_CellClick;

            wb_article.Name = "wb_article";
            // Lets script in the shown page call this form's public methods through
            // window.external, which needs the ComVisible attribute on the class.
            wb_article.ObjectForScripting = this;
            messageView.Name = "messageView";
            messageView.Height = 150;
            messageView.Visible = false;

            wb_article.Dock = DockStyle.Fill;
            dgv_list.Dock = DockStyle.Top;
            messageView.Dock = DockStyle.Bottom;
            lv_days.Dock = DockStyle.Left;
            filterPanel.Dock = DockStyle.Top;
            buttonPanel.Dock = DockStyle.Top;
            filterPanel.AutoSize = true;
            buttonPanel.AutoSize = true;
            // Docking is laid out from the end of the collection. buttonPanel takes the top,
            // filterPanel sits below it and lv_days takes the whole left side beneath them.
            // messageView takes the bottom of the rest, dgv_list the top of what remains, and
            // wb_article fills the rest, so changing this order changes the layout.
            this.Controls.AddRange(new Control[] { wb_article, dgv_list, messageView, lv_days, filterPanel, buttonPanel });

            listViewDelegate = new ListViewDelegate(lv_days);
            comboBoxDelegate = new ComboBoxDelegate(cb_column);
            documentDataGridView = new DocumentDataGridView(dgv_list, 1);
            downloadTimer.Tick += delegate { runDownload(); };
            this.Load += MainForm_Load;
            // This call must come last: it uses btn_log and comboBoxDelegate, which are still null
            // earlier in the constructor.
            setCaptions();
        }

        private T addControl<T>(Control parent, T control, string name) where T : Control
        {
            control.Name = name;
            control.AutoSize = !(control is TextBox || control is ComboBox);
            if (control is Label) control.Padding = new Padding(0, 6, 0, 0);
            parent.Controls.Add(control);
            return control;
        }

        private Button addButton(string name, EventHandler click)
        {
            Button button = addControl(buttonPanel, new Button(), name);
            button.Click += click;
            return button;
        }

        /// <summary>
        /// 從 StringResource 重新讀取所有標題：控件名稱就是資源的鍵。
        /// </summary>
        private void setCaptions()
        {
            stringResource = new StringResource();
            this.Text = stringResource.GetString("appname");
            foreach (Control parent in new Control[] { buttonPanel, filterPanel })
            {
                foreach (Control control in parent.Controls)
                {
                    string text = stringResource.GetString(control.Name);
                    if (text != null) control.Text = text;
                }
            }
            // Runs after the loop, because the loop gives the log button the log caption whether
            // or not the panel is showing.
            btn_log.Text = stringResource.GetString(messageView.Visible ? "closelog" : "log");
            dgv_list.Columns[2].HeaderText = stringResource.GetString("column");
            dgv_list.Columns[3].HeaderText = stringResource.GetString("lb_type");
            comboBoxDelegate.AddColumn(new List<string>(Subjects.Instance.Keys));
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // isConfigFileExist is checked again below, after openConfig has replaced appConfig,
            // so login waits until a config exists.
            if (!appConfig.isConfigFileExist) openConfig();
            if (appConfig.isAutoDelete)
            {
                foreach (string folder in HttpUtils.loadDateTimeDirectories(appConfig.getListdays()))
                {
                    string day = Path.GetFileName(folder);
                    if (HttpUtils.deleteDirectory(day, messageView))
                        messageView.Message("刪除目錄[" + day + "]", Color.Blue);
                }
            }
            if (appConfig.isConfigFileExist) login();
            loadDays();
        }

        private void openConfig()
        {
            new ConfigForm().ShowDialog(this);
            appConfig = new AppConfig();
            setCaptions();
        }

        private void loadDays()
        {
            listViewDelegate.Clear();
            // The cutoff is now minus listdays, formatted with dateformat: listdays 7 on day 10 of
            // a month gives day 3. Selecting the first day raises SelectedIndexChanged and so
            // loads its articles.
            foreach (string day in HttpUtils.loadDateTime(DateTime.Now.AddDays(-appConfig.getListdays()).ToString(appConfig.dateformat)))
                listViewDelegate.AddListViewItem(day);
            if (lv_days.Items.Count > 0) lv_days.Items[0].Selected = true;
        }

        private string selectedDay()
        {
            if (lv_days.SelectedItems.Count == 0) return null;
            return lv_days.SelectedItems[0].Text;
        }

        private void showArticles()
        {
            string day = selectedDay();
            if (day == null) return;
            // Index 0 of the column combo means no column filter and is sent as an empty string.
            string column = cb_column.SelectedIndex > 0 ? cb_column.Text : "";
            articles = HttpUtils.loadArticleList(day, column, cb_type.Text);
            documentDataGridView.load(articles);
            documentDataGridView.sort(dgv_list);
            if (articles.Count == 0)
                messageView.Message("[" + day + "]" + stringResource.GetString("noarticles"), Color.Blue);
        }

        private void dgv_list_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            DataGridViewRow row = dgv_list.Rows[e.RowIndex];
            // Column 6 goes in as docid, 7 as signcode and 5 as datetime, in openWeb's parameter
            // order.
            openWeb((string)row.Cells[6].Value, (string)row.Cells[7].Value, (string)row.Cells[5].Value);
        }

        /// <summary>
        /// 顯示一篇稿件；圖片頁面通過 window.external.openWeb 調用。
        /// </summary>
        public void openWeb(string docid, string signcode, string datetime)
        {
            Article article = new Article(messageView);
            if (!article.load(datetime, docid, signcode))
            {
                messageView.Message(article.msg, Color.Red);
                return;
            }
            article.createHtmlFile(article.getFileName(), article.outputHtml());
            wb_article.Navigate(article.getFileName());
        }

        private void btn_show_Click(object sender, EventArgs e)
        {
            string day = selectedDay();
            if (day == null) return;
            Article article = new Article(messageView);
            article.createIndexHtmlFile(day, articles);
            wb_article.Navigate(article.getIndexFileName(day));
        }

        private void btn_deletedoc_Click(object sender, EventArgs e)
        {
            string day = selectedDay();
            if (day == null) return;
            HttpUtils.deleteDayDocs(day);
            showArticles();
        }

        private void btn_help_Click(object sender, EventArgs e)
        {
            HttpUtils httpUtils = new HttpUtils();
            // The local copy keeps the file name of the help URL and goes under datapath. Any
            // error from the download, or from opening it with its associated program, is shown in
            // an error box.
            string filename = Path.Combine(appConfig.datapath, Path.GetFileName(httpUtils.getHelp()));
            try
            {
                new WebClient().DownloadFile(httpUtils.getHelp(), filename);
                Process.Start(filename);
            }
            catch (Exception ex)
            {
                MessageBoxEx.ShowError(this, ex.Message);
            }
        }

        private void btn_search_Click(object sender, EventArgs e)
        {
            DateTime date;
            string text = tb_search_date.Text.Trim();
            // The text must match big5dateformat exactly under the invariant culture. The day
            // passed on is convertToGbk of that text.
            if (!DateTime.TryParseExact(text, appConfig.big5dateformat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                MessageBoxEx.ShowError(this, stringResource.GetString("dateerror"));
                return;
            }
            string day = HttpUtils.convertToGbk(text);
            listViewDelegate.AddListViewItem(day);
            foreach (ListViewItem item in lv_days.Items)
                item.Selected = item.Text.Equals(day);
            // If a download is already running, startDownload returns and this day is not fetched.
            startDownload(new List<string> { day });
        }

        #region "登錄和下載"
        private void login()
        {
            HttpUtils httpUtils = new HttpUtils();
            if (!httpUtils.getVersion())
            {
                messageView.Message(httpUtils.msg, Color.Red);
                return;
            }
            Version version;
            if (Version.TryParse(httpUtils.msg, out version) && version > Assembly.GetExecutingAssembly().GetName().Version)
            {
                messageView.Message(string.Format(stringResource.GetString("newversion"), httpUtils.msg) + httpUtils.getApp(), Color.Red);
                return;
            }
            if (!appConfig.isLogin())
            {
                MessageBoxEx.ShowError(this, stringResource.GetString("loginfailure"));
                return;
            }
            messageView.Message(appConfig.getUserName() + "登入成功", Color.Blue);

            string subjects = httpUtils.getSubjectList();
            Subjects.Instance.Clear();
            if (httpUtils.parsejson(subjects))
            {
                foreach (JToken subject in JObject.Parse(subjects)["data"])
                    Subjects.Instance[(string)subject["name"]] = (string)subject["id"];
            }
            comboBoxDelegate.AddColumn(new List<string>(Subjects.Instance.Keys));

            if (appConfig.isAutoDown)
            {
                runDownload();
                int waiting = appConfig.GetIntSetting("waiting");
                if (waiting > 0)
                {
                    // Minutes become milliseconds: 30 gives 1,800,000, and the dialog's maximum of
                    // 1440 gives 86,400,000, well inside Interval's int range. The first download
                    // has already started at once, not on the first tick.
                    downloadTimer.Interval = waiting * 60000;
                    downloadTimer.Start();
                }
            }
        }

        private void runDownload()
        {
            // Counts downdays days back including today: downdays 3 on day 10 of a month puts the
            // cutoff at day 8.
            startDownload(HttpUtils.loadDateTime(DateTime.Now.AddDays(1 - appConfig.getDowndays()).ToString(appConfig.dateformat)));
        }

        private void startDownload(List<string> days)
        {
            // Returns silently while a download runs, so extra clicks and timer ticks never start
            // a second thread.
            if (downloadThread != null && downloadThread.IsAlive) return;
            // Cleared before the new thread starts, so a stop pressed during the previous run does
            // not end this one at once.
            stopDownload = false;
            buttonControlDelegate.setEnabled(btn_run, false);
            buttonControlDelegate.setEnabled(btn_stopdownload, true);
            downloadThread = new Thread(delegate () { download(days); });
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        /// <summary>
        /// 在下載線程中運行：下載每一天的新稿件和重新發佈的稿件。
        /// </summary>
        private void download(List<string> days)
        {
            HttpUtils httpUtils = new HttpUtils();
            messageView.Message(stringResource.GetString("begindownload"), Color.Blue);
            for (int i = 0; i < days.Count && !stopDownload; i++)
            {
                string day = days[i];
                messageView.Message("[" + day + "]" + stringResource.GetString("downloading"), Color.Blue);
                // The day's last recorded sign time goes with the request. On success, returnValue
                // is read as JSON with a data array.
                if (httpUtils.getArticles(Article.getLastSignTime(day), day, messageView))
                {
                    // Ids already saved for the day are skipped, so rerunning a day doesn't fetch
                    // them again.
                    List<string> docids = HttpUtils.loadDocids(day);
                    string lastSignTime = "";
                    foreach (JToken item in JObject.Parse(httpUtils.returnValue)["data"])
                    {
                        if (stopDownload) break;
                        if (docids.Contains((string)item["id"])) continue;
                        Article article = downloadArticle(httpUtils, (string)item["id"], day);
                        // Keeps the greatest sign time by string CompareTo. Any non-empty time
                        // beats the empty start, and 10:05 followed by 09:30 leaves 10:05.
                        if (article != null && article.signtime.CompareTo(lastSignTime) > 0) lastSignTime = article.signtime;
                    }
                    if (lastSignTime.Length > 0) Article.writeLastSignTime(day, lastSignTime);
                }
                // Runs even if the list request failed or a stop was pressed. After a stop its
                // request is still made, but its loop ends at once.
                downloadResign(httpUtils, day);
            }
            messageView.Message(stringResource.GetString("downloadend"), Color.Blue);
            // The grid refresh touches controls, so it runs on the UI thread, and this thread
            // waits for it before the buttons are switched back.
            this.Invoke(new MethodInvoker(showArticles));
            buttonControlDelegate.setEnabled(btn_stopdownload, false);
            buttonControlDelegate.setEnabled(btn_run, true);
        }

        /// <summary>
        /// 重新下載簽發時間與記錄不同的重新發佈稿件，並記錄下來，只做一次。
        /// </summary>
        private void downloadResign(HttpUtils httpUtils, string day)
        {
            string json = httpUtils.getResignList(day);
            if (!httpUtils.parsejson(json)) return;
            // Gets every saved article of the day, with no column filter and the same type text as
            // the first cb_type item.
            List<Article> saved = HttpUtils.loadArticleList(day, "", "圖文");
            foreach (JToken item in JObject.Parse(json)["data"])
            {
                if (stopDownload) break;
                string docid = (string)item["docid"];
                Article old = saved.Find(delegate (Article a) { return docid.Equals(a.docid + ""); });
                ArticleObject articleObject = new ArticleObject();
                // Skips an item with no saved article, or one whose resign file reads back with
                // the same signtime. If the file can't be read or the signtime differs, the old
                // copy is deleted and fetched again.
                if (old == null || (articleObject.read(old.getReSignFileName()) && articleObject.signtime.Equals((string)item["signtime"])))
                    continue;
                old.delete(day, old.docid);
                Article article = downloadArticle(httpUtils, docid, day);
                if (article == null) continue;
                articleObject.optype = (int)item["optype"];
                articleObject.writeReSignTime(article.getReSignFileName(), docid, (string)item["outputnum"], (string)item["signtime"]);
                messageView.Message("[" + day + "]" + stringResource.GetString("redate") + ":" + article.title, Color.Blue);
            }
        }

        private Article downloadArticle(HttpUtils httpUtils, string id, string day)
        {
            Article article = new Article(messageView);
            article.datetime = day;
            try
            {
                if (!article.parsejson(httpUtils.getArticle(id, messageView))) return null;
                WebClient webClient = new WebClient();
                foreach (string photo in httpUtils.parseHtmlPhotos(article.content))
                    webClient.DownloadFile(appConfig.getUrl() + photo, Path.Combine(article.dir, Path.GetFileName(photo)));
                article.content = httpUtils.htmlcon;
            }
            catch (Exception ex)
            {
                messageView.Message("[" + day + "]" + id + ":" + ex.Message, Color.Red);
                return null;
            }
            if (!article.save(day)) return null;
            return article;
        }
        #endregion
    }
}
