using System;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One test's world: a reset engine, a fresh persistent data folder, the app's statics of
    /// downloaded parts and of the join-now popup (kept by the app for the whole run) as in a new
    /// process, the server stand-in on the example's data (a test adds or overrides answers with
    /// Server.Answer) and the app's scenes and prefabs registered as the start registers them.
    /// Dispose stops the server.
    /// </summary>
    public class World : IDisposable
    {
        public readonly GameServer Server;
        public readonly string DataPath;

        public World()
        {
            Engine.Reset();
            Engine.Quiet = true;
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Engine.PersistentDataPath = DataPath;
            LessonAndPartIdentity.partIdentity.Clear();
            GameDataPool.resources = null;
            PopupJoinLiveClassNow.interaction = false;
            Server = new GameServer(App.DataFolder);
            Server.Start();
            LocalPathUtils.domain = Server.Url;
            App.Register();
        }

        /// <summary>Signs in the sample user, opens Home and waits until its roadmap is built.</summary>
        public HomeManager StartHome()
        {
            App.SignIn();
            SceneManager.LoadScene("Home");
            Assert.True(Engine.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0));
            return HomeManager.instance;
        }

        /// <summary>Taps a button as a finger does, then runs a frame.</summary>
        public static void Tap(GameObject button)
        {
            button.GetComponent<Button>().onClick.Invoke();
            Engine.Frame();
        }

        public void Dispose()
        {
            Server.Stop();
            Engine.Reset();
        }
    }
}
