// Stand-in for UnityEngine.Renderer: holds its material and sorting layer. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material;
        public int sortingLayerID;
    }
}
