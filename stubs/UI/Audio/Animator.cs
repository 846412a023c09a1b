// Stand-in for UnityEngine.Animator: no state machine runs, so triggers and rebinding have no effect.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void Rebind()
        {
        }
    }
}
