/*
 * Loads the sample lesson's first part with one bundle step holding a given mini-game, then plays
 * it with button clicks, mouse moves and engine time, checking the per-turn results and the step
 * point that APIRequest.instance.upPoint keeps, and that the part ends by unloading the Game
 * scene. Pieces are looked up by path under GameRoot/MiniGame on every call, because turns are
 * created and destroyed as the game runs. Some tests change action settings on the loaded objects
 * right after Load, before any engine time passes, so the change applies before those actions run.
 */
using System.Linq;
using MiniGameFrameWork;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A bundle mini-game opened from Home as the only step of the sample lesson's first part, and
    /// played through taps, drags and pairings: the part player keeps each turn's score and the
    /// final score, and the game's end ends the part.
    /// </summary>
    public class MiniGameTests
    {
        /// <summary>
        /// The first part's step id, under which upPoint keeps this game's turn results and point.
        /// </summary>
        private const string StepId = "1101013";

        private static EduMiniGame Load(World world, string bundle)
        {
            // The bundle is served under its own name, with that name as its content.
            world.Server.Answer("/media/bundles/" + bundle, bundle);
            // The games answer is keyed by the first part's id and lists only the one bundle step.
            world.Server.Answer("/api/part/games", PartPlayTests.FirstPart.ToString(), PartPlayTests.Games(PartPlayTests.BundleStep(bundle)));
            StatusManagerWhilePlayingGame player = PartPlayTests.OpenPart(world.StartHome(), PartPlayTests.FirstPart);
            // The loaded mini-game is the first child of the part player's gameRoot.
            return player.gameRoot.GetChild(0).GetComponent<EduMiniGame>();
        }

        private static StepInfo Step()
        {
            return APIRequest.instance.upPoint.steps[StepId];
        }

        /// <summary>Each turn's score as the part player keeps it: "turn content points".</summary>
        private static string[] Turns()
        {
            // Entries are "turn content points"; an empty content gives two spaces, as in "1
            // 100".
            return Step().result.Select(r => r.Key + " " + r.Value.content + " " + r.Value.point).ToArray();
        }

        private static bool PartEnded()
        {
            // The part counts as ended once the Game scene is no longer loaded.
            return !SceneManager.GetSceneByName("Game").isLoaded;
        }

        private static GameObject Find(string path)
        {
            return Shell.Find("GameCanvas/GameRoot/MiniGame/" + path);
        }

        /// <summary>
        /// A finger on a piece: nothing happens when it is hidden or its image takes no touches.
        /// </summary>
        private static bool Tap(string path)
        {
            GameObject piece = Find(path);
            Image image = piece != null ? piece.GetComponent<Image>() : null;
            // A missing piece, or one whose Image is disabled or takes no raycasts, is not tapped;
            // a piece with no Image at all still is.
            if (piece == null || (image != null && (!image.enabled || !image.raycastTarget)))
            {
                return false;
            }
            // The Button's onClick is invoked directly, and one frame runs so its handlers take
            // effect before the caller checks.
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
            // Both coordinates are compared to three decimal places.
            Assert.Equal(x, piece.anchoredPosition.x, 3);
            Assert.Equal(y, piece.anchoredPosition.y, 3);
        }

        [Fact]
        public void TapGameScoresEachTurnThenTheFinalScoreThenEndsOnce()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "tapgame");
                // The cat's bounce steps back: from the first action that ends its sequence too.
                Find("Turn1/Cat").GetComponent<ActionSequence>().mListAction[0].mDirection = eDirection.BACKWARD;
                Assert.Equal("Tap the right picture!", Find("Title").GetComponent<TextMeshProUGUI>().text);
                // Turn 2 stays hidden until turn 1 is finished.
                Assert.Null(Find("Turn2"));
                Engine.Run(1.2f);

                WaitForInput(game);
                Assert.True(Tap("Turn1/Cat"));
                Assert.True(Engine.RunUntil(() => Turns().Length == 1, 2));
                // The right tap scores 100 and shows the tick.
                Assert.Equal(new[] { "1 cat 100" }, Turns());
                Assert.NotNull(Find("Tick"));

                Assert.True(Engine.RunUntil(() => Find("Turn2") != null, 3));
                // Turn 2 appears before turn 1 is removed; the extra frame lets the swap settle.
                Assert.True(Engine.RunUntil(() => Find("Turn1") == null, 1));
                Engine.Frame();
                WaitForInput(game);
                Assert.True(Tap("Turn2/Moon"));
                Assert.True(Engine.RunUntil(() => Turns().Length == 2, 2));
                // A wrong tap on Moon scores 0 at once; the content names the turn's answer, sun,
                // not the tapped picture.
                Assert.Equal(new[] { "1 cat 100", "2 sun 0" }, Turns());
                Assert.NotNull(Find("Cross"));
                WaitForInput(game);
                // Tapping the right picture after the miss still lets the game go on.
                Assert.True(Tap("Turn2/Sun"));

                // A missed turn stays lost; the final score goes out with the last turn.
                Assert.True(Engine.RunUntil(() => Step().point == 50, 2));
                Assert.Equal(new[] { "1 cat 100", "2 sun 0" }, Turns());
                Assert.True(Engine.RunUntil(() => Find("Result") != null && Find("Result").GetComponent<TextMeshProUGUI>().text == "Well done!", 2));
                Assert.True(Engine.RunUntil(PartEnded, 6));
                Engine.Run(3);
                // Three seconds after the part ends, the point upload has still been sent exactly
                // once.
                Assert.Single(world.Server.Requests, r => r.Path == "/api/part/uppoint");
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

                // The drag starts with the mouse at the origin.
                Engine.SetMouse(Vector3.zero);
                Assert.True(Tap("Apple"));
                Assert.Null(Find("Hand"));
                Engine.SetMouse(new Vector3(100, 20, 0));
                Engine.Frame();
                // Moving the mouse by (100, 20) moves the apple from (-200, -100) to (-100, -80).
                AssertAt(-100, -80, apple);
                Engine.SetMouse(new Vector3(100, 20, 0), true);
                Engine.Frame();
                Engine.Run(0.5f);
                // Ending the drag there is off target: after 0.5 s the apple is back at (-200,
                // -100) and no turn is recorded.
                AssertAt(-200, -100, apple);
                Assert.Empty(Turns());

                WaitForInput(game);
                Engine.SetMouse(Vector3.zero);
                Assert.True(Tap("Apple"));
                Engine.SetMouse(new Vector3(430, 20, 0));
                Engine.Frame();
                Engine.SetMouse(new Vector3(430, 20, 0), true);
                Engine.Frame();
                // A move by (430, 20) lands on the target at (230, -80), which answers the turn
                // with 100 at once.
                AssertAt(230, -80, apple);
                Assert.Equal(new[] { "1 apple 100" }, Turns());
                Assert.Equal(100, Step().point);
                Assert.True(Engine.RunUntil(PartEnded, 5));
            }
        }

        [Fact]
        public void PiecesSharingAPairTagArePairedUntilAllAreDone()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "pairgame");
                // The cat picture wobbles once and waits: a tap after the wobble still picks it.
                ActionSequence cat = Find("CatPicture").GetComponent<ActionSequence>();
                cat.mListAction[0].mTransformAttribute.mIsInfinityLoop = false;
                cat.mAutoRestartSequence = false;
                Engine.Run(2f);

                WaitForInput(game);
                Assert.True(Tap("CatPicture"));
                // The Glow child shows which piece is picked.
                Assert.NotNull(Find("CatPicture/Glow"));
                WaitForInput(game);
                Assert.True(Tap("CatWord"));
                Assert.NotNull(Find("CatWord/Glow"));
                // Once paired, the cat picture no longer takes taps, and no turn is recorded until
                // all pairs are done.
                Assert.False(Tap("CatPicture"));
                Assert.Empty(Turns());

                WaitForInput(game);
                Assert.True(Tap("DogPicture"));
                WaitForInput(game);
                Assert.True(Tap("DogWord"));
                // All pairs together make a single turn of 100, with empty content.
                Assert.Equal(new[] { "1  100" }, Turns());
                Assert.Equal(100, Step().point);
                Assert.True(Engine.RunUntil(PartEnded, 5));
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
                // A pair without a common tag records the turn as 0 at once and drops both glows.
                Assert.Equal(new[] { "1  0" }, Turns());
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
                // Correct pairs after the miss do not change the lost turn, so the step point
                // stays 0.
                Assert.Equal(new[] { "1  0" }, Turns());
                Assert.Equal(0, Step().point);
                Assert.True(Engine.RunUntil(PartEnded, 5));
            }
        }

        [Fact]
        public void ATransformActionTweensItsObjectTheNextActionFollowsAndEachPlainActionDoesItsEffect()
        {
            using (var world = new World())
            {
                Load(world, "actiongame");
                GameObject root = Shell.Find("GameCanvas/GameRoot/MiniGame");
                // A smooth move left at speed 0, and a last text step that ends the game.
                Find("Ball").GetComponent<ActionSequence>().mListAction[0].MoveToAttribute.IsSmooth = true;
                GameAction text = Find("Label").GetComponent<ActionSequence>().mListAction[0];
                text.mIsChangeGameState = true;
                text.mStateChangeTo = GameState.State_Result;
                var rect = (RectTransform)Find("Box").transform;
                Image box = rect.GetComponent<Image>();

                Engine.Run(0.25f);
                // After 0.25 s the box is partway through its tween toward x = 100.
                Assert.InRange(rect.anchoredPosition.x, 10f, 90f);
                Engine.Run(0.35f);
                AssertAt(100, 0, rect);
                // The box keeps its sprite until the next action in its sequence swaps it for
                // star.
                Assert.Equal("box", box.sprite.name);
                Assert.True(Engine.RunUntil(() => box.sprite.name == "star", 1));

                Assert.True(Engine.RunUntil(() => Find("Label").GetComponent<TextMeshProUGUI>().text == "All done", 5));
                // By the time the label shows All done, every plain action has had its effect: the
                // box hidden, a sound played, a sparkle made, the bar full and the arrow turned.
                Assert.False(box.enabled);
                Assert.Equal("ding", Find("SoundPlayer").GetComponent<AudioSource>().lastOneShotClip.name);
                Assert.NotNull(Find("Sparkle(Clone)"));
                Assert.Equal(1f, Find("Bar").GetComponent<Slider>().value);
                Vector3 up = Find("Arrow").transform.up;
                // The arrow's up vector points along x, meaning it was turned a quarter turn.
                Assert.Equal(1f, up.x, 3);
                Assert.Equal(0f, up.y, 3);
                Vector3 goal = Find("Goal").transform.position;
                Assert.Equal(goal, Find("Ball").transform.position);
                LineRenderer line = root.GetComponentInChildren<LineRenderer>();
                // The line runs from Post to the Goal, where the ball ended up.
                Assert.Equal(Find("Post").transform.position, line.GetPosition(0));
                Assert.Equal(goal, line.GetPosition(1));
                Assert.True(Engine.RunUntil(PartEnded, 5));
            }
        }

        [Fact]
        public void TheTimeLimitEndsAnUnansweredTurnAndPauseHoldsIt()
        {
            using (var world = new World())
            {
                EduMiniGame game = Load(world, "tapgame");
                // A limit as the live class sets one on its games.
                game.mLimitTime = 3;
                game.mStartShowCountdownTime = 1;
                Assert.True(Engine.RunUntil(() => Find("Countdown") != null, 3));
                TextMeshProUGUI countdown = Find("Countdown").GetComponent<TextMeshProUGUI>();

                Shell.Tap("GameCanvas/BtnPause");
                string shown = countdown.text;
                // Five seconds of pause outlast the 3 s limit, yet no turn ends and the countdown
                // text stays frozen.
                Engine.Run(5);
                Assert.Empty(Turns());
                Assert.Equal(shown, countdown.text);
                Shell.Tap("GameCanvas/BtnPause");

                Assert.True(Engine.RunUntil(() => Turns().Length == 1, 2.5f));
                // After the unpause the unanswered turn ends with 0 within 2.5 s, the countdown
                // goes and turn 2 follows.
                Assert.Equal(new[] { "1 cat 0" }, Turns());
                Assert.Null(Find("Countdown"));
                Assert.True(Engine.RunUntil(() => Find("Turn2") != null, 2));
            }
        }
    }
}
