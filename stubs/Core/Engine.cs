// The engine stand-in's control surface for the host (the example and the tests): runs frames,
// resets the world, registers scenes, resources and bundles, feeds input and application events.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        private static bool inFrame;
        private static string persistentDataPath;

        // Raised once per frame after time advanced and scene loads ran, before Start/Update/coroutines.
        public static event Action OnFrame;

        // Raised at the end of Reset so other stand-ins clear their static state.
        public static event Action OnReset;

        // Application.internetReachability: reachable while true (the default).
        public static bool Online { get; set; } = true;

        // Set by Application.Quit.
        public static bool QuitRequested { get; set; }

        // Silences Debug.Log, LogWarning and LogError.
        public static bool Quiet { get; set; }

        // The last exception thrown by app code inside a message, coroutine, invoke or frame hook
        // (logged and swallowed, as the engine does); null after Reset.
        public static Exception LastException { get; private set; }

        // Application.persistentDataPath: default env GAME_DATA_PATH or a temp folder; created on demand.
        public static string PersistentDataPath
        {
            get
            {
                if (string.IsNullOrEmpty(persistentDataPath))
                {
                    string fromEnv = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    persistentDataPath = string.IsNullOrEmpty(fromEnv) ? Path.Combine(Path.GetTempPath(), "game-data") : fromEnv;
                }
                string path = persistentDataPath.TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
            set
            {
                persistentDataPath = value;
            }
        }

        // The root GameObjects of every loaded scene and of DontDestroyOnLoad, in creation order
        // (a fresh list; the hidden prefab holder is not among them).
        public static IReadOnlyList<GameObject> Roots
        {
            get { return World.Roots(); }
        }

        public static void Reset()
        {
            World.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            inFrame = false;
            QuitRequested = false;
            Online = true;
            LastException = null;
            OnReset?.Invoke();
        }

        public static void Frame(float dt = 1f / 60f)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Engine.Frame was called during a frame");
            }
            inFrame = true;
            try
            {
                Time.Advance(dt);
                Input.BeginFrame();
                World.RunSceneOperations();
                RaiseOnFrame();
                World.RunStarts();
                World.RunUpdates();
                Coroutines.RunPhase();
                Invokes.Run();
                Coroutines.RunEndOfFrame();
                World.ProcessDestroys();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        private static void RaiseOnFrame()
        {
            Action handlers = OnFrame;
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            double end = Time.unscaledTimeValue + seconds - 1E-06;
            while (Time.unscaledTimeValue < end)
            {
                Frame(dt);
            }
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float dt = 1f / 60f)
        {
            if (condition())
            {
                return true;
            }
            double end = Time.unscaledTimeValue + maxSeconds - 1E-06;
            while (Time.unscaledTimeValue < end)
            {
                Frame(dt);
                if (condition())
                {
                    return true;
                }
            }
            return false;
        }

        public static void RegisterScene(string name, Action build)
        {
            World.RegisterScene(name, build);
        }

        public static void RegisterResource(string path, Object asset)
        {
            World.RegisterResource(path, asset);
        }

        public static void RegisterBundle(string bundleName, string assetName, Object asset)
        {
            World.RegisterBundle(bundleName, assetName, asset);
        }

        public static GameObject NewPrefab(string name)
        {
            return World.NewPrefab(name);
        }

        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        public static void SetMouse(Vector3 position, bool buttonUp = false)
        {
            Input.SetMouse(position, buttonUp);
        }

        public static void SendApplicationPause(bool paused)
        {
            World.Broadcast("OnApplicationPause", paused);
        }

        public static void SendApplicationQuit()
        {
            World.Broadcast("OnApplicationQuit");
        }

        internal static void Report(Exception e)
        {
            LastException = e;
            Debug.LogException(e);
        }
    }
}
