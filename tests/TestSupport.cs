using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelriRia.Tests
{
    /// <summary>
    /// Each test gets its own save folder and an app.config beside the runner (Application.StartupPath,
    /// where AppConfig reads it) that points at it; a server test also gets its own stand-in server.
    /// </summary>
    public abstract class TestSupport : IDisposable
    {
        protected static readonly string ConfigFile = Path.Combine(Application.StartupPath, "app.config");
        protected readonly string savePath = Path.Combine(Path.GetTempPath(), "pelriria-" + Guid.NewGuid().ToString("N"));
        protected readonly string today = Day(0);
        protected string serverUrl = "http://127.0.0.1:" + FreePort();
        private NewsServer.Server server = null;
        private System.Windows.Forms.Timer dialogTimer = null;

        protected TestSupport()
        {
            Directory.CreateDirectory(savePath);
            Subjects.Instance.Clear();
            WriteConfig();
        }

        public void Dispose()
        {
            if (dialogTimer != null) dialogTimer.Dispose();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            if (server != null) server.Stop();
            File.Delete(ConfigFile);
            Directory.Delete(savePath, true);
        }

        protected static string Day(int daysAgo)
        {
            return DateTime.Now.AddDays(-daysAgo).ToString("yyyy-MM-dd");
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes a new app.config: the test's save folder, the account and the test's server, then the given key/value pairs.
        /// </summary>
        protected void WriteConfig(params string[] settings)
        {
            XElement root = new XElement("appconfig", new XElement("savepath", savePath), new XElement("server", serverUrl),
                new XElement("username", "newsroom"), new XElement("password", "secret"), new XElement("autodown", "false"));
            for (int i = 0; i < settings.Length; i += 2) root.SetElementValue(settings[i], settings[i + 1]);
            root.Save(ConfigFile);
        }

        protected static void DrawPicture(string path, ImageFormat format)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap bitmap = new Bitmap(320, 200))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap)) graphics.Clear(Color.SteelBlue);
                bitmap.Save(path, format);
            }
        }

        /// <summary>
        /// An article saved by Article.save; a picture article gets its picture and the thumbnail "s…".
        /// </summary>
        internal Article SaveArticle(string day, int docid, string title, string column, int columnid, bool picture)
        {
            Article article = new Article(null);
            article.docid = docid;
            article.signcode = "SC" + docid;
            article.title = title;
            article.content = title + "的內容";
            article.columnname = column;
            article.columnid = columnid;
            article.outputnum = "N" + docid;
            article.signtime = day + " 08:" + (docid % 60).ToString("00");
            if (picture)
            {
                article.typeid = 1;
                article.picfilename = "picture_" + docid + ".jpg";
                article.img = "http://127.0.0.1/picpath/small/" + article.picfilename;
                DrawPicture(Path.Combine(savePath, day, article.picfilename), ImageFormat.Jpeg);
                DrawPicture(Path.Combine(savePath, day, "s" + article.picfilename), ImageFormat.Jpeg);
            }
            Assert.True(article.save(day));
            return article;
        }

        /// <summary>
        /// Starts the stand-in server on the test's port with the given data (server.json and pictures in dataFolder).
        /// </summary>
        protected string StartServer(JObject data)
        {
            string dataFolder = Path.Combine(savePath, "server");
            Directory.CreateDirectory(dataFolder);
            WriteServerData(data);
            server = new NewsServer.Server(dataFolder);
            server.Start(new Uri(serverUrl).Port);
            return dataFolder;
        }

        protected void WriteServerData(JObject data)
        {
            File.WriteAllText(Path.Combine(savePath, "server", "server.json"), data.ToString());
        }

        protected static MainForm StartMainForm()
        {
            MainForm form = new MainForm();
            form.Show();
            Pump(() => true);
            return form;
        }

        protected static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        protected static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        /// <summary>
        /// Runs the window's messages until the condition holds, for 20 seconds at most.
        /// </summary>
        protected static void Pump(Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (!until() && DateTime.Now < end);
            Application.DoEvents();
            Assert.True(until(), "timed out");
        }

        /// <summary>
        /// Clicks run (or search) and waits until the download thread has enabled run again.
        /// </summary>
        protected static void Download(MainForm form, string button)
        {
            Click(form, button);
            Pump(() => Find<Button>(form, "run").Enabled);
        }

        /// <summary>
        /// Acts on the next modal window (a settings window or a message box) when it opens.
        /// </summary>
        protected void OnDialog(Action<Form> act)
        {
            dialogTimer = new System.Windows.Forms.Timer();
            dialogTimer.Interval = 50;
            dialogTimer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null) return;
                dialogTimer.Stop();
                act(dialog);
            };
            dialogTimer.Start();
        }

        /// <summary>
        /// The text of a message box, which Mono's MessageBox keeps in a private field.
        /// </summary>
        protected static string BoxText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        protected static string Messages(MainForm form)
        {
            return Find<MessageView>(form, "messageView").Text;
        }

        protected static string[] Titles(MainForm form)
        {
            return Find<DataGridView>(form, "dgv_list").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).OrderBy(t => t).ToArray();
        }
    }
}
