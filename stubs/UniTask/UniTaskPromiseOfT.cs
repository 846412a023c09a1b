// Stand-in for the UniTask library: the completion source behind UniTask<T>, holding its result.
namespace Cysharp.Threading.Tasks
{
    internal sealed class UniTaskPromise<T> : UniTaskPromise
    {
        private T result;

        internal void SetResult(T value)
        {
            result = value;
            SetResult();
        }

        internal T GetResult()
        {
            ThrowIfFaulted();
            return result;
        }
    }
}
