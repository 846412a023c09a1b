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
        // null means already completed successfully.
        private readonly UniTaskPromise promise;

        internal UniTask(UniTaskPromise promise)
        {
            this.promise = promise;
        }

        public static UniTask CompletedTask
        {
            get { return default(UniTask); }
        }

        public static UniTask<T> FromResult<T>(T value)
        {
            return new UniTask<T>(value);
        }

        /// <summary>Waits the given time, scaled by Time.timeScale unless ignoreTimeScale.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default(CancellationToken))
        {
            float seconds = (float)delayTimeSpan.TotalSeconds;
            float start = ignoreTimeScale ? Time.unscaledTime : Time.time;
            var promise = new UniTaskPromise();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.SetCanceled(cancellationToken);
                return new UniTask(promise);
            }
            UniTaskLoop.Poll(promise, () => (ignoreTimeScale ? Time.unscaledTime : Time.time) - start >= seconds, cancellationToken);
            return new UniTask(promise);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);
        }

        /// <summary>Checks the predicate once per frame, from the next frame on, until it is true.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default(CancellationToken))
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
                get { return promise == null || promise.IsCompleted; }
            }

            public void GetResult()
            {
                if (promise != null)
                {
                    promise.ThrowIfFaulted();
                }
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
