// Stand-in for UnityEngine.Networking and WWW (Unity's engine, not available here): requests run on HttpClient off
// the main thread and complete inside the frame loop. NetworkSettings maps the hosts named in the code to the local
// stand-in server (also for System.Net.WebRequest, whose http(s) prefixes it registers); any other host fails as unreachable,
// so nothing leaves this machine.
#pragma warning disable CA2255, SYSLIB0014 // the module initializer registers WebRequest prefixes
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public static class NetworkSettings
    {
        static readonly Dictionary<string, string> hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Runs as the engine loads: WebRequest.Create of any http(s) URL goes through Resolve too.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Install()
        {
            WebRequest.RegisterPrefix("http://", new Creator());
            WebRequest.RegisterPrefix("https://", new Creator());
            EngineLoop.ResetHook += () => { lock (hosts) hosts.Clear(); };
        }

        /// <summary>Sends every request for host (http or https) to baseUrl, e.g. "http://127.0.0.1:5000".</summary>
        public static void Redirect(string host, string baseUrl) { lock (hosts) hosts[host] = baseUrl.TrimEnd('/'); }

        /// <summary>The local URL a request goes to, or null when its host is neither mapped nor on this machine.</summary>
        public static string Resolve(string url)
        {
            var uri = new Uri(url);
            if (uri.IsLoopback) return url;
            lock (hosts) return hosts.TryGetValue(uri.Host, out var local) ? local + uri.PathAndQuery : null;
        }

        class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                var local = Resolve(uri.AbsoluteUri);
                if (local == null) throw new WebException("Cannot resolve destination host", WebExceptionStatus.NameResolutionFailure);
                return WebRequest.CreateHttp(local);
            }
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] body;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var r = new UnityWebRequest(uri, "POST");
            r.body = Encoding.UTF8.GetBytes(string.Join("&", formFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
            r.headers["Content-Type"] = "application/x-www-form-urlencoded";
            return r;
        }
        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        /// <summary>Starts the request on a worker thread; the result lands on the main thread in a later frame.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this, isDone = false };
            var main = SynchronizationContext.Current;
            Task.Run(Fetch).ContinueWith(t =>
            {
                SendOrPostCallback done = _ =>
                {
                    (responseCode, downloadHandler.data, error) = t.Result;
                    isDone = true;
                    op.Complete();
                };
                if (main != null) main.Post(done, null); else EngineLoop.Post(() => done(null));
            });
            return op;
        }

        async Task<(long, byte[], string)> Fetch()
        {
            var target = NetworkSettings.Resolve(url);
            if (target == null) return (0, null, "Cannot resolve destination host");
            using var msg = new HttpRequestMessage(new HttpMethod(method), target);
            if (body != null)
            {
                msg.Content = new ByteArrayContent(body);
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", headers["Content-Type"]);
            }
            foreach (var h in headers) if (h.Key != "Content-Type") msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                using var rsp = await client.SendAsync(msg);
                var data = await rsp.Content.ReadAsByteArrayAsync();
                var code = (int)rsp.StatusCode;
                return (code, data, code >= 400 ? "HTTP/1.1 " + code + " " + rsp.ReasonPhrase : null);
            }
            catch (Exception) { return (0, null, "Cannot connect to destination host"); }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>Unity's older request class: a yield instruction that waits until the download is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        public WWW(string url) { request = UnityWebRequest.Get(url); request.SendWebRequest(); }
        public override bool keepWaiting { get { return !request.isDone; } }
        public string error { get { return request.error; } }
        public byte[] bytes { get { return request.downloadHandler.data ?? new byte[0]; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }
        public void Dispose() { }
    }
}
