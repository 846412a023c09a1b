// Stand-in for Unity's DownloadHandler: receives a request's response body (also the body of an
// HTTP error response) when the request completes.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] received;

        public byte[] data
        {
            get { return received; }
        }

        public string text
        {
            get
            {
                if (received == null)
                {
                    return "";
                }
                string decoded = Encoding.UTF8.GetString(received);
                return decoded.Length > 0 && decoded[0] == '\uFEFF' ? decoded.Substring(1) : decoded;
            }
        }

        /// <summary>Takes the body; returns an error text when it cannot be handled, else null.</summary>
        internal virtual string Receive(byte[] body)
        {
            received = body;
            return null;
        }

        /// <summary>The request ended without a response.</summary>
        internal virtual void Abort()
        {
            received = null;
        }
    }
}
