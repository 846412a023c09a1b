// Stand-in for Unity's UnityWebRequestAsyncOperation: the yieldable (and, through UniTask's
// WithCancellation, awaitable) operation of a sent UnityWebRequest; it is done when the request is.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }
    }
}
