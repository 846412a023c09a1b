// Stand-in for UnityEngine.Shader: a named shader; Find gives one with the name asked for.
namespace UnityEngine
{
    public class Shader : Object
    {
        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }
}
