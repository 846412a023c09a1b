// Stand-in for the UniTask library: the completion source behind UniTask and UniTask<T>. It is
// completed on the frame loop's thread (by an async method's builder or by UniTaskLoop) and runs
// the waiting continuations right there.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Cysharp.Threading.Tasks
{
    internal class UniTaskPromise
    {
        private List<Action> continuations;
        private ExceptionDispatchInfo error;
        private Action moveNext;

        internal bool IsCompleted { get; private set; }

        internal void SetResult()
        {
            Complete(null);
        }

        internal void SetException(Exception exception)
        {
            Complete(ExceptionDispatchInfo.Capture(exception));
        }

        internal void SetCanceled(System.Threading.CancellationToken token)
        {
            SetException(new OperationCanceledException(token));
        }

        internal void OnCompleted(Action continuation)
        {
            if (IsCompleted)
            {
                continuation();
                return;
            }
            if (continuations == null)
            {
                continuations = new List<Action>();
            }
            continuations.Add(continuation);
        }

        internal void ThrowIfFaulted()
        {
            if (error != null)
            {
                error.Throw();
            }
        }

        // The state machine is boxed once, at its first await, so every later await resumes the
        // same copy.
        internal Action GetMoveNext<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine
        {
            if (moveNext == null)
            {
                IAsyncStateMachine boxed = stateMachine;
                moveNext = boxed.MoveNext;
            }
            return moveNext;
        }

        private void Complete(ExceptionDispatchInfo exception)
        {
            if (IsCompleted)
            {
                return;
            }
            IsCompleted = true;
            error = exception;
            moveNext = null;
            List<Action> waiting = continuations;
            continuations = null;
            if (waiting != null)
            {
                foreach (Action continuation in waiting)
                {
                    continuation();
                }
            }
        }
    }
}
