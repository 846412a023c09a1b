// Stand-in for the UniTask library: UniTaskVoid, returned by fire-and-forget `async UniTaskVoid`
// methods. Their builder logs an exception with Debug.LogError instead of rethrowing it.
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        /// <summary>
        /// Marks the call as deliberately not awaited. The method already runs on its own and its
        /// builder already reports its exceptions, so there is nothing left to do here.
        /// </summary>
        public void Forget()
        {
        }
    }
}
