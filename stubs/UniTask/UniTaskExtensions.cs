// Stand-in for the UniTask library: Forget and WithCancellation on UniTask values.
using System;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>Lets the task run unawaited; an exception it ends with is logged, not rethrown.</summary>
        public static void Forget(this UniTask task)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                try
                {
                    awaiter.GetResult();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            });
        }

        /// <summary>
        /// The task's result, or an OperationCanceledException as soon as the token is cancelled
        /// (checked once per frame); the task itself keeps running.
        /// </summary>
        public static UniTask<T> WithCancellation<T>(this UniTask<T> task, CancellationToken cancellationToken)
        {
            UniTask<T>.Awaiter awaiter = task.GetAwaiter();
            if (!cancellationToken.CanBeCanceled || (awaiter.IsCompleted && !cancellationToken.IsCancellationRequested))
            {
                return task;
            }
            var promise = new UniTaskPromise<T>();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.SetCanceled(cancellationToken);
                return new UniTask<T>(promise);
            }
            awaiter.OnCompleted(() =>
            {
                try
                {
                    promise.SetResult(awaiter.GetResult());
                }
                catch (Exception e)
                {
                    promise.SetException(e);
                }
            });
            // Never done by itself: the promise ends with the task or with the token, whichever is first.
            UniTaskLoop.Poll(promise, () => false, cancellationToken);
            return new UniTask<T>(promise);
        }

        /// <summary>Logs an exception of an unawaited task; a cancellation is not an error.</summary>
        internal static void Report(Exception exception)
        {
            if (exception is OperationCanceledException)
            {
                return;
            }
            Debug.LogError(exception);
        }
    }
}
