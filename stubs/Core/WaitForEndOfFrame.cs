// Stand-in for the engine's WaitForEndOfFrame: the coroutine resumes at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
