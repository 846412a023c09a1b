// Stand-in for Unity's UnityWebRequest: one HTTP request (or local file read) run by WebTransport
// on a background task and completed inside a frame. A status >= 400 is an HTTP error with an error
// text like "HTTP/1.1 404 Not Found"; no response (no connection, timeout, abort) is a network error.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private byte[] uploadData;
        private string uploadContentType;
        private string method = "GET";
        private long responseCode;
        private UnityWebRequestAsyncOperation operation;
        private Task<WebResponse> transfer;
        private CancellationTokenSource abort;
        private bool networkError;
        private bool dropped;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public string url { get; }

        /// <summary>Seconds before the request gives up with a network error; 0 means never.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get; private set; }

        public string error { get; private set; }

        [Obsolete("UnityWebRequest.isNetworkError is deprecated.")]
        public bool isNetworkError
        {
            get { return networkError; }
        }

        [Obsolete("UnityWebRequest.isHttpError is deprecated.")]
        public bool isHttpError
        {
            get { return isDone && !networkError && responseCode >= 400; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri)
            {
                method = "POST",
                downloadHandler = new DownloadHandlerBuffer(),
                uploadData = formData.Encode(),
                uploadContentType = formData.ContentType
            };
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be changed");
            }
            operation = new UnityWebRequestAsyncOperation(this);
            abort = new CancellationTokenSource();
            transfer = WebTransport.Start(url, method, new Dictionary<string, string>(headers), uploadData,
                uploadContentType, timeout, abort.Token);
            WebTransport.Watch(this);
            return operation;
        }

        [Obsolete("UnityWebRequest.Send is obsolete. Use SendWebRequest instead.")]
        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        /// <summary>Stops a running request at once: it is done, with the network error "Request aborted".</summary>
        public void Abort()
        {
            if (operation == null || isDone || dropped)
            {
                return;
            }
            abort.Cancel();
            Finish(new WebResponse { NetworkError = "Request aborted" });
        }

        public void Dispose()
        {
            Abort();
        }

        internal Task Transfer
        {
            get { return transfer; }
        }

        /// <summary>Called by WebTransport each frame: completes the request once its transfer ended.</summary>
        internal bool TryFinish()
        {
            if (isDone)
            {
                return true;
            }
            if (!transfer.IsCompleted)
            {
                return false;
            }
            Finish(transfer.Result);
            return true;
        }

        /// <summary>Called on Engine.OnReset: the transfer is cancelled and the request never completes.</summary>
        internal void CancelOnReset()
        {
            dropped = true;
            abort.Cancel();
        }

        private void Finish(WebResponse response)
        {
            responseCode = response.StatusCode;
            networkError = response.NetworkError != null;
            error = response.NetworkError;
            if (!networkError && responseCode >= 400)
            {
                error = response.StatusText;
            }
            if (downloadHandler != null)
            {
                if (networkError)
                {
                    downloadHandler.Abort();
                }
                else
                {
                    string failure = downloadHandler.Receive(response.Body);
                    if (failure != null)
                    {
                        networkError = true;
                        error = failure;
                    }
                }
            }
            isDone = true;
            operation.SetDone();
        }
    }
}
