// Stand-in for the engine's Resources: loads what the host registered with Engine.RegisterResource.
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return World.LoadResource(path) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }
    }
}
