// Stand-in for the news agency's server, which can't be had here: answers the client's calls from
// the server.json and the files of a data folder, over HTTP on 127.0.0.1.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace NewsServer
{
    public class Server
    {
        private string dataFolder;
        private HttpListener listener = new HttpListener();

        public Server(string dataFolder)
        {
            this.dataFolder = Path.GetFullPath(dataFolder);
        }

        /// <summary>
        /// NewsServer.exe PORT DATAFOLDER
        /// </summary>
        public static void Main(string[] args)
        {
            new Server(args[1]).Start(int.Parse(args[0]));
            Console.WriteLine("Serving " + args[1] + " on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    Console.WriteLine(ex);
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            NameValueCollection query = context.Request.QueryString;
            // Read anew on each call, so that a change to the data shows at once.
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "server.json"), Encoding.UTF8));
            JObject answer;
            if (path == "/client/member_login.jsp")
            {
                JToken password = data["accounts"][query["fn_username"] ?? ""];
                answer = password != null && (string)password == query["fn_password"]
                    ? Result(true, "OK") : Result(false, "用戶名或密碼錯誤");
            }
            else if (path == "/client/member_do.jsp")
            {
                answer = Do(data, query, "http://" + context.Request.Url.Authority);
            }
            else
            {
                // Only the pictures and the client's files are served, never the data itself.
                if (path.StartsWith("/picpath/") || path.StartsWith("/client/")) SendFile(context, Uri.UnescapeDataString(path));
                else context.Response.StatusCode = 404;
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.ContentType = "application/json; charset=UTF-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private JObject Do(JObject data, NameValueCollection query, string host)
        {
            string day = query["datetime"] ?? "";
            JObject answer = Result(true, "");
            switch (query["op"])
            {
                case "version":
                    return Result(true, (string)data["version"]);
                case "subject":
                    answer["data"] = data["subjects"];
                    return answer;
                case "clientlist":
                    string downtime = query["downtime"] ?? "";
                    answer["data"] = new JArray(data["articles"]
                        .Where(a => ((string)a["signtime"]).StartsWith(day) && string.CompareOrdinal((string)a["signtime"], downtime) > 0)
                        .OrderBy(a => (string)a["signtime"], StringComparer.Ordinal)
                        .Select(a => new JObject(new JProperty("id", a["id"]), new JProperty("signtime", a["signtime"]))));
                    return answer;
                case "clientfetchid":
                    JToken article = data["articles"].FirstOrDefault(a => (string)a["id"] == query["id"]);
                    if (article == null) return Result(false, "稿件不存在: " + query["id"]);
                    foreach (JProperty field in article) answer[field.Name] = field.Value;
                    answer["docid"] = article["id"];
                    if (!string.IsNullOrEmpty((string)article["img"])) answer["img"] = host + (string)article["img"];
                    return answer;
                case "clientrelist":
                    answer["data"] = new JArray(data["resign"].Where(r => data["articles"].Any(
                        a => (string)a["id"] == (string)r["docid"] && ((string)a["signtime"]).StartsWith(day))));
                    return answer;
                default:
                    return Result(false, "unknown op");
            }
        }

        private void SendFile(HttpListenerContext context, string path)
        {
            string filename = Path.GetFullPath(Path.Combine(dataFolder, path.TrimStart('/')));
            if (!filename.StartsWith(dataFolder + Path.DirectorySeparatorChar) || !File.Exists(filename))
            {
                context.Response.StatusCode = 404;
                return;
            }
            byte[] body = File.ReadAllBytes(filename);
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private static JObject Result(bool success, string message)
        {
            return new JObject(new JProperty("success", success ? "true" : "false"), new JProperty("message", message));
        }
    }
}
