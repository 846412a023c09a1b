// Stand-in for UnityEngine.Events.PersistentListenerMode: which argument a listener wired in the
// Inspector passes.
namespace UnityEngine.Events
{
    public enum PersistentListenerMode
    {
        Void,
        Int,
        String,
        Bool
    }
}
