// Stand-in for Unity's web transport: what one transfer ended with, handed from the background
// task to the frame loop.
namespace UnityEngine.Networking
{
    internal sealed class WebResponse
    {
        internal long StatusCode;
        internal string StatusText;
        internal byte[] Body;
        // Set for a transfer that got no response: no connection, timeout, abort, missing file.
        internal string NetworkError;
    }
}
