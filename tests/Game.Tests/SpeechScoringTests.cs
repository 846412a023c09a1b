using System.Collections.Generic;
using System.Linq;
using StandIn;
using StoryGame;
using UnityEngine;
using UnityEngine.Windows.Speech;
using UnityWebGLSpeechDetection;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Scoring what the child says (LorrorixSmartTeacherCtrl): each expected word scores from what
    /// the recognizer hears, and the listener gets the average over the distinct expected words.
    /// </summary>
    public class SpeechScoringTests
    {
        /// <summary>One scorer in a scene with the Home singletons it reads, and what it delivered.</summary>
        private sealed class Teacher
        {
            public readonly LorrorixSmartTeacherCtrl Ctrl;
            public readonly List<int> Scores = new List<int>();
            public Dictionary<string, int> WordScores;

            public Teacher(bool win7Build)
            {
                // The Home singletons as the Home scene has them; HomeManager's own start-up (loading the
                // roadmap) is not part of this job, so it stays disabled after Awake.
                HomeManager home = new GameObject("HomeManager").AddComponent<HomeManager>();
                home.enabled = false;
                home.mIsWin7_Build = win7Build;
                new GameObject("APIRequest").AddComponent<APIRequest>();
                APIRequest.instance.jsonTuDongAm = new JsonTuDongAm();

                Ctrl = new GameObject("SmartTeacher").AddComponent<LorrorixSmartTeacherCtrl>();
                Ctrl.RegisterReceiveResult((total, words) =>
                {
                    Scores.Add(total);
                    WordScores = new Dictionary<string, int>(words);
                });
            }

            public void Alternatives(string word, string[] right, string[] approximate)
            {
                TrueFalse entry = new TrueFalse();
                entry.right.AddRange(right);
                entry.approximate.AddRange(approximate);
                APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[word] = entry;
            }

            /// <summary>Expects sentence, listens, and takes one dictation result; the word's score.</summary>
            public int ScoreOnce(string sentence, string heard)
            {
                Ctrl.SetCorrectString(sentence);
                Ctrl.StarListion();
                DictationRecognizer.Result(heard, ConfidenceLevel.High);
                Ctrl.StopListion();
                return Scores.Last();
            }
        }

        [Fact]
        public void ExactSentence_Scores100_AndStopsListening()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);
                Engine.Frame();
                teacher.Ctrl.SetCorrectString("The cat sat.");
                teacher.Ctrl.StarListion();
                Assert.Single(DictationRecognizer.Running);

                DictationRecognizer.Hypothesis("the cat");
                Assert.Empty(teacher.Scores);

                DictationRecognizer.Hypothesis("the cat sat");

                Assert.Equal(new[] { 100 }, teacher.Scores);
                Assert.Equal(new Dictionary<string, int> { { "the", 100 }, { "cat", 100 }, { "sat", 100 } }, teacher.WordScores);
                Assert.Empty(DictationRecognizer.Running);
                DictationRecognizer.Result("the cat sat", ConfidenceLevel.High);
                Assert.Single(teacher.Scores);
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void PartialResults_ScoreEachAlternative_AndDeliverOnceAllAreRight()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);
                teacher.Ctrl.SetCorrectString("Hello, Tom!");
                teacher.Ctrl.StarListion();

                teacher.Ctrl.OnPartialResults("hello tim");
                Assert.Empty(teacher.Scores);

                teacher.Ctrl.OnPartialResults("yellow tom~Hello Tom");

                Assert.Equal(new[] { 100 }, teacher.Scores);
                Assert.Empty(DictationRecognizer.Running);
            }
        }

        [Fact]
        public void DictationResult_DeliversTheAverage_EvenWhenNotEveryWordIsRight()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);
                teacher.Ctrl.SetCorrectString("The cat sat.");
                teacher.Ctrl.StarListion();

                DictationRecognizer.Result("the cap sat", ConfidenceLevel.Medium);

                // "cat" has no entry in the sound-alike table; by letters "cap" scores 60 to 70, and
                // the later "sat" (50) does not lower it: (200 + 60..70) / 3.
                Assert.InRange(teacher.Scores[0], 86, 90);
                Assert.InRange(teacher.WordScores["cat"], 60, 70);
                Assert.Single(DictationRecognizer.Running);

                // Words already right keep their 100; the next result completes the sentence.
                DictationRecognizer.Result("cat", ConfidenceLevel.Medium);
                Assert.Equal(new[] { teacher.Scores[0], 100 }, teacher.Scores);
            }
        }

        [Fact]
        public void EachDistinctWord_CountsOnceInTheAverage()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);

                // Distinct words "the", "dog", "and", "cat": 100 + 0 + 100 + 100 over 4.
                Assert.Equal(75, teacher.ScoreOnce("The dog and the cat.", "the and the cat"));
                Assert.Equal(4, teacher.WordScores.Count);
                // Spaces left around removed punctuation add no word.
                Assert.Equal(100, teacher.ScoreOnce("Yes , it is !", "yes it is"));
            }
        }

        [Fact]
        public void SoundAlikeWords_RightScores100_ApproximateScores80()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);
                teacher.Alternatives("cat", new[] { "kat" }, new[] { "cap" });

                Assert.Equal(100, teacher.ScoreOnce("Cat!", "Kat"));
                Assert.Equal(80, teacher.ScoreOnce("Cat!", "cap"));
                Assert.Equal(93, teacher.ScoreOnce("The cat sat.", "the cap sat"));
            }
        }

        [Fact]
        public void ExactWord_StaysAt100_WhenAnotherHeardWordIsItsSoundAlike()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);
                teacher.Alternatives("ship", new string[0], new[] { "sheep" });
                teacher.Alternatives("sheep", new string[0], new[] { "ship" });
                teacher.Ctrl.SetCorrectString("The sheep is on the ship.");
                teacher.Ctrl.StarListion();

                DictationRecognizer.Hypothesis("the sheep is on the ship");

                Assert.Equal(new[] { 100 }, teacher.Scores);
                Assert.Empty(DictationRecognizer.Running);
            }
        }

        [Fact]
        public void LetterMatch_ScoresByTheRule_AndAbove60LandsIn60To70()
        {
            using (new World())
            {
                Teacher teacher = new Teacher(false);
                teacher.Alternatives("cat", new string[0], new string[0]);
                teacher.Alternatives("book", new string[0], new string[0]);

                // First letter wrong: 0, then 'a' and 't' found: 50 * 2 / 2.
                Assert.Equal(50, teacher.ScoreOnce("cat", "hat"));
                // Nothing in common.
                Assert.Equal(0, teacher.ScoreOnce("cat", "dog"));
                // First letter only: 50 + 50 * 0 / 2.
                Assert.Equal(50, teacher.ScoreOnce("cat", "cow"));

                // 'c' and 'a' right: 50 + 25 = 75, above 60, so it lands in 60 to 70.
                HashSet<int> seen = new HashSet<int>();
                for (int i = 0; i < 300; i++)
                {
                    int score = teacher.ScoreOnce("cat", "cap");
                    Assert.InRange(score, 60, 70);
                    seen.Add(score);
                }
                Assert.True(seen.Count > 1);

                // "book" vs "boo": the repeated 'o' counts once against 3 remaining letters: 50 + 16.
                Assert.InRange(teacher.ScoreOnce("book", "boo"), 60, 70);
                // "book" vs "kb": the heard word does not start with 'b', so 0; 'k' is found: 50 * 1 / 3 = 16.
                Assert.Equal(16, teacher.ScoreOnce("book", "kb"));
            }
        }

        [Fact]
        public void Win7Build_ScoresPluginResults_OnlyAfterStarListion()
        {
            using (new World())
            {
                ProxySpeechDetectionPlugin plugin = new GameObject("Speech").AddComponent<ProxySpeechDetectionPlugin>();
                plugin.Available = false;
                Teacher teacher = new Teacher(true);
                teacher.Ctrl.SetCorrectString("The cat sat.");

                // The plugin is set up one second after Start, once it reports it is available.
                Engine.Run(1.5f);
                Assert.Null(plugin.Language);
                plugin.Available = true;
                Engine.Frame();
                Assert.Equal("en-US", plugin.Language);

                plugin.Say("the cat sat", true);
                Assert.Empty(teacher.Scores);

                teacher.Ctrl.StarListion();
                Assert.Empty(DictationRecognizer.Running);
                plugin.Say("the cat", false);
                Assert.Empty(teacher.Scores);
                plugin.Say("the cat sat", false);
                Assert.Equal(new[] { 100 }, teacher.Scores);
                // Listening stops with the result: a further result delivers nothing.
                plugin.Say("the cat sat", true);
                Assert.Single(teacher.Scores);

                teacher.Ctrl.SetCorrectString("A dog.");
                teacher.Ctrl.StopListion();
                plugin.Say("a dog", true);
                Assert.Single(teacher.Scores);
                Assert.Null(Engine.LastException);
            }
        }
    }
}
