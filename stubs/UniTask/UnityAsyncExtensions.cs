// Stand-in for the UniTask library: awaiting a sent web request. It ends with
// UnityWebRequestException on a network or HTTP error; cancelling the token aborts the request and
// ends the await with OperationCanceledException.
using System.Threading;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    public static class UnityAsyncExtensions
    {
        public static UniTask<UnityWebRequest> WithCancellation(this UnityWebRequestAsyncOperation asyncOperation, CancellationToken cancellationToken)
        {
            UnityWebRequest request = asyncOperation.webRequest;
            var promise = new UniTaskPromise<UnityWebRequest>();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.SetCanceled(cancellationToken);
                return new UniTask<UnityWebRequest>(promise);
            }
            if (asyncOperation.isDone)
            {
                Finish(promise, request);
                return new UniTask<UnityWebRequest>(promise);
            }
            asyncOperation.completed += operation => Finish(promise, request);
            if (cancellationToken.CanBeCanceled)
            {
                UniTaskLoop.Add(() =>
                {
                    if (promise.IsCompleted)
                    {
                        return true;
                    }
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    promise.SetCanceled(cancellationToken);
                    request.Abort();
                    return true;
                });
            }
            return new UniTask<UnityWebRequest>(promise);
        }

        private static void Finish(UniTaskPromise<UnityWebRequest> promise, UnityWebRequest request)
        {
            if (promise.IsCompleted)
            {
                return;
            }
            if (request.isNetworkError || request.isHttpError)
            {
                promise.SetException(new UnityWebRequestException(request));
            }
            else
            {
                promise.SetResult(request);
            }
        }
    }
}
