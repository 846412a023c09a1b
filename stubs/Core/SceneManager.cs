// Stand-in for the engine's SceneManager: loads and unloads the scenes the host registered with
// Engine.RegisterScene; the work happens at the start of the next frame.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            World.QueueLoad(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            World.QueueLoad(sceneName, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return World.QueueUnload(sceneName);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(World.LoadedScene(name));
        }
    }
}
