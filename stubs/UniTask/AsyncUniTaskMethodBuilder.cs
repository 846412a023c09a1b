// Stand-in for the UniTask library: the builder the compiler uses for `async UniTask` methods.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public struct AsyncUniTaskMethodBuilder
    {
        private UniTaskPromise promise;

        public static AsyncUniTaskMethodBuilder Create()
        {
            return new AsyncUniTaskMethodBuilder { promise = new UniTaskPromise() };
        }

        public UniTask Task
        {
            // This stub's promise is never reused, so the task can be awaited repeatedly; UniTask
            // pools a suspended method's runner and throws on a second await.
            get { return new UniTask(promise); }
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
            promise.SetException(exception);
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
