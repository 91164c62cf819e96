// Stand-in for the game's web service host (GameNet.URLS) and the CloudAtlas ad server: an HttpListener on
// 127.0.0.1 that routes to GameService and AdService and keeps what they store in one JSON file of a data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace SudokuServer
{
    public sealed class WebServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string storeFile;
        readonly GameService game;
        readonly AdService ads;
        internal readonly Store store;
        /// <summary>Now, in UTC: the daily puzzle's day and expiry follow it.</summary>
        public Func<DateTime> clock = () => DateTime.UtcNow;
        public string url { get; }

        /// <summary>Listens on port (0 = a free one); privateKeyPem decrypts the values the game encrypts with Resources/key.</summary>
        public WebServer(int port, string dataDir, string privateKeyPem)
        {
            Directory.CreateDirectory(dataDir);
            storeFile = Path.Combine(dataDir, "store.json");
            store = File.Exists(storeFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storeFile), Store.options) : new Store();
            game = new GameService(this, privateKeyPem);
            ads = new AdService(this);
            for (int tries = 0; ; tries++)
            {
                var p = port != 0 ? port : FreePort();
                listener.Prefixes.Clear();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); url = "http://127.0.0.1:" + p; break; }
                catch (HttpListenerException) when (port == 0 && tries < 10) { }
            }
            Task.Run(Loop);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var args = HttpUtility.ParseQueryString(req.Url.Query);
            if (req.HasEntityBody)
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) args.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            var path = req.Url.AbsolutePath.Trim('/').Split('/');
            var origin = "http://" + req.Url.Authority;
            Reply reply;
            try
            {
                lock (store) reply = game.Handle(req.HttpMethod, path, args) ?? ads.Handle(path, args, origin) ?? new Reply(404, "text/plain", "Not Found");
            }
            catch (ArgumentException e) { reply = Reply.Json(new { success = false, error = e.Message }, 400); }
            catch (Exception e) { reply = Reply.Json(new { success = false, error = e.Message }, 500); }
            try
            {
                ctx.Response.StatusCode = reply.status;
                ctx.Response.ContentType = reply.contentType;
                ctx.Response.ContentLength64 = reply.body.Length;
                ctx.Response.OutputStream.Write(reply.body, 0, reply.body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        internal void Save() { File.WriteAllText(storeFile, JsonSerializer.Serialize(store, Store.options)); }

        public void Dispose() { listener.Close(); }
    }

    internal sealed class Reply
    {
        public readonly int status;
        public readonly string contentType;
        public readonly byte[] body;
        public Reply(int status, string contentType, byte[] body) { this.status = status; this.contentType = contentType; this.body = body; }
        public Reply(int status, string contentType, string text) : this(status, contentType, Encoding.UTF8.GetBytes(text)) { }
        public static Reply Json(object value, int status = 200) { return new Reply(status, "application/json; charset=utf-8", JsonSerializer.Serialize(value, Store.options)); }
    }

    /// <summary>Everything the services have stored.</summary>
    internal sealed class Store
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public DateTime? firstDay;
        public Dictionary<string, string> names = new Dictionary<string, string>();
        /// <summary>hard -> uid -> levels passed.</summary>
        public Dictionary<int, Dictionary<string, int>> passes = new Dictionary<int, Dictionary<string, int>>();
        public Dictionary<int, Daily> dailies = new Dictionary<int, Daily>();
        /// <summary>dayIndex -> uid -> best seconds.</summary>
        public Dictionary<int, Dictionary<string, int>> dailyScores = new Dictionary<int, Dictionary<string, int>>();
        /// <summary>requesting bundle -> ads served to it.</summary>
        public Dictionary<string, int> adRequests = new Dictionary<string, int>();

        public sealed class Daily { public int hard; public string questing, answer; }
    }
}
