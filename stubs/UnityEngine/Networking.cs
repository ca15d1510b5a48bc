// Stand-in for UnityEngine's WWW and UnityEngine.Networking's UnityWebRequest (the engine is not on
// this machine): real reads of local files and of http(s) URLs after StandIn.Settings.hostMap has
// pointed their host at this machine. Only 127.0.0.1 / localhost are reached; any other host is a
// network error (there is no outside network here).
using System;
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

        internal static FetchResult Get(string url)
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
                if (u.Host != "127.0.0.1" && u.Host != "localhost")
                {
                    r.error = "Cannot resolve destination host";
                    r.networkError = true;
                    return r;
                }
                var req = (HttpWebRequest)WebRequest.Create(u);
                req.Method = "GET";
                req.Proxy = null;
                req.Timeout = req.ReadWriteTimeout = 30 * 1000;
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
                    if (r.status >= 400) r.error = "HTTP/1.1 " + r.status + " " + resp.StatusDescription;
                }
            }
            catch (Exception e) { r.error = e.Message; r.networkError = true; r.status = 0; }
            return r;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Fetches in the background from its constructor; isDone once the fetch has ended; error is
    /// null when it succeeded.</summary>
    public class WWW : IDisposable
    {
        readonly Task<FetchResult> task;

        public WWW(string url) { task = Task.Run(() => Fetch.Get(url)); }

        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { return task.Result.error == null ? task.Result.data : new byte[0]; } }
        public string error { get { return task.Result.error; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest r) { request = r; }
        internal override void Poll() { request.Poll(); }
    }

    /// <summary>The GET starts in the background at SendWebRequest and is done from the next frame on
    /// (the frame waits for it then), so a coroutine's yield always ends one frame later.</summary>
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        Task<FetchResult> task;
        FetchResult fetched;
        int sentFrame;
        UnityWebRequestAsyncOperation op;

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() };
        }

        public DownloadHandler downloadHandler { get; private set; }
        public bool isDone { get { Poll(); return fetched != null; } }
        public bool isNetworkError { get { return isDone && fetched.networkError; } }
        public bool isHttpError { get { return isDone && !fetched.networkError && fetched.status >= 400; } }
        public string error { get { return isDone ? fetched.error : null; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            op = new UnityWebRequestAsyncOperation(this);
            sentFrame = World.frameCount;
            task = Task.Run(() => Fetch.Get(url));
            return op;
        }

        internal void Poll()
        {
            if (fetched != null || task == null || World.frameCount <= sentFrame) return;
            fetched = task.Result;
            downloadHandler.m_data = fetched.data;
            op.m_isDone = true;
        }

        public void Dispose() { }
    }
}
