/*
 * Opens the game panel from Home and drives GameManager and GetJsonGame against world.Server,
 * whose answers the tests set and whose logged requests they inspect. OpenTyped clears the request
 * log, types an id into the input field, taps the open button and returns the panel's error text
 * after half a second. The loader tests watch Counter climb towards TotalFiles as each picture or
 * voice download finishes, failed downloads included.
 */
using System.Linq;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game panel on Home: a game opened by the id typed in its field, and a game's JSON and
    /// files read from the server stand-in.
    /// </summary>
    public class GamePanelTests
    {
        private const string Panel = "Canvas/PanelHome/PanelGame/";

        private static GameManager OpenPanel(World world)
        {
            world.StartHome();
            Assert.Equal("tapped Canvas/PanelHome/BtnGamePanel", Shell.Tap("Canvas/PanelHome/BtnGamePanel"));
            return Shell.Find("Canvas/PanelHome/PanelGame").GetComponent<GameManager>();
        }

        private static string OpenTyped(World world, GameManager panel, string id)
        {
            // Clearing the log first means Requests holds only what this open sent.
            world.Server.Clear();
            Shell.Execute("type " + Panel + "InputIdGame " + id);
            Shell.Tap(Panel + "BtnOpenGame");
            Engine.Run(0.5f);
            return panel.ErrorIdGame.text;
        }

        [Fact]
        public void OpenGameAsksForTheTypedIdAndTellsAnEmptyFieldOrAFailedAnswer()
        {
            using (var world = new World())
            {
                GameManager panel = OpenPanel(world);

                // An empty field shows the prompt and sends no request at all.
                Assert.Equal("Vui lòng nhập Id Game", OpenTyped(world, panel, ""));
                Assert.Empty(world.Server.Requests);

                Assert.Equal("", OpenTyped(world, panel, "12"));
                LoggedRequest request = world.Server.Requests.Single();
                Assert.Equal("/api/game/info", request.Path);
                Assert.Equal("12", request.Params["gameId"]);
                // userId and lessonId are sent as empty strings when a game is opened from this
                // panel.
                Assert.Equal("", request.Params["userId"]);
                Assert.Equal("", request.Params["lessonId"]);

                // Id 99 gets a failed answer, which the panel shows as its API error text.
                Assert.Equal("Loi~ API", OpenTyped(world, panel, "99"));
                // A failed answer to the id given in code hides the loading overlay it showed.
                panel.OpenGame(99);
                Assert.True(panel.Loadding.activeSelf);
                Engine.Run(0.5f);
                Assert.False(panel.Loadding.activeSelf);
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void AGamesJsonIsReadAndItsPicturesAndVoicesDownloaded()
        {
            using (var world = new World())
            {
                OpenPanel(world);
                GetJsonGame loader = Shell.Find("Canvas/PanelHome/PanelGame").GetComponent<GetJsonGame>();
                world.Server.Clear();

                loader.GetApiJsonString(12);
                // Counter reaches 3 once both pictures and the one voice have finished
                // downloading.
                Assert.True(Engine.RunUntil(() => loader.Counter == 3, 5));
                LoggedRequest request = world.Server.Requests.First();
                Assert.Equal("POST", request.Method);
                Assert.Equal("/api/game/json", request.Path);
                Assert.Equal("12", request.Params["exerciseid"]);
                Assert.Equal("14", loader.dataGame.data.platform_code);
                Assert.Equal(3, loader.TotalFiles);
                Assert.Equal(2, loader.allSprite["bg"][0].texture.width);
                Assert.Single(loader.allSprite["question"]);
                Assert.Equal("0", loader.allAudioClip["audio"].Single().name);
                foreach (string file in new[] { "/media/img/hello.png", "/media/img/cat.png", "/media/audio/cat.mp3" })
                {
                    Assert.Contains(world.Server.Requests, r => r.Path == file);
                }
                // Another second changes nothing, so Counter stops at TotalFiles and is not raised
                // again.
                Engine.Run(1);
                Assert.Equal(3, loader.Counter);
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void FailedDownloadsStillCountAsFinishedAndTheVideoIsNotCounted()
        {
            using (var world = new World())
            {
                // Neither the image nor the voice file exists on the server; the JSON also names a
                // video.
                world.Server.Answer("/api/game/json", "12", "{\"data\":{\"image\":\"/media/img/none.png\",\"video\":\"/media/video/hello.mp4\",\"questions\":[{\"voice\":\"/media/audio/none.mp3\"}]}}");
                OpenPanel(world);
                GetJsonGame loader = Shell.Find("Canvas/PanelHome/PanelGame").GetComponent<GetJsonGame>();

                loader.GetApiJsonString(12);
                Assert.True(Engine.RunUntil(() => loader.Counter == 2, 5));
                // TotalFiles is 2, counting the image and the voice but not the video, and both
                // failed downloads still raise Counter.
                Assert.Equal(2, loader.TotalFiles);
                // A voice that fails to download adds no clip to the list.
                Assert.Empty(loader.allAudioClip["audio"]);
            }
        }
    }
}
