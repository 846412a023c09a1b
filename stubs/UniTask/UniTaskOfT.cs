// Stand-in for the UniTask library: UniTask<T>, an awaitable with a result, returned by
// `async UniTask<T>` methods.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        // null means completed with `result`.
        private readonly UniTaskPromise<T> promise;
        private readonly T result;

        internal UniTask(UniTaskPromise<T> promise)
        {
            this.promise = promise;
            result = default(T);
        }

        internal UniTask(T result)
        {
            promise = null;
            this.result = result;
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(promise, result);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskPromise<T> promise;
            private readonly T result;

            internal Awaiter(UniTaskPromise<T> promise, T result)
            {
                this.promise = promise;
                this.result = result;
            }

            public bool IsCompleted
            {
                get { return promise == null || promise.IsCompleted; }
            }

            public T GetResult()
            {
                return promise == null ? result : promise.GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                if (promise == null)
                {
                    continuation();
                }
                else
                {
                    promise.OnCompleted(continuation);
                }
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                OnCompleted(continuation);
            }
        }
    }
}
