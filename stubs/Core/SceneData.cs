// Part of the engine stand-in: one loaded (or once loaded) scene and the roots its builder made.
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
