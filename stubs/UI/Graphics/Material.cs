// Stand-in for UnityEngine.Material: made from a shader; nothing is drawn, so it keeps nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader)
        {
        }
    }
}
