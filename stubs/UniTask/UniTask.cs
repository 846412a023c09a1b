// Stand-in for the UniTask library: UniTask, an awaitable without a result, returned by
// `async UniTask` methods, and its factory methods. Waits are checked once per frame by UniTaskLoop.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly UniTaskPromise promise;

        internal UniTask(UniTaskPromise promise)
        {
            this.promise = promise;
        }

        /// <summary>Waits the given time, scaled by Time.timeScale.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan)
        {
            float seconds = (float)delayTimeSpan.TotalSeconds;
            float start = Time.time;
            return WaitUntil(() => Time.time - start >= seconds);
        }

        /// <summary>Checks the predicate once per frame, from the next frame on, until it is true.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, CancellationToken cancellationToken = default(CancellationToken))
        {
            var promise = new UniTaskPromise();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.SetCanceled(cancellationToken);
                return new UniTask(promise);
            }
            UniTaskLoop.Poll(promise, predicate, cancellationToken);
            return new UniTask(promise);
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskPromise promise;

            internal Awaiter(UniTaskPromise promise)
            {
                this.promise = promise;
            }

            public bool IsCompleted
            {
                get { return promise.IsCompleted; }
            }

            public void GetResult()
            {
                promise.ThrowIfFaulted();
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
