// Stand-in for the UniTask library: the builder the compiler uses for `async UniTaskVoid` methods.
// Nobody awaits such a method, so an exception it ends with is logged with Debug.LogError
// (a cancellation is not an error and is dropped, as the library does by default).
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public struct AsyncUniTaskVoidMethodBuilder
    {
        private UniTaskPromise promise;

        public static AsyncUniTaskVoidMethodBuilder Create()
        {
            return new AsyncUniTaskVoidMethodBuilder { promise = new UniTaskPromise() };
        }

        public UniTaskVoid Task
        {
            get { return default(UniTaskVoid); }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
            // Not needed: the state machine is boxed by UniTaskPromise.GetMoveNext at its first await.
        }

        public void SetResult()
        {
            promise.SetResult();
        }

        public void SetException(Exception exception)
        {
            promise.SetResult();
            UniTaskExtensions.Report(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(promise.GetMoveNext(ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(promise.GetMoveNext(ref stateMachine));
        }
    }
}
