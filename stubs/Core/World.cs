// Part of the engine stand-in: the one static world. Holds every live object, drives the lifecycle
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), deferred destroys, scenes and the
// host's registries.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class World
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> updaters = new List<Behaviour>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<SceneOperation> sceneOperations = new List<SceneOperation>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> bundleAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly SceneData kept = new SceneData("DontDestroyOnLoad") { loaded = true };
        private static SceneData activeScene;
        private static SceneData building;
        private static GameObject prefabHolder;
        private static int suspended;
        private static bool removedSome;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.scene = building ?? activeScene;
        }

        internal static void RegisterBehaviour(Behaviour behaviour)
        {
            if (Messages.Find(behaviour.GetType(), "Update") != null)
            {
                updaters.Add(behaviour);
            }
        }

        internal static SceneData SceneOf(GameObject go)
        {
            return go.transformField.root.go.scene;
        }

        internal static int RootIndex(GameObject go)
        {
            int index = 0;
            SceneData scene = go.scene;
            foreach (GameObject other in objects)
            {
                if (ReferenceEquals(other, go))
                {
                    return index;
                }
                if (!other.destroyed && other.transformField.parentField == null && other.scene == scene)
                {
                    index++;
                }
            }
            return index;
        }

        internal static void KeepAcrossLoads(GameObject go)
        {
            go.transformField.root.go.scene = kept;
        }

        // Lifecycle

        internal static void Suspend()
        {
            suspended++;
        }

        internal static void Resume()
        {
            suspended--;
        }

        internal static void Refresh(GameObject root)
        {
            if (suspended > 0 || root.destroyed)
            {
                return;
            }
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        RefreshBehaviour(b);
                    }
                }
            }
        }

        internal static void RefreshComponent(Component component)
        {
            if (suspended == 0 && component is Behaviour b)
            {
                RefreshBehaviour(b);
            }
        }

        private static void RefreshAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transformField.parentField == null)
                {
                    Refresh(go);
                }
            }
        }

        private static void RefreshBehaviour(Behaviour b)
        {
            GameObject go = b.go;
            if (b.destroyed || go.dying)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Messages.Send(b, "Awake");
                    if (b.destroyed || go.dying)
                    {
                        return;
                    }
                }
                bool want = b.enabledFlag && go.activeInHierarchy;
                if (want && !b.live)
                {
                    b.live = true;
                    if (!b.started)
                    {
                        pendingStart.Add(b);
                    }
                    Messages.Send(b, "OnEnable");
                }
                else if (!want && b.live)
                {
                    b.live = false;
                    Messages.Send(b, "OnDisable");
                }
            }
            else
            {
                if (b.live)
                {
                    b.live = false;
                    Messages.Send(b, "OnDisable");
                }
                if (b is MonoBehaviour mono)
                {
                    Coroutines.StopAll(mono);
                }
            }
        }

        private static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            AddSubtree(root, list);
            return list;
        }

        private static void AddSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transformField.children)
            {
                AddSubtree(child.go, list);
            }
        }

        internal static void RunStarts()
        {
            for (int round = 0; round < 100 && pendingStart.Count > 0; round++)
            {
                Behaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in batch)
                {
                    if (b.destroyed || b.started || !b.live)
                    {
                        continue;
                    }
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        internal static void RunUpdates()
        {
            foreach (Behaviour b in updaters.ToArray())
            {
                if (!b.destroyed && b.live && b.started)
                {
                    Messages.Send(b, "Update");
                }
            }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.live && !b.destroyed)
                    {
                        Messages.Send(b, message, args);
                    }
                }
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            Compact();
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = Subtree(root);
            foreach (GameObject go in all)
            {
                go.dying = true;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.live && !b.destroyed)
                    {
                        b.live = false;
                        Messages.Send(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.awoken && !b.destroyed)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
            }
            Transform parent = root.transformField.parentField;
            if (parent != null)
            {
                parent.children.Remove(root.transformField);
                root.transformField.parentField = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components)
                {
                    Forget(c);
                }
                go.destroyed = true;
            }
            removedSome = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Messages.Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Messages.Send(b, "OnDestroy");
                }
            }
            Forget(component);
            component.go.components.Remove(component);
            removedSome = true;
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mono)
            {
                Coroutines.StopAll(mono);
                Invokes.Cancel(mono);
            }
        }

        private static void Compact()
        {
            if (!removedSome)
            {
                return;
            }
            removedSome = false;
            objects.RemoveAll(o => o.destroyed);
            updaters.RemoveAll(b => b.destroyed);
            pendingStart.RemoveAll(b => b.destroyed);
        }

        // Finding

        internal static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            foreach (GameObject go in objects)
            {
                if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transformField.parentField;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    match = t != null && t.name == parts[i];
                    t = t == null ? null : t.parentField;
                }
                if (match && (!rooted || t == null))
                {
                    return go;
                }
            }
            return null;
        }

        internal static List<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.transformField.parentField == null && !ReferenceEquals(go, prefabHolder))
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        internal static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // Scenes

        internal static SceneData LoadedScene(string name)
        {
            for (int i = loaded.Count - 1; i >= 0; i--)
            {
                if (loaded[i].name == name)
                {
                    return loaded[i];
                }
            }
            return null;
        }

        internal static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        internal static void QueueLoad(string name, LoadSceneMode mode)
        {
            sceneOperations.Add(new SceneOperation { name = name, mode = mode });
        }

        internal static AsyncOperation QueueUnload(string name)
        {
            SceneData scene = LoadedScene(name);
            if (scene == null)
            {
                Debug.LogError("Scene to unload is invalid: " + name);
                return null;
            }
            var operation = new AsyncOperation();
            sceneOperations.Add(new SceneOperation { name = name, unload = scene, operation = operation });
            return operation;
        }

        internal static void RunSceneOperations()
        {
            SceneOperation[] batch = sceneOperations.ToArray();
            sceneOperations.Clear();
            foreach (SceneOperation op in batch)
            {
                if (op.unload != null)
                {
                    Unload(op.unload);
                    op.operation.SetDone();
                }
                else
                {
                    Load(op.name, op.mode);
                }
            }
            Compact();
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transformField.parentField == null && go.scene == scene)
                {
                    DestroyNow(go);
                }
            }
            scene.loaded = false;
            loaded.Remove(scene);
            // Unity will not unload the last loaded scene; here that goes ahead and leaves no
            // active scene, so objects created before the next load get a null scene.
            if (activeScene == scene)
            {
                activeScene = loaded.Count > 0 ? loaded[0] : null;
            }
        }

        /// <summary>
        /// Scenes come from builders the host registered and are built at once, during
        /// RunSceneOperations; Unity reads them from the build settings instead.
        /// </summary>
        private static void Load(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transformField.parentField == null && go.scene != kept)
                    {
                        DestroyNow(go);
                    }
                }
                foreach (SceneData s in loaded)
                {
                    s.loaded = false;
                }
                loaded.Clear();
                activeScene = null;
            }
            var scene = new SceneData(name) { loaded = true };
            loaded.Add(scene);
            if (activeScene == null)
            {
                activeScene = scene;
            }
            SceneData previous = building;
            building = scene;
            suspended++;
            try
            {
                build();
            }
            finally
            {
                suspended--;
                building = previous;
            }
            RefreshAll();
        }

        // Host registries

        internal static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            return resources.TryGetValue(path, out Object asset) && asset ? asset : null;
        }

        internal static void RegisterBundle(string bundleName, string assetName, Object asset)
        {
            bundleAssets[bundleName + "\n" + assetName] = asset;
        }

        internal static Object LoadBundleAsset(string bundleName, string assetName)
        {
            return bundleAssets.TryGetValue(bundleName + "\n" + assetName, out Object asset) && asset ? asset : null;
        }

        /// <summary>
        /// Unlike Unity, where prefabs are assets outside every scene, prefabs here are objects
        /// under an inactive holder in the kept scene, so single loads leave them and Roots skips
        /// the holder.
        /// </summary>
        internal static GameObject NewPrefab(string name)
        {
            if (!prefabHolder)
            {
                prefabHolder = new GameObject("Prefabs");
                prefabHolder.activeFlag = false;
                prefabHolder.scene = kept;
            }
            var prefab = new GameObject(name);
            prefab.transformField.SetParent(prefabHolder.transformField);
            return prefab;
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            updaters.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            foreach (SceneData s in loaded)
            {
                s.loaded = false;
            }
            loaded.Clear();
            sceneOperations.Clear();
            builders.Clear();
            resources.Clear();
            bundleAssets.Clear();
            activeScene = null;
            building = null;
            prefabHolder = null;
            suspended = 0;
            removedSome = false;
        }
    }
}
