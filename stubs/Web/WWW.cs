// Stand-in for Unity's legacy WWW class: a GET request started by the constructor, yieldable in a
// coroutine until it is done. An HTTP error reads like "404 Not Found".
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    [Obsolete("Use UnityWebRequest, a fully featured replacement which is more efficient and has additional features")]
    public class WWW : CustomYieldInstruction
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !request.isDone; }
        }

        /// <summary>Null while running and on success.</summary>
        public string error
        {
            get
            {
                string text = request.error;
                if (text != null && text.StartsWith("HTTP/", StringComparison.Ordinal))
                {
                    return text.Substring(text.IndexOf(' ') + 1);
                }
                return text;
            }
        }

        public byte[] bytes
        {
            get { return request.downloadHandler.data ?? new byte[0]; }
        }
    }
}
