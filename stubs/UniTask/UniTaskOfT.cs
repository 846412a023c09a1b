// Stand-in for the UniTask library: UniTask<T>, an awaitable with a result, returned by
// `async UniTask<T>` methods.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly UniTaskPromise<T> promise;

        internal UniTask(UniTaskPromise<T> promise)
        {
            this.promise = promise;
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskPromise<T> promise;

            internal Awaiter(UniTaskPromise<T> promise)
            {
                this.promise = promise;
            }

            /// <summary>
            /// A default UniTask&lt;T&gt; has no promise, so this throws NullReferenceException; in
            /// UniTask a default UniTask&lt;T&gt; is already completed with default(T).
            /// </summary>
            public bool IsCompleted
            {
                get { return promise.IsCompleted; }
            }

            public T GetResult()
            {
                return promise.GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                promise.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                OnCompleted(continuation);
            }
        }
    }
}
