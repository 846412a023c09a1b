// Stand-in for the app's game server: an HTTP listener on 127.0.0.1 with no game logic. It
// answers from answers the host registers and from files under a data folder, and logs every
// request. For a request to path P it answers, in this order: a registered answer for (P, v) or
// the file dataFolder + P + "/" + v + ".json", for the first parameter value v (query, then form
// fields, then non-standard headers) that has one; a registered answer for P or the file
// dataFolder + P + ".json"; the file dataFolder + P itself; else 404. A user setting saved with
// /api/user/setting/update (its "value" for a profileId, settingKey and settingId) is answered by
// /api/user/setting/get for the same three before anything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
    public class GameServer
    {
        private static readonly HashSet<string> StandardHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Host", "Connection", "Keep-Alive", "Content-Type", "Content-Length", "Transfer-Encoding", "Expect",
            "Accept", "Accept-Encoding", "Accept-Language", "Accept-Charset", "User-Agent", "Cache-Control",
            "Pragma", "TE", "Upgrade", "Referer", "Origin", "If-Modified-Since", "If-None-Match", "Range",
            "X-Unity-Version"
        };

        private readonly string dataFolder;
        private readonly int requestedPort;
        private readonly object gate = new object();
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        private readonly List<LoggedRequest> requests = new List<LoggedRequest>();
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private HttpListener listener;
        private Thread acceptThread;

        public GameServer(string dataFolder, int port = 0)
        {
            this.dataFolder = Path.GetFullPath(dataFolder);
            requestedPort = port;
        }

        /// <summary>"http://127.0.0.1:PORT", no trailing slash; set by Start.</summary>
        public string Url { get; private set; }

        /// <summary>A copy of the requests received so far, oldest first.</summary>
        public List<LoggedRequest> Requests
        {
            get
            {
                lock (gate)
                {
                    return new List<LoggedRequest>(requests);
                }
            }
        }

        public void Start()
        {
            if (listener != null)
            {
                return;
            }
            for (int attempt = 0; ; attempt++)
            {
                int port = requestedPort != 0 ? requestedPort : FreePort();
                HttpListener candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException)
                {
                    candidate.Close();
                    // Another process may take a free port between the probe and the bind.
                    if (requestedPort != 0 || attempt >= 4)
                    {
                        throw;
                    }
                    continue;
                }
                listener = candidate;
                Url = "http://127.0.0.1:" + port;
                break;
            }
            HttpListener running = listener;
            acceptThread = new Thread(() => Accept(running));
            acceptThread.IsBackground = true;
            acceptThread.Name = "GameServer";
            acceptThread.Start();
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            acceptThread.Join(2000);
            listener = null;
            acceptThread = null;
        }

        /// <summary>Registers the body answered for path (an API path such as "/api/user/info").</summary>
        public void Answer(string path, string body)
        {
            lock (gate)
            {
                answers[path] = body;
            }
        }

        /// <summary>Registers the body answered for path when a request parameter has the value id.</summary>
        public void Answer(string path, string id, string body)
        {
            lock (gate)
            {
                answers[path + "\n" + id] = body;
            }
        }

        /// <summary>Forgets the registered answers and the request log.</summary>
        public void Clear()
        {
            lock (gate)
            {
                answers.Clear();
                requests.Clear();
            }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Accept(HttpListener running)
        {
            while (running.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = running.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                List<string> values;
                LoggedRequest logged = Read(context.Request, out values);
                lock (gate)
                {
                    requests.Add(logged);
                }

                byte[] bytes;
                string contentType;
                if (Setting(logged, out bytes, out contentType) || Find(logged.Path, values, out bytes, out contentType))
                {
                    response.StatusCode = 200;
                    response.ContentType = contentType;
                }
                else
                {
                    response.StatusCode = 404;
                    response.ContentType = "text/plain";
                    bytes = Encoding.UTF8.GetBytes("Not found: " + logged.Path);
                }
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client may have gone away, or the server is stopping: nothing to answer.
                response.Abort();
            }
        }

        /// <summary>
        /// Reads a request into its log entry; values gets every parameter value in the order the
        /// answer lookup tries them: query, then form fields, then non-standard headers.
        /// </summary>
        private static LoggedRequest Read(HttpListenerRequest request, out List<string> values)
        {
            LoggedRequest logged = new LoggedRequest();
            logged.Method = request.HttpMethod;
            logged.Path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string body = "";
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
            }

            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            AddAll(pairs, HttpUtility.ParseQueryString(request.Url.Query));
            string contentType = request.ContentType ?? "";
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                AddAll(pairs, HttpUtility.ParseQueryString(body));
            }
            foreach (string name in request.Headers.AllKeys)
            {
                if (name != null && !StandardHeaders.Contains(name))
                {
                    pairs.Add(new KeyValuePair<string, string>(name, request.Headers[name]));
                }
            }
            values = new List<string>();
            foreach (KeyValuePair<string, string> pair in pairs)
            {
                logged.Params.TryAdd(pair.Key, pair.Value);
                values.Add(pair.Value);
            }
            return logged;
        }

        private static void AddAll(List<KeyValuePair<string, string>> target, System.Collections.Specialized.NameValueCollection source)
        {
            foreach (string key in source.AllKeys)
            {
                if (key != null)
                {
                    target.Add(new KeyValuePair<string, string>(key, source[key]));
                }
            }
        }

        private bool Find(string path, List<string> values, out byte[] bytes, out string contentType)
        {
            contentType = "application/json; charset=utf-8";
            string text;
            foreach (string v in values)
            {
                if (string.IsNullOrEmpty(v))
                {
                    continue;
                }
                lock (gate)
                {
                    if (answers.TryGetValue(path + "\n" + v, out text))
                    {
                        bytes = Encoding.UTF8.GetBytes(text);
                        return true;
                    }
                }
                if (SafeName(v) && ReadFile(path + "/" + v + ".json", out bytes))
                {
                    return true;
                }
            }
            lock (gate)
            {
                if (answers.TryGetValue(path, out text))
                {
                    bytes = Encoding.UTF8.GetBytes(text);
                    return true;
                }
            }
            if (ReadFile(path + ".json", out bytes))
            {
                return true;
            }
            if (ReadFile(path, out bytes))
            {
                contentType = ContentTypeOf(path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the value /api/user/setting/update saves for a profile, key and id, and answers it
        /// to /api/user/setting/get for the same three.
        /// </summary>
        private bool Setting(LoggedRequest request, out byte[] bytes, out string contentType)
        {
            bytes = null;
            contentType = "application/json; charset=utf-8";
            string setting = request.Params.GetValueOrDefault("profileId") + "\n" + request.Params.GetValueOrDefault("settingKey") + "\n"
                + request.Params.GetValueOrDefault("settingId");
            string value;
            lock (gate)
            {
                if (request.Path == "/api/user/setting/update" && request.Params.TryGetValue("value", out value))
                {
                    settings[setting] = value;
                }
                if (request.Path != "/api/user/setting/get" || !settings.TryGetValue(setting, out value))
                {
                    return false;
                }
            }
            bytes = Encoding.UTF8.GetBytes("{\"resultCode\":\"1\",\"data\":" + value + "}");
            return true;
        }

        private static bool SafeName(string value)
        {
            return !value.Contains("/") && !value.Contains("\\") && !value.Contains("..");
        }

        /// <summary>Reads dataFolder + serverPath when it is a file inside the data folder.</summary>
        private bool ReadFile(string serverPath, out byte[] bytes)
        {
            bytes = null;
            string full;
            try
            {
                full = Path.GetFullPath(Path.Combine(dataFolder, serverPath.TrimStart('/')));
            }
            catch (Exception)
            {
                return false;
            }
            string root = dataFolder.EndsWith(Path.DirectorySeparatorChar) ? dataFolder : dataFolder + Path.DirectorySeparatorChar;
            if (!full.StartsWith(root, StringComparison.Ordinal) || !File.Exists(full))
            {
                return false;
            }
            bytes = File.ReadAllBytes(full);
            return true;
        }

        private static string ContentTypeOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".json":
                    return "application/json; charset=utf-8";
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".mp3":
                    return "audio/mpeg";
                case ".mp4":
                    return "video/mp4";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
