// Stand-in for UnityEngine's WWW and UnityEngine.Networking's UnityWebRequest (the engine is not on
// this machine): real reads of local files and of http(s) URLs after StandIn.Settings.hostMap has
// pointed their host at this machine. Only 127.0.0.1 / localhost are reached; any other host is a
// network error (there is no outside network here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using StandIn;

namespace StandIn
{
    internal sealed class FetchResult
    {
        public byte[] data = new byte[0];
        public long status;
        public string error;
        public bool networkError;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
    }

    internal static class Fetch
    {
        /// <summary>The URL after the host map (https becomes http when mapped).</summary>
        internal static string Map(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || (u.Scheme != "http" && u.Scheme != "https")) return url;
            string to;
            if (!Settings.hostMap.TryGetValue(u.Authority, out to) && !Settings.hostMap.TryGetValue(u.Host, out to)) return url;
            return "http://" + to + u.PathAndQuery;
        }

        internal static FetchResult Get(string url, Dictionary<string, string> requestHeaders, int timeoutSeconds)
        {
            var r = new FetchResult();
            try
            {
                var mapped = Map(url);
                Uri u;
                if (!Uri.TryCreate(mapped, UriKind.Absolute, out u) || u.IsFile)
                {
                    var path = u != null && u.IsFile ? u.LocalPath : mapped;
                    if (!File.Exists(path)) { r.error = "Cannot open file: " + path; r.networkError = true; return r; }
                    r.data = File.ReadAllBytes(path);
                    r.status = 200;
                    return r;
                }
                if (u.Scheme != "http" && u.Scheme != "https") { r.error = "Unsupported protocol"; r.networkError = true; return r; }
                if (u.Host != "127.0.0.1" && u.Host != "localhost")
                {
                    r.error = "Cannot resolve destination host";
                    r.networkError = true;
                    return r;
                }
                var req = (HttpWebRequest)WebRequest.Create(u);
                req.Method = "GET";
                req.Proxy = null;
                req.Timeout = req.ReadWriteTimeout = (timeoutSeconds > 0 ? timeoutSeconds : 30) * 1000;
                if (requestHeaders != null)
                    foreach (var h in requestHeaders) req.Headers[h.Key] = h.Value;
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse er) { resp = er; }
                using (resp)
                using (var s = resp.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    r.data = ms.ToArray();
                    r.status = (long)resp.StatusCode;
                    foreach (string k in resp.Headers.AllKeys) r.headers[k] = resp.Headers[k];
                    if (r.status >= 400) r.error = "HTTP/1.1 " + r.status + " " + resp.StatusDescription;
                }
            }
            catch (WebException e) { r.error = e.Message; r.networkError = true; r.status = 0; }
            catch (Exception e) { r.error = e.Message; r.networkError = true; r.status = 0; }
            return r;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Fetches in the background from its constructor; isDone once the fetch has ended.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<FetchResult> task;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(() => Fetch.Get(url, null, 0));
        }

        public string url { get; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        FetchResult Result { get { return task.Result; } }
        public byte[] bytes { get { return Result.error == null ? Result.data : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public string error { get { return Result.error; } }
        public int bytesDownloaded { get { return isDone ? Result.data.Length : 0; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? Result.headers : new Dictionary<string, string>(); } }
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        public Texture2D texture { get { return new Texture2D(4, 4); } }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        public bool isDone { get; internal set; }
        public byte[] data { get { return m_data; } }
        public string text { get { return m_data == null ? null : System.Text.Encoding.UTF8.GetString(m_data); } }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler?.text; }
    }

    public class UploadHandler : IDisposable { public void Dispose() { } }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest r) { webRequest = r; }
        public UnityWebRequest webRequest { get; }
        internal override void Poll() { webRequest.Poll(); }
    }

    /// <summary>The GET starts in the background at SendWebRequest and is done from the next frame on
    /// (the frame waits for it then), so a coroutine's yield always ends one frame later.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task<FetchResult> task;
        FetchResult fetched;
        int sentFrame;
        UnityWebRequestAsyncOperation op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get { Poll(); return fetched != null; } }
        public bool isNetworkError { get { return isDone && fetched.networkError; } }
        public bool isHttpError { get { return isDone && !fetched.networkError && fetched.status >= 400; } }
        public string error { get { return isDone ? fetched.error : null; } }
        public long responseCode { get { return isDone ? fetched.status : 0; } }
        public float downloadProgress { get { return isDone ? 1f : (task != null ? 0f : -1f); } }
        public ulong downloadedBytes { get { return isDone ? (ulong)fetched.data.Length : 0; } }
        public Result result
        {
            get
            {
                if (!isDone) return Result.InProgress;
                return fetched.networkError ? Result.ConnectionError : fetched.status >= 400 ? Result.ProtocolError : Result.Success;
            }
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public string GetResponseHeader(string name) { return isDone && fetched.headers.TryGetValue(name, out var v) ? v : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            op = new UnityWebRequestAsyncOperation(this);
            sentFrame = World.frameCount;
            var u = url;
            var h = new Dictionary<string, string>(headers);
            int t = timeout;
            task = Task.Run(() => Fetch.Get(u, h, t));
            return op;
        }

        public AsyncOperation Send() { return SendWebRequest(); }

        internal void Poll()
        {
            if (fetched != null || task == null || World.frameCount <= sentFrame) return;
            fetched = task.Result;
            if (downloadHandler != null)
            {
                downloadHandler.m_data = fetched.data;
                downloadHandler.isDone = true;
            }
            op.Complete();
        }

        public void Abort()
        {
            if (fetched != null) return;
            fetched = new FetchResult { error = "Request aborted", networkError = true };
            op?.Complete();
        }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }
}
