// Stand-in for Unity's web transport: real HTTP with System.Net.Http, or a local file read for a
// path without a scheme or a file:// URL, always on a background task. The frame loop sees the
// transfers end (StandIn.Engine.OnFrame) and completes the requests there, so callbacks and
// coroutines go on inside a frame. Engine.OnReset cancels and forgets every pending transfer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine.Networking
{
    internal static class WebTransport
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();

        static WebTransport()
        {
            Engine.OnFrame += Tick;
            Engine.OnReset += () =>
            {
                foreach (UnityWebRequest request in pending)
                {
                    request.CancelOnReset();
                }
                pending.Clear();
            };
        }

        internal static void Watch(UnityWebRequest request)
        {
            pending.Add(request);
        }

        internal static Task<WebResponse> Start(string url, string method, Dictionary<string, string> headers,
            byte[] body, string contentType, int timeoutSeconds, CancellationToken abort)
        {
            return Task.Run(() => Fetch(url, method, headers, body, contentType, timeoutSeconds, abort));
        }

        private static void Tick()
        {
            WaitForTransfers();
            foreach (UnityWebRequest request in pending.ToArray())
            {
                bool finished;
                try
                {
                    finished = request.TryFinish();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    finished = true;
                }
                if (finished)
                {
                    pending.Remove(request);
                }
            }
        }

        // Frames run faster than real time, so a frame with transfers in flight lasts at least its
        // own length in real time (or until they all end): the frame loop cannot outrun the server,
        // and a timeout in seconds means about that many seconds of frames.
        private static void WaitForTransfers()
        {
            var running = new List<Task>();
            foreach (UnityWebRequest request in pending)
            {
                Task transfer = request.Transfer;
                if (transfer != null && !transfer.IsCompleted)
                {
                    running.Add(transfer);
                }
            }
            if (running.Count > 0)
            {
                Task.WaitAll(running.ToArray(), TimeSpan.FromSeconds(Math.Max(UnityEngine.Time.unscaledDeltaTime, 0.001f)));
            }
        }

        private static async Task<WebResponse> Fetch(string url, string method, Dictionary<string, string> headers,
            byte[] body, string contentType, int timeoutSeconds, CancellationToken abort)
        {
            using (var limit = CancellationTokenSource.CreateLinkedTokenSource(abort))
            {
                if (timeoutSeconds > 0)
                {
                    limit.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                }
                try
                {
                    if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                        || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        return await FetchHttp(url, method, headers, body, contentType, limit.Token);
                    }
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    byte[] bytes = await File.ReadAllBytesAsync(path, limit.Token);
                    return new WebResponse { StatusCode = 200, StatusText = "OK", Body = bytes };
                }
                catch (OperationCanceledException)
                {
                    return Failed(abort.IsCancellationRequested ? "Request aborted" : "Request timeout");
                }
                catch (Exception)
                {
                    // Any other failure, an unknown host included, reads as this one error here,
                    // while Unity reports a host it cannot resolve as "Cannot resolve destination
                    // host".
                    return Failed("Cannot connect to destination host");
                }
            }
        }

        private static async Task<WebResponse> FetchHttp(string url, string method, Dictionary<string, string> headers,
            byte[] body, string contentType, CancellationToken token)
        {
            using (var message = new HttpRequestMessage(new HttpMethod(method), url))
            {
                if (body != null)
                {
                    message.Content = new ByteArrayContent(body);
                    if (contentType != null)
                    {
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(message, token))
                {
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync(token);
                    return new WebResponse
                    {
                        StatusCode = (long)response.StatusCode,
                        StatusText = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " "
                            + (int)response.StatusCode + " " + response.ReasonPhrase,
                        Body = bytes
                    };
                }
            }
        }

        private static WebResponse Failed(string error)
        {
            return new WebResponse { NetworkError = error };
        }
    }
}
