// Part of the engine stand-in: one loaded (or once loaded) scene; its roots point at it.
namespace StandIn
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool loaded;

        internal SceneData(string name)
        {
            this.name = name;
        }
    }
}
