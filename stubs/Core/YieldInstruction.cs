// Stand-in for the engine's YieldInstruction: a coroutine that yields one waits while KeepWaiting is true.
namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting
        {
            get { return false; }
        }
    }
}
