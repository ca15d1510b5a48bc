// Stand-in for the game's asset download server (the real server is not contacted): a static HTTP
// server on 127.0.0.1 that answers GET /<anything>/android/<path> with the file <root>/<path>
// (asset_list.json and the bundle files the build wrote), 404 when there is none. The player's
// asset_host setting points the code's asset host at it.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace StandIn.Player
{
    public class AssetServer
    {
        const string Marker = "/android/";

        HttpListener listener;
        Thread thread;
        string root;

        /// <summary>Called with one line a request ("GET /1.0.1/android/data 200"), when set.</summary>
        public Action<string> log;

        /// <summary>Starts serving root on http://127.0.0.1:port/ (returns once it listens).</summary>
        public void Start(int port, string root)
        {
            this.root = Path.GetFullPath(root);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var l = listener;
            thread = new Thread(() => Loop(l)) { IsBackground = true, Name = "AssetServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            thread.Join(2000);
            thread = null;
        }

        void Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { return; } // stopped
                try { Answer(context); }
                catch (Exception e) { log?.Invoke(e.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            var file = FileFor(path);
            if (file == null || !File.Exists(file)) response.StatusCode = 404;
            else
            {
                var bytes = File.ReadAllBytes(file);
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            log?.Invoke(request.HttpMethod + " " + path + " " + response.StatusCode);
            response.Close();
        }

        /// <summary>The file under root for /&lt;anything&gt;/android/&lt;path&gt;; null for other paths or ones leaving root.</summary>
        string FileFor(string path)
        {
            int i = path.IndexOf(Marker, StringComparison.OrdinalIgnoreCase);
            if (i < 0) return null;
            var rest = path.Substring(i + Marker.Length);
            if (rest.Length == 0) return null;
            var full = Path.GetFullPath(Path.Combine(root, rest));
            return full.StartsWith(root + Path.DirectorySeparatorChar) ? full : null;
        }
    }
}
