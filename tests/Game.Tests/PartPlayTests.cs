/*
 * Drives the app's Home and Game scenes the way a user would and checks what a lesson part does
 * end to end. OpenPart taps the first lesson and a part button, then waits until the part player
 * has left loading. Games and BundleStep build the part-games JSON that each test gives the server
 * for a part. WinTapGame and AnswerFirstTurn answer the bundle tap game by the names of its
 * objects, and the Facts assert on the server's request log, the active step objects,
 * Time.timeScale and the loaded scenes.
 */
using System.Linq;
using Firebase.Analytics;
using MiniGameFrameWork;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A lesson part opened from Home as a user opens it and played in the Game scene: the files
    /// come from the server stand-in, the steps show one at a time, the end uploads the points and
    /// shows the stars and the lesson's reward; pause, Escape and quit; a failing download.
    /// </summary>
    public class PartPlayTests
    {
        /// <summary>The sample lesson 1101 of level 1, unit 101, and its parts.</summary>
        public const int FirstPart = 110101;
        /// <summary>
        /// The first test's profile gives this part 70 points, so finishing FirstPart leaves every
        /// part of the lesson done.
        /// </summary>
        public const int SecondPart = 110102;

        /// <summary>Taps the first lesson, then the part's button; returns the part player once its steps are built.</summary>
        internal static StatusManagerWhilePlayingGame OpenPart(HomeManager home, int partId)
        {
            // The part list only appears after the lesson is tapped, so the part button cannot be
            // pressed until PartButton stops returning null.
            home.listLesson[0].GetComponent<Button>().onClick.Invoke();
            // RunUntil returns false if the condition is still false when the limit runs out, so
            // each wait is asserted rather than ignored.
            Assert.True(Engine.RunUntil(() => PartButton(home, partId) != null, 10));
            PartButton(home, partId).btnPart.onClick.Invoke();
            StatusManagerWhilePlayingGame player = null;
            // A non-null player alone is not enough, because it exists while files still download;
            // a null loadingPanelController marks the end of loading.
            Assert.True(Engine.RunUntil(() => (player = Object.FindObjectOfType<StatusManagerWhilePlayingGame>()) != null
                                               && player.loadingPanelController == null, 20));
            // One more frame lets the steps built at the end of loading settle before callers read
            // gameRoot.
            Engine.Frame();
            return player;
        }

        internal static Home_Part PartButton(HomeManager home, int partId)
        {
            // Returns null while the part panel is hidden, so a caller's wait keeps polling until
            // the lesson tap has opened it.
            return home.PanelPart.activeInHierarchy
                ? home.PanelPart.GetComponentsInChildren<Home_Part>().FirstOrDefault(p => p.idPart == partId)
                : null;
        }

        /// <summary>A part of the given exercises ({"id":..,"exercise":{..}} items).</summary>
        internal static string Games(params string[] items)
        {
            // For example, Games(BundleStep("tapgame")) gives
            // {"data":[{"id":1101013,"exercise":{...}}]}, a part with one step.
            return "{\"data\":[" + string.Join(",", items) + "]}";
        }

        /// <summary>A part's third step (1101013): the bundle game under /media/bundles/.</summary>
        internal static string BundleStep(string bundle)
        {
            // Tests pass a bundle name the server lacks, such as "missing", to make this step's
            // download fail.
            return "{\"id\":1101013,\"exercise\":{\"platform_code\":\"17\",\"pack_file_window\":\"/media/bundles/" + bundle + "\"}}";
        }

        private static GameObject Step(StatusManagerWhilePlayingGame player, int index)
        {
            // Steps are children of gameRoot in part order, so index 0 is the first step.
            return player.gameRoot.GetChild(index).gameObject;
        }

        /// <summary>
        /// Prefix of the tap game's objects as the shell resolves paths, used for both Tap and
        /// Find.
        /// </summary>
        private const string GameRoot = "GameCanvas/GameRoot/MiniGame/";

        /// <summary>Answers the tap game's first turn right (Cat) once it takes input; waits for turn 2.</summary>
        private static void AnswerFirstTurn(EduMiniGame game)
        {
            // Waits out the game's opening before the input check, so the check is not passed
            // before the game has started blocking input.
            Engine.Run(1.5f);
            Assert.True(Engine.RunUntil(() => !game.IsBlockInput, 5));
            // Shell.Tap returns "tapped <path>" when the tap lands, so comparing the text proves
            // the object was found and pressed.
            Assert.Equal("tapped " + GameRoot + "Turn1/Cat", Shell.Tap(GameRoot + "Turn1/Cat"));
            // The turn has advanced only once Turn2 exists and Turn1 has been removed, which shows
            // the answer was taken as right.
            Assert.True(Engine.RunUntil(() => Shell.Find(GameRoot + "Turn2") != null && Shell.Find(GameRoot + "Turn1") == null, 5));
        }

        /// <summary>Plays the tap game right: Cat, then Sun, each once the game takes input.</summary>
        private static void WinTapGame(EduMiniGame game)
        {
            AnswerFirstTurn(game);
            // The extra frame lets the game take up turn 2 before input is checked again, so the
            // wait below reads turn 2's input state.
            Engine.Frame();
            Assert.True(Engine.RunUntil(() => !game.IsBlockInput, 5));
            Engine.Run(0.2f);
            Assert.Equal("tapped " + GameRoot + "Turn2/Sun", Shell.Tap(GameRoot + "Turn2/Sun"));
        }

        [Fact]
        public void APartDownloadsShowsItsStepsInTurnUploadsThePointsAndTheFinishedLessonGivesItsSticker()
        {
            // World is disposed at the end of the block, so each test starts from a fresh app and
            // server.
            using (var world = new World())
            {
                // A learner who has done only the lesson's second part.
                world.Server.Answer("/api/user/profile", "{\"data\":{\"levelInfos\":{\"1\":{\"lessonFinished\":[],\"partPoints\":{\"" + SecondPart + "\":70}}}}}");
                // StartHome returns the Home manager once the Home scene is up.
                HomeManager home = world.StartHome();
                StatusManagerWhilePlayingGame player = OpenPart(home, FirstPart);
                // The part's code is set on Home when the part opens.
                Assert.Equal("L1U01B01P01", home.part_Code);
                LoggedRequest games = world.Server.Requests.First(r => r.Path == "/api/part/games");
                Assert.Equal("1", games.Params["userId"]);
                Assert.Equal("1", games.Params["gender"]);

                // Every file the part's steps use must have been requested before the player
                // leaves loading.
                foreach (string file in new[] { "/media/img/cat.png", "/media/audio/dog.mp3", "/media/video/hello.mp4", "/media/bundles/tapgame" })
                {
                    Assert.Contains(world.Server.Requests, r => r.Path == file);
                }
                // All three steps are built at once, but only the first is active; the others wait
                // for Next.
                Assert.Equal(3, player.gameRoot.childCount);
                Assert.True(Step(player, 0).activeSelf);
                Assert.NotNull(Step(player, 0).GetComponent<GameFlashCardManager>());
                Assert.False(Step(player, 1).activeSelf);
                Assert.False(Step(player, 2).activeSelf);
                // Home's panel is hidden while a part plays.
                Assert.False(home.PanelHome.activeSelf);
                // The next part's games are fetched ahead.
                Assert.True(Engine.RunUntil(() => world.Server.Requests.Any(r => r.Path == "/api/part/games" && r.Params["partId"] == SecondPart.ToString()), 5));

                // Next hides the current step, shows the following one and records its id in
                // HomeManager.idStep.
                Assert.Equal("tapped GameCanvas/BtnBack/Next", Shell.Tap("GameCanvas/BtnBack/Next"));
                Assert.False(Step(player, 0).activeSelf);
                Assert.True(Step(player, 1).activeSelf);
                Assert.Equal(1101012, HomeManager.idStep);
                Assert.NotNull(Step(player, 1).GetComponent<GameThuyetTrinhManager>());
                Shell.Tap("GameCanvas/BtnBack/Next");
                GameObject last = Step(player, 2);
                Assert.True(last.activeSelf);
                // Winning the last step ends the part.
                WinTapGame(last.GetComponent<EduMiniGame>());

                // The end of the part unloads the Game scene and shows Home's panel again.
                Assert.True(Engine.RunUntil(() => !SceneManager.GetSceneByName("Game").isLoaded && home.PanelHome.activeSelf, 15));
                Assert.False(last.activeSelf);
                // Single also proves the points are uploaded exactly once.
                LoggedRequest upload = world.Server.Requests.Single(r => r.Path == "/api/part/uppoint");
                Assert.Equal(FirstPart.ToString(), upload.Params["partId"]);
                // The steps parameter is a JSON text whose "steps" object is keyed by step id in
                // part order.
                JObject steps = (JObject)JObject.Parse(upload.Params["steps"])["steps"];
                Assert.Equal(new[] { "1101011", "1101012", "1101013" }, steps.Properties().Select(p => p.Name));
                Assert.Equal(100, (int)steps["1101013"]["point"]);
                // The tap game keeps one result entry per answered turn, two here.
                Assert.Equal(2, steps["1101013"]["result"].Count());
                // Only the start of the text is checked, so the digits that follow 33.3 do not
                // matter.
                Assert.StartsWith("33.3", upload.Params["point"]);
                // The first part logs each finished step.
                var logs = world.Server.Requests.Where(r => r.Path == "/api/log/report").ToList();
                // One report per step of the part, with the last one for the bundle step.
                Assert.Equal(3, logs.Count);
                Assert.All(logs, r => Assert.Equal("9", r.Params["logType"]));
                Assert.Equal("1101013", logs[2].Params["stepId"]);

                // 33 points: two stars of three.
                Transform stars = PartButton(home, FirstPart).Star.transform.GetChild(1);
                Assert.True(stars.gameObject.activeSelf);
                Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => stars.GetChild(i).gameObject.activeSelf));

                PanelAddSticker gift = null;
                // Finishing the last open part of the lesson opens the sticker gift.
                Assert.True(Engine.RunUntil(() => (gift = Object.FindObjectOfType<PanelAddSticker>()) != null, 5));
                Sticker1 sticker = null;
                // The gift's sticker is ready to tap only once its first child is shown.
                Assert.True(Engine.RunUntil(() => (sticker = gift.GetComponentInChildren<Sticker1>()) != null
                                                   && sticker.transform.GetChild(0).gameObject.activeSelf, 10));
                sticker.GetComponent<Button>().onClick.Invoke();
                Assert.True(Engine.RunUntil(() => home.PanelSticker.activeSelf, 5));
                Engine.Run(1);
                // Tapping the gift's sticker opens the sticker book and destroys the gift; Unity's
                // == treats a destroyed object as null.
                Assert.True(gift == null);
                // LastException stays null unless the engine caught an exception during the run.
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void PauseTogglesTheQuitPanelAndTimeTheGamePlaysOnEscapeOpensItAndQuitReturnsHome()
        {
            using (var world = new World())
            {
                // A part with the tap game as its only step, so gameRoot's first child is that
                // game.
                world.Server.Answer("/api/part/games", FirstPart.ToString(), Games(BundleStep("tapgame")));
                HomeManager home = world.StartHome();
                StatusManagerWhilePlayingGame player = OpenPart(home, FirstPart);
                Assert.True(player.buttonPause.activeInHierarchy);

                // Pause stops time and opens the quit panel; a second tap resumes time and removes
                // it.
                Shell.Tap("GameCanvas/BtnPause");
                Assert.Equal(0f, Time.timeScale);
                Assert.NotNull(GameObject.FindGameObjectWithTag("PanelQuit"));
                Shell.Tap("GameCanvas/BtnPause");
                Assert.Equal(1f, Time.timeScale);
                Assert.Null(GameObject.FindGameObjectWithTag("PanelQuit"));
                // The game plays on: the right answer brings its next turn.
                AnswerFirstTurn(player.gameRoot.GetChild(0).GetComponent<EduMiniGame>());

                // Escape opens the same quit panel as Pause and also stops time.
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                Assert.Equal(0f, Time.timeScale);
                // The panel opens on GameCanvas2, and Continue both closes it and puts time back.
                Assert.Equal("tapped GameCanvas2/PanelQuit(Clone)/Continue", Shell.Tap("GameCanvas2/PanelQuit(Clone)/Continue"));
                Assert.Equal(1f, Time.timeScale);
                Assert.Null(GameObject.FindGameObjectWithTag("PanelQuit"));

                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                // The closed panel is gone, so the new one is the first.
                Assert.Equal("tapped GameCanvas2/PanelQuit(Clone)/Quit", Shell.Tap("GameCanvas2/PanelQuit(Clone)/Quit"));
                // Quit unloads the Game scene and shows Home again with time running.
                Assert.True(Engine.RunUntil(() => !SceneManager.GetSceneByName("Game").isLoaded, 5));
                Assert.True(home.PanelHome.activeSelf);
                Assert.Equal(1f, Time.timeScale);
                Assert.Null(Engine.LastException);
            }
        }

        /// <summary>
        /// These platforms count only the files their loaders download (never a question's image,
        /// a wrong answer's voice or a video step's other files), so the part leaves loading.
        /// </summary>
        [Fact]
        public void APartWithAStepOfEachCountedPlatformLeavesLoadingAndBuildsItsSteps()
        {
            // Each step carries the same files, including a question's voice and image and a wrong
            // answer's voice, which the summary says some loaders never count.
            const string files = "\"image\":\"/media/img/cat.png\",\"video\":\"/media/video/hello.mp4\",\"questions\":[{\"voice\":\"/media/audio/cat.mp3\","
                + "\"image\":\"/media/img/dog.png\"}],\"answers\":[{\"resource\":[{\"voice_path\":\"/media/audio/dog.mp3\",\"value\":false}]}]";
            // The platform codes under test; step ids run 1101011, 1101012 and on, one for each
            // code.
            int[] platforms = { 1, 2, 4, 6, 7, 8, 12, 13 };
            using (var world = new World())
            {
                world.Server.Answer("/api/part/games", FirstPart.ToString(), Games(platforms.Select((platform, i) =>
                    "{\"id\":" + (1101011 + i) + ",\"exercise\":{\"platform_code\":\"" + platform + "\"," + files + "}}").ToArray()));
                // If any loader counted a file it never downloads, loading would never end and
                // OpenPart's wait would fail.
                StatusManagerWhilePlayingGame player = OpenPart(world.StartHome(), FirstPart);
                // One step is built for each platform.
                Assert.Equal(platforms.Length, player.gameRoot.childCount);
            }
        }

        [Fact]
        public void AFileThatFailsFourTimesIsReportedAndThePartWaits()
        {
            using (var world = new World())
            {
                // The bundle path "/media/bundles/missing" gives the download nothing to fetch.
                world.Server.Answer("/api/part/games", FirstPart.ToString(),
                    Games(BundleStep("missing")));
                HomeManager home = world.StartHome();
                // Opens the part by hand because OpenPart would wait for a loading end that never
                // comes.
                home.listLesson[0].GetComponent<Button>().onClick.Invoke();
                Assert.True(Engine.RunUntil(() => PartButton(home, FirstPart) != null, 10));
                PartButton(home, FirstPart).btnPart.onClick.Invoke();

                // After its retries run out, the failed download is reported as an analytics event
                // whose name stands as written.
                Assert.True(Engine.RunUntil(() => FirebaseAnalytics.Logged.Any(e => e.Name == "DowloadFileError"), 20));
                LoggedEvent error = FirebaseAnalytics.Logged.Single(e => e.Name == "DowloadFileError");
                // The content names the bundle step by its id, 1101013.
                Assert.Equal("AssestBundle_1101013", error.Parameters["content"]);
                Assert.Equal(-1L, error.Parameters["code"]);
                // The bundle is requested four times before the error is reported.
                Assert.Equal(4, world.Server.Requests.Count(r => r.Path == "/media/bundles/missing"));
                // Even after more time has run, the part stays on its loading panel and builds no
                // steps.
                Engine.Run(2);
                StatusManagerWhilePlayingGame player = Object.FindObjectOfType<StatusManagerWhilePlayingGame>();
                Assert.True(player.loadingPanelController.panelLoading.activeInHierarchy);
                Assert.Equal(0, player.gameRoot.childCount);
            }
        }
    }
}
