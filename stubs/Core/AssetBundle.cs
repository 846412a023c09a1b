// Stand-in for the engine's AssetBundle: a bundle file holds the bundle's name as text; its assets
// are what the host registered under that name with Engine.RegisterBundle.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private bool unloaded;

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle();
            bundle.name = File.ReadAllText(path).Trim();
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name) as T;
        }

        /// <summary>
        /// A finished load; the caller only waits on it.
        /// </summary>
        public AsyncOperation LoadAssetAsync(string name, Type type)
        {
            LoadAsset(name);
            var request = new AsyncOperation();
            request.SetDone();
            return request;
        }

        private Object LoadAsset(string assetName)
        {
            if (unloaded)
            {
                Debug.LogError("AssetBundle " + name + " was unloaded; cannot load " + assetName);
                return null;
            }
            return World.LoadBundleAsset(name, assetName);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
        }
    }
}
