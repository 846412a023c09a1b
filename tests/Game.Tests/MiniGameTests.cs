using System.Collections.Generic;
using System.IO;
using MiniGameFrameWork;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A bundle mini-game loaded as the part player loads it (bundle file, "MiniGame" asset under a
    /// game root, handlers registered, activated, StartIntro) and played through taps, drags and
    /// pairings; the handlers' calls are recorded in order.
    /// </summary>
    public class MiniGameTests
    {
        private const int GameId = 7;
        private readonly List<string> calls = new List<string>();

        private EduMiniGame Load(World world, string bundle, float limitTime = 0, float showCountdown = 0)
        {
            MiniGames.Register();
            string file = Path.Combine(world.DataPath, bundle + ".bundle");
            File.WriteAllText(file, bundle);
            var gameRoot = new GameObject("GameRoot");
            AssetBundle loaded = AssetBundle.LoadFromFile(file);
            GameObject obj = Object.Instantiate(loaded.LoadAsset<GameObject>("MiniGame"), gameRoot.transform);
            obj.name = "MiniGame";
            obj.SetActive(false);
            loaded.Unload(false);
            var game = obj.GetComponent<EduMiniGame>();
            game.SetGameId(GameId);
            game.RegisterEndgame(id => calls.Add("end " + id));
            game.RegisterUpPointHandler((id, turn, content, points) => calls.Add("turn " + id + " " + turn + " " + content + " " + points));
            game.RegisterUpFinalPointHandler((id, score) => calls.Add("final " + id + " " + score));
            obj.SetActive(true);
            if (limitTime > 0)
            {
                // As the live class does: after activation, before StartIntro.
                game.mLimitTime = limitTime;
                game.mStartShowCountdownTime = showCountdown;
            }
            game.StartIntro();
            return game;
        }

        private static GameObject Find(string path)
        {
            return Shell.Find("GameRoot/MiniGame/" + path);
        }

        /// <summary>
        /// A finger on a piece: nothing happens when it is hidden or its image takes no touches.
        /// </summary>
        private static bool Tap(string path)
        {
            GameObject piece = Find(path);
            Image image = piece != null ? piece.GetComponent<Image>() : null;
            if (piece == null || (image != null && (!image.enabled || !image.raycastTarget)))
            {
                return false;
            }
            piece.GetComponent<Button>().onClick.Invoke();
            Engine.Frame();
            return true;
        }

        /// <summary>
        /// Waits until the game takes input again, then as long as a child takes to tap again.
        /// </summary>
        private static void WaitForInput(EduMiniGame game)
        {
            Assert.True(Engine.RunUntil(() => !game.IsBlockInput, 5));
            Engine.Run(0.2f);
        }

        private static void AssertAt(float x, float y, RectTransform piece)
        {
            Assert.Equal(x, piece.anchoredPosition.x, 3);
            Assert.Equal(y, piece.anchoredPosition.y, 3);
        }

        [Fact]
        public void TapGameScoresEachTurnThenTheFinalScoreThenEndsOnce()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "tapgame");
                Assert.Equal("Tap the right picture!", Find("Title").GetComponent<TextMeshProUGUI>().text);
                Assert.Null(Find("Turn2"));
                Engine.Run(1.2f);

                WaitForInput(game);
                Assert.True(Tap("Turn1/Cat"));
                Assert.True(Engine.RunUntil(() => calls.Count == 1, 2));
                Assert.Equal("turn 7 1 cat 100", calls[0]);
                Assert.NotNull(Find("Tick"));

                Assert.True(Engine.RunUntil(() => Find("Turn2") != null, 3));
                Assert.True(Engine.RunUntil(() => Find("Turn1") == null, 1));
                Engine.Frame();
                WaitForInput(game);
                Assert.True(Tap("Turn2/Moon"));
                Assert.True(Engine.RunUntil(() => calls.Count == 2, 2));
                Assert.NotNull(Find("Cross"));
                WaitForInput(game);
                Assert.True(Tap("Turn2/Sun"));

                Assert.True(Engine.RunUntil(() => calls.Count == 5, 6));
                Assert.Equal(new[] { "turn 7 1 cat 100", "turn 7 2 sun 0", "turn 7 2 sun 0", "final 7 50", "end 7" }, calls);
                Assert.Equal("Well done!", Find("Result").GetComponent<TextMeshProUGUI>().text);
                Engine.Run(3);
                Assert.Equal(5, calls.Count);
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void ADragOffTargetReturnsAndOneOnTargetAnswers()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "draggame");
                Assert.True(Engine.RunUntil(() => Find("Hand") != null, 3));
                var apple = (RectTransform)Find("Apple").transform;

                Engine.SetMouse(Vector3.zero);
                Assert.True(Tap("Apple"));
                Assert.Null(Find("Hand"));
                Engine.SetMouse(new Vector3(100, 20, 0));
                Engine.Frame();
                AssertAt(-100, -80, apple);
                Engine.SetMouse(new Vector3(100, 20, 0), true);
                Engine.Frame();
                Engine.Run(0.5f);
                AssertAt(-200, -100, apple);
                Assert.Empty(calls);

                WaitForInput(game);
                Engine.SetMouse(Vector3.zero);
                Assert.True(Tap("Apple"));
                Engine.SetMouse(new Vector3(430, 20, 0));
                Engine.Frame();
                Engine.SetMouse(new Vector3(430, 20, 0), true);
                Engine.Frame();
                AssertAt(230, -80, apple);
                Assert.Equal(new[] { "turn 7 1 apple 100", "final 7 100" }, calls);
                Assert.True(Engine.RunUntil(() => calls.Count == 3, 5));
                Assert.Equal("end 7", calls[2]);
            }
        }

        [Fact]
        public void PiecesSharingAPairTagArePairedUntilAllAreDone()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "pairgame");
                Engine.Run(1.2f);

                WaitForInput(game);
                Assert.True(Tap("CatPicture"));
                Assert.NotNull(Find("CatPicture/Glow"));
                WaitForInput(game);
                Assert.True(Tap("CatWord"));
                Assert.NotNull(Find("CatWord/Glow"));
                Assert.False(Tap("CatPicture"));
                Assert.Empty(calls);

                WaitForInput(game);
                Assert.True(Tap("DogPicture"));
                WaitForInput(game);
                Assert.True(Tap("DogWord"));
                Assert.True(Engine.RunUntil(() => calls.Count == 3, 5));
                Assert.Equal(new[] { "turn 7 1  100", "final 7 100", "end 7" }, calls);
            }
        }

        [Fact]
        public void PiecesWithoutACommonTagAreReleasedAndTheTurnIsLost()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "pairgame");
                Engine.Run(1.2f);

                WaitForInput(game);
                Assert.True(Tap("CatPicture"));
                WaitForInput(game);
                Assert.True(Tap("DogWord"));
                Assert.Equal(new[] { "turn 7 1  0" }, calls);
                Assert.Null(Find("CatPicture/Glow"));
                Assert.Null(Find("DogWord/Glow"));

                WaitForInput(game);
                Assert.True(Tap("CatPicture"));
                WaitForInput(game);
                Assert.True(Tap("CatWord"));
                WaitForInput(game);
                Assert.True(Tap("DogWord"));
                WaitForInput(game);
                Assert.True(Tap("DogPicture"));
                Assert.True(Engine.RunUntil(() => calls.Count == 4, 5));
                Assert.Equal(new[] { "turn 7 1  0", "turn 7 1  0", "final 7 0", "end 7" }, calls);
            }
        }

        [Fact]
        public void ATransformActionTweensItsObjectTheNextActionFollowsAndEachPlainActionDoesItsEffect()
        {
            using (var world = new World())
            {
                Load(world, "actiongame");
                GameObject root = Shell.Find("GameRoot/MiniGame");
                var rect = (RectTransform)Find("Box").transform;
                Image box = rect.GetComponent<Image>();

                Engine.Run(0.25f);
                Assert.InRange(rect.anchoredPosition.x, 10f, 90f);
                Engine.Run(0.35f);
                AssertAt(100, 0, rect);
                Assert.Equal("box", box.sprite.name);
                Assert.True(Engine.RunUntil(() => box.sprite.name == "star", 1));

                Assert.True(Engine.RunUntil(() => Find("Label").GetComponent<TextMeshProUGUI>().text == "All done", 5));
                Assert.False(box.enabled);
                Assert.Equal("ding", Find("SoundPlayer").GetComponent<AudioSource>().lastOneShotClip.name);
                Assert.NotNull(Find("Sparkle(Clone)"));
                Assert.Equal(1f, Find("Bar").GetComponent<Slider>().value);
                Vector3 up = Find("Arrow").transform.up;
                Assert.Equal(1f, up.x, 3);
                Assert.Equal(0f, up.y, 3);
                Vector3 goal = Find("Goal").transform.position;
                Assert.Equal(goal, Find("Ball").transform.position);
                LineRenderer line = root.GetComponentInChildren<LineRenderer>();
                Assert.Equal(Find("Post").transform.position, line.GetPosition(0));
                Assert.Equal(goal, line.GetPosition(1));
            }
        }

        [Fact]
        public void TheTimeLimitEndsAnUnansweredTurnAndPauseStopsIt()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "tapgame", 3, 1);
                Engine.Run(2.6f);
                TextMeshProUGUI countdown = Find("Countdown").GetComponent<TextMeshProUGUI>();
                Assert.Equal("2", countdown.text);

                game.OnPauseGame();
                Engine.Run(5);
                Assert.Empty(calls);
                Assert.Equal("2", countdown.text);
                game.OnResumeGame();

                Assert.True(Engine.RunUntil(() => calls.Count == 1, 2.5f));
                Assert.Equal("turn 7 1 cat 0", calls[0]);
                Assert.Null(Find("Countdown"));
                Assert.True(Engine.RunUntil(() => Find("Turn2") != null, 2));
            }
        }
    }
}
