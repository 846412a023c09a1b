// Stand-in for the engine's Scene handle.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public bool isLoaded
        {
            get { return data != null && data.loaded; }
        }
    }
}
