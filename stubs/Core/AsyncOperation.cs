// Stand-in for the engine's AsyncOperation: done once SetDone is called, which raises completed.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        /// <summary>
        /// Handlers added after SetDone never run here; Unity calls them at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone
        {
            get { return done; }
        }

        internal override bool KeepWaiting
        {
            get { return !done; }
        }

        internal void SetDone()
        {
            if (done)
            {
                return;
            }
            done = true;
            Action<AsyncOperation> handlers = completed;
            if (handlers == null)
            {
                return;
            }
            try
            {
                handlers(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
