// Stand-in for the engine's AssetBundleRequest: a finished load holding the asset.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object loaded;

        internal AssetBundleRequest(Object asset)
        {
            loaded = asset;
        }

        public Object asset
        {
            get { return loaded; }
        }
    }
}
