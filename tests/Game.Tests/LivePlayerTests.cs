/*
 * Drives the live-class screen end to end through a fresh World per test: each test edits and
 * registers the sample class answer, joins through Home and the class list, then advances the
 * engine clock and checks the video player, the mini-games, the ranking and final panels, and the
 * requests logged by the server. Helpers look up the current VideoPlayer, game objects and
 * requests again on every call, because reloads replace the player and panels are created only
 * when their time comes. Every wait goes through Engine.RunUntil with a time limit, so a missed
 * event fails the assertion instead of hanging the test.
 */
using System.IO;
using System.Linq;
using System.Threading;
using MiniGameFrameWork;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Game.Tests.World;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Watching a live class: the sample class (two tap games at 10 s and 35 s, ranked at 25 s and
    /// 50 s, a 60 s video) joined from the live-class list as its join button does, then watched
    /// in the Game scene's PanelLiveClass.
    /// </summary>
    public class LivePlayerTests
    {
        /// <summary>
        /// Set as the list's selected topic id when joining; the point and flower tests expect it
        /// back as the liveClassId parameter.
        /// </summary>
        private const string ClassId = "2";

        /// <summary>The sample class with some info fields changed, answered for every class id.</summary>
        private static void AnswerClass(World world, string playingTime = "0", string videoPath = null, string videoPath2 = null)
        {
            // The sample is read from disk on every call, so edits made here stay in this test's
            // answer and never reach the file or other tests.
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(App.DataFolder, "api", "liveclass", "get.json")));
            JToken info = data["data"]["info"];
            info["playingTime"] = playingTime;
            // A null argument keeps the sample's own path; the fallback and stall tests pass paths
            // to point the main or backup at missing or longer videos.
            info["videoPath"] = videoPath ?? (string)info["videoPath"];
            info["videoPath2"] = videoPath2 ?? (string)info["videoPath2"];
            // Every test calls this before Join, so the edited class is already registered when
            // the join fetches it.
            world.Server.Answer("/api/liveclass/get", data.ToString());
        }

        /// <summary>Opens the list, then joins the class as its detail panel's join button does.</summary>
        private static LiveClassControler Join(World world)
        {
            HomeManager home = world.StartHome();
            // Index 0 opens the live-class list; the popup is then looked up with inactive
            // children included, because it may not be shown yet.
            home.OnClickListInfoLiveClass(0);
            LiveClassController list = GameObject.FindGameObjectWithTag("PopupRoot").GetComponentInChildren<LiveClassController>(true);
            Assert.True(Engine.RunUntil(() => list.gameObject.activeInHierarchy));
            // The static id is set before the click so the join carries ClassId.
            LiveClassController.mIdTopicLiveClass = ClassId;
            list.OnClickLiveClass(false);
            LiveClassControler live = null;
            // The Game scene loads over several frames, so the panel is polled for; the lambda
            // keeps the found panel in live.
            Assert.True(Engine.RunUntil(() => (live = Object.FindObjectOfType<LiveClassControler>()) != null));
            return live;
        }

        private static VideoPlayer Video(LiveClassControler live)
        {
            // LastOrDefault takes the newest player when a reload briefly leaves two under the
            // parent, and gives null before any player exists.
            return live.VideoLiveClassParent.GetComponentsInChildren<VideoPlayer>().LastOrDefault();
        }

        private static bool Playing(LiveClassControler live)
        {
            VideoPlayer vp = Video(live);
            // The null check lets polling start before the first player is created.
            return vp != null && vp.isPlaying;
        }

        private static void RunUntilVideoAt(LiveClassControler live, double seconds)
        {
            // Up to 90 s of engine time covers the 60 s video from any start point; Video(live) is
            // read again each frame, so a replaced player is followed.
            Assert.True(Engine.RunUntil(() => Video(live).time >= seconds, 90));
        }

        private static GameObject Game(LiveClassControler live, int index)
        {
            // Games are children of listGameObject in class order: index 0 is the game at 10 s,
            // index 1 the game at 35 s.
            return live.listGameObject.transform.GetChild(index).gameObject;
        }

        /// <summary>Taps a picture of a mini-game once it shows and the game takes input again.</summary>
        private static void TapWhenOpen(GameObject game, string path)
        {
            EduMiniGame mini = game.GetComponent<EduMiniGame>();
            // Child returns null while a piece is hidden, so this one wait covers both the turn
            // appearing and the game releasing its input block, for at most 5 s.
            Assert.True(Engine.RunUntil(() => Child(game.transform, path) != null && !mini.IsBlockInput, 5));
            // A further 0.2 s passes before the tap, as a child would take to react.
            Engine.Run(0.2f);
            Tap(Child(game.transform, path));
        }

        private static GameObject Child(Component parent, string path)
        {
            Transform found = parent.transform.Find(path);
            // A path that exists but is inactive in the hierarchy counts as absent, so callers
            // never tap hidden pieces.
            return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
        }

        private static LoggedRequest[] Sent(World world, string path)
        {
            // Matches the exact path, so tests can both count calls to one endpoint and read a
            // given call's parameters.
            return world.Server.Requests.Where(r => r.Path == path).ToArray();
        }

        [Fact]
        public void ClassPlaysGamesRanksThemAndEndsWithTheCup()
        {
            using var world = new World();
            AnswerClass(world);
            LiveClassControler live = Join(world);
            // playingTime "0" starts the video from the beginning.
            Assert.True(Engine.RunUntil(() => Playing(live)));
            Assert.EndsWith("/media/video/liveclass.mp4", Video(live).url);
            Assert.Equal("Animals", live.TextTitleLiveClass.text);
            // The flower count starts at the sample's 10 before any reaction poll raises it.
            Assert.Equal("10", live.textNumberOfFlower.text);
            // Game 0 stays hidden until its 10 s appearance time.
            Assert.False(Game(live, 0).activeSelf);

            // The first game appears at its appearance time with the 10 s progress bar; the
            // child wins both turns.
            RunUntilVideoAt(live, 11.5);
            Assert.True(Game(live, 0).activeSelf);
            Assert.True(live.Progress.activeSelf);
            // At 11.5 s the game has been shown for about 1.5 s, so the 10 s slider is expected
            // between 8 and 10.
            Assert.InRange(live.Progress.transform.GetChild(0).GetComponent<Slider>().value, 8f, 10f);
            // 1.2 s lets the game's opening play before the first tap, as in the mini-game tests.
            Engine.Run(1.2f);
            TapWhenOpen(Game(live, 0), "Turn1/Cat");
            TapWhenOpen(Game(live, 0), "Turn2/Sun");

            // At the ranking time: three stars for 100 points, the score sent, then the leaderboard.
            RunUntilVideoAt(live, 25);
            PanelXepHangLiveClass ranking = null;
            // The ranking panel is created under ParentUI at the game's 25 s ranking time.
            Assert.True(Engine.RunUntil(() => (ranking = live.ParentUI.GetComponentInChildren<PanelXepHangLiveClass>()) != null, 2));
            // Each ListSao entry's first child becomes active as the stars fill; all three show
            // for a score of 100.
            Assert.True(Engine.RunUntil(() => ranking.ListSao.All(s => s.transform.GetChild(0).gameObject.activeSelf), 3));
            Assert.Equal("Excellent", ranking.ImgKhen.sprite.name);
            // Exactly one point request is sent for game 0, carrying its game id, the full 100 and
            // the class id.
            LoggedRequest point = Assert.Single(Sent(world, "/api/liveclass/point"));
            Assert.Equal("900001", point.Params["gameId"]);
            Assert.Equal("100", point.Params["score"]);
            Assert.Equal(ClassId, point.Params["liveClassId"]);
            // step2 follows the stars and lists the leaderboard names in the order the server
            // answered them.
            Assert.True(Engine.RunUntil(() => ranking.step2.activeSelf, 5));
            Assert.Equal(new[] { "Minh", "Lan", "Bi" }, ranking.listTextName.Select(t => t.text));
            // Once ranked, game 0 is hidden again.
            Assert.False(Game(live, 0).activeSelf);
            Assert.True(Engine.RunUntil(() => live.TopScore.activeSelf, 3));
            Tap(Child(ranking, "Step2/BtnClose"));

            // The second game is left unplayed and scores 0; the average of 100 and 0
            // gives the middle cup, then the Game scene unloads and the list offers VIP.
            RunUntilVideoAt(live, 36);
            // Game 1 shows from its 35 s appearance time and is never tapped.
            Assert.True(Game(live, 1).activeSelf);
            // The second point request comes at game 1's 50 s ranking time, 14 s after 36 s, well
            // within the 20 s limit.
            Assert.True(Engine.RunUntil(() => Sent(world, "/api/liveclass/point").Length == 2, 20));
            Assert.Equal("0", Sent(world, "/api/liveclass/point")[1].Params["score"]);
            PanelFinalLiveClass final = null;
            Assert.True(Engine.RunUntil(() => (final = live.ParentUI.GetComponentInChildren<PanelFinalLiveClass>()) != null, 20));
            // Of the three cups in listCupFinal only the middle one is active, for the average of
            // 50.
            Assert.Equal(new[] { false, true, false }, final.listCupFinal.Select(c => c.activeSelf));
            // The final panel is followed by the Game scene unloading and Home showing again.
            Assert.True(Engine.RunUntil(() => !SceneManager.GetSceneByName("Game").isLoaded, 10));
            Assert.True(HomeManager.instance.PanelHome.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<PopupLiveClassUnlockVIP>());
            // No exception reached the engine during the whole class.
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void LateJoinerSkipsGamesAlreadyPastAndBackLeavesOnConfirm()
        {
            using var world = new World();
            AnswerClass(world, playingTime: "30");
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));
            // playingTime "30" makes the video start between 30 and 31 s instead of 0.
            Assert.InRange(Video(live).time, 30, 31);

            RunUntilVideoAt(live, 36);
            // Game 0 appeared at 10 s and was ranked at 25 s, both before the join, so it never
            // shows and is never ranked.
            Assert.False(Game(live, 0).activeSelf);
            Assert.True(Game(live, 1).activeSelf);
            Assert.Null(live.ParentUI.GetComponentInChildren<PanelXepHangLiveClass>());
            // Game 1 ranks at 50 s, so at 36 s no ranking request has gone out for either game.
            Assert.Empty(Sent(world, "/api/liveclass/ranking"));

            // Back asks first; "Đã hiểu" stays, "Rời đi" unloads the Game scene.
            Tap(Child(live, "BtnBack"));
            Assert.True(Engine.RunUntil(() => FindDialog(live) != null, 1));
            // BtnYes closes the dialog; half a second later the Game scene is still loaded.
            Tap(FindDialog(live).transform.Find("BtnYes").gameObject);
            Engine.Run(0.5f);
            Assert.True(SceneManager.GetSceneByName("Game").isLoaded);
            Tap(Child(live, "BtnBack"));
            // A second Back followed by BtnNo leaves the class, and the scene unloads within 2 s.
            Tap(FindDialog(live).transform.Find("BtnNo").gameObject);
            Assert.True(Engine.RunUntil(() => !SceneManager.GetSceneByName("Game").isLoaded, 2));
        }

        /// <summary>The open dialog PopupManager put under the panel.</summary>
        private static GameObject FindDialog(LiveClassControler live)
        {
            // Only the panel's direct children are searched.
            foreach (Transform child in live.transform)
            {
                // The first active child that has a BtnNo child is taken as the dialog; inactive
                // ones are skipped.
                if (child.gameObject.activeSelf && child.Find("BtnNo") != null)
                {
                    return child.gameObject;
                }
            }
            // Null when no dialog is open, which the wait after BtnBack polls on.
            return null;
        }

        [Fact]
        public void NoInternetShowsItsPopupAndStopsTheVideo()
        {
            using var world = new World();
            AnswerClass(world);
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));
            RunUntilVideoAt(live, 3);

            // Cutting the engine's network mid-video must raise the internet popup within 3 s and
            // stop playback.
            Engine.Online = false;
            Assert.True(Engine.RunUntil(() => live.popupErrorInternet.activeSelf, 3));
            Assert.False(Playing(live));
            Tap(Child(live, "PopupErrorInternet/BtnOk"));
            // Both conditions are checked together so the test only passes once Home is back after
            // the unload.
            Assert.True(Engine.RunUntil(() => !SceneManager.GetSceneByName("Game").isLoaded && HomeManager.instance != null, 2));
        }

        [Theory]
        [InlineData("/media/video/missing.mp4", "/media/video/liveclass.mp4", true)]
        [InlineData("/media/video/missing.mp4", "/media/video/missing2.mp4", false)]
        public void MainPathThatNeverPreparesFallsBackToTheBackup(string main, string backup, bool plays)
        {
            using var world = new World();
            AnswerClass(world, videoPath: main, videoPath2: backup);
            LiveClassControler live = Join(world);
            // 40 s covers a main path that never prepares plus the switch to the backup.
            Assert.True(Engine.RunUntil(() => Playing(live) || live.mPopupFakeServerError.activeSelf, 40));
            // Each path is requested exactly once: the main one is not retried after the switch.
            Assert.Single(Sent(world, main));
            Assert.Single(Sent(world, backup));
            Assert.Equal(plays, Playing(live));
            Assert.Equal(!plays, live.mPopupFakeServerError.activeSelf);
            // In both rows the player ends on the backup url, also when the backup fails too and
            // the server error shows.
            Assert.EndsWith(backup, Video(live).url);
        }

        [Fact]
        public void StallReloadsTheVideoAndAThirdStallShowsTheServerError()
        {
            using var world = new World();
            // A distinct backup path lets the url check below show that the first reload used the
            // main path.
            AnswerClass(world, videoPath2: "/media/video/liveclass-long.mp4");
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));
            RunUntilVideoAt(live, 3);

            // The first reload plays the main path again, from where the video froze.
            VideoPlayer stalled = Video(live);
            // hostStalled freezes the player's playback, which the panel has to notice on its own.
            stalled.hostStalled = true;
            // Within 6 s of the freeze the loading icon and text both show.
            Assert.True(Engine.RunUntil(() => live.mLoadingIcon.activeSelf && live.mLoadingTxt.activeSelf, 6));
            // The stalled player compares equal to null once it is destroyed after its replacement
            // takes over.
            Assert.True(Engine.RunUntil(() => stalled == null, 20));
            VideoPlayer reloaded = Video(live);
            Assert.True(reloaded.isPlaying);
            Assert.EndsWith("/media/video/liveclass.mp4", reloaded.url);
            // A time between 3 and 8 s shows the reload resumed near where the video froze, not
            // from 0.
            Assert.InRange(reloaded.time, 3, 8);
            Assert.False(live.mLoadingIcon.activeSelf);

            // The stream's server goes away: the stall and both reloads fail, then the error shows.
            world.Server.Stop();
            reloaded.hostStalled = true;
            Assert.True(Engine.RunUntil(() => live.mPopupFakeServerError.activeSelf, 60));
            // The loading icon is hidden when the error popup shows, and nothing plays.
            Assert.False(live.mLoadingIcon.activeSelf);
            Assert.False(Playing(live));
        }

        [Fact]
        public void AReloadThatPreparesOnlyOnTheSecondTryReplacesTheStalledPlayer()
        {
            using var world = new World();
            // A missing main path makes the first play fall back to the backup, so the first wait
            // is given 40 s.
            AnswerClass(world, videoPath: "/media/video/missing.mp4");
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live), 40));
            RunUntilVideoAt(live, 3);

            // The first reload (main path) never prepares; the second (backup) does.
            VideoPlayer stalled = Video(live);
            stalled.hostStalled = true;
            Assert.True(Engine.RunUntil(() => stalled == null, 40));
            Assert.True(Playing(live));
            // Counting inactive players too, only one is left: the stalled player was removed
            // rather than hidden.
            Assert.Single(live.VideoLiveClassParent.GetComponentsInChildren<VideoPlayer>(true));
        }

        [Fact]
        public void ResumingInOrAfterTheLastGameNeitherReopensNorRanksItAgain()
        {
            using var world = new World();
            AnswerClass(world, playingTime: "30");
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));
            RunUntilVideoAt(live, 36);
            Engine.Run(1.2f);
            TapWhenOpen(Game(live, 1), "Turn1/Cat");
            TapWhenOpen(Game(live, 1), "Turn2/Sun");
            // The static scroreLiveClass reaches 100 once both turns of game 1 are won.
            Assert.True(Engine.RunUntil(() => LiveClassController.scroreLiveClass == 100, 5));

            Engine.SendApplicationPause(true);
            Engine.SendApplicationPause(false);
            // Resuming after game 1 has been played leads to its ranking request within 20 s.
            Assert.True(Engine.RunUntil(() => Sent(world, "/api/liveclass/ranking").Length == 1, 20));
            Engine.SendApplicationPause(true);
            Engine.SendApplicationPause(false);
            // A second pause and resume plus 4 s of play must not reopen the game or send any new
            // request.
            Engine.Run(4f);
            // Still a single point request, with the 100 the game earned, and a single ranking
            // request.
            Assert.Equal("100", Assert.Single(Sent(world, "/api/liveclass/point")).Params["score"]);
            Assert.Single(Sent(world, "/api/liveclass/ranking"));
        }

        [Fact]
        public void AFrameHitchPastTheLastGamesRankingTimeStillRanks()
        {
            using var world = new World();
            AnswerClass(world, playingTime: "30");
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));
            RunUntilVideoAt(live, 33);

            // A single 18 s frame jumps from about 33 s to 51 s, past the 50 s ranking time,
            // without any frame landing on it.
            Engine.Frame(18f);
            Assert.True(Engine.RunUntil(() => Sent(world, "/api/liveclass/ranking").Length == 1, 3));
        }

        [Fact]
        public void TenPollsOfReactionsAddTheNamesInOrderAndRaiseTheCount()
        {
            using var world = new World();
            AnswerClass(world, videoPath: "/media/video/liveclass-long.mp4", videoPath2: "/media/video/liveclass-long.mp4");
            // Each poll sends the last total; the answer for it names the new senders.
            int total = 10;
            for (int poll = 0; poll < 10; poll++)
            {
                // added alternates 1 and 2, so the sent totals run 10, 11, 13, 14, 16, 17, 19, 20,
                // 22, 23 and end at 25.
                int added = poll % 2 + 1;
                var names = Enumerable.Range(0, added).Select(i => "P" + poll + "-" + i).ToArray();
                // Because each answer matches only the number its poll sends, a wrong total gets
                // no new names.
                world.Server.Answer("/api/liveclass/react/info", total.ToString(), new JObject(new JProperty("data", new JObject(
                    new JProperty("number", total + added), new JProperty("list", new JArray(names))))).ToString());
                total += added;
            }
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));

            // 110 s in 0.05 s steps gives the ten polls time to run; the shown count must end at
            // 25.
            Assert.True(Engine.RunUntil(() => live.textNumberOfFlower.text == total.ToString(), 110, 0.05f));
            var sentNumbers = Sent(world, "/api/liveclass/react/info").Select(r => r.Params["number"]).ToArray();
            Assert.Equal(new[] { "10", "11", "13", "14", "16", "17", "19", "20", "22", "23" }, sentNumbers);
            // Each reaction item's second child holds the sender's name; the expected order is
            // P0-0, P1-0, P1-1, P2-0 and so on.
            var shown = live.ParentItemLike.transform.Cast<Transform>().Select(t => t.GetChild(1).GetComponent<Text>().text);
            Assert.Equal(Enumerable.Range(0, 10).SelectMany(p => Enumerable.Range(0, p % 2 + 1).Select(i => "P" + p + "-" + i)), shown);
        }

        [Fact]
        public void TwoFlowerTapsWithinHalfASecondSendOneFlower()
        {
            using var world = new World();
            AnswerClass(world);
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));

            GameObject button = Child(live, "Flower/BtnTangHoa");
            Tap(button);
            // The second tap comes 0.3 s after the first, inside the half second, so only one push
            // is sent.
            Engine.Run(0.3f);
            Tap(button);
            Engine.Run(0.3f);
            LoggedRequest push = Assert.Single(Sent(world, "/api/liveclass/react/push"));
            Assert.Equal(ClassId, push.Params["liveClassId"]);
            // This tap comes 0.6 s after the first, past the half second, so a second push goes
            // out.
            Tap(button);
            Assert.True(Engine.RunUntil(() => Sent(world, "/api/liveclass/react/push").Length == 2, 2));
        }

        [Fact]
        public void ResumingAfterASecondAwayMovesTheVideoASecondAhead()
        {
            using var world = new World();
            AnswerClass(world);
            LiveClassControler live = Join(world);
            Assert.True(Engine.RunUntil(() => Playing(live)));
            RunUntilVideoAt(live, 5);

            Engine.SendApplicationPause(true);
            // The video time is read at the moment of pausing.
            double pausedAt = Video(live).time;
            // The class goes on while the app is away: a second of the wall clock.
            Thread.Sleep(1000);
            Engine.SendApplicationPause(false);
            // After the resume the video is expected 1 to 1.5 s ahead of where it paused.
            Assert.InRange(Video(live).time, pausedAt + 1, pausedAt + 1.5);
        }
    }
}
