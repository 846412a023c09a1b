/*
 * Starts the home scene with world.StartHome against the data served by world.Server, then checks
 * the roadmap HomeManager builds: levels, units, lessons with their stars, and the level-detail
 * list. Stored progress goes in PlayerPrefs as DicTotalLesson, a JSON map from level_unit_lesson
 * keys to score strings, which FillStar reads through home.dicTotalLesson. Choosing a level and
 * calling LoadSceneHome both reload the scene, so those tests wait until HomeManager.instance is a
 * new object with lessons before checking it. Tap comes from World through the static using.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lean.Localization;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    /// <summary>
    /// The home roadmap: levels, unit cards with their lesson buttons and stars, choosing a level,
    /// the level detail and the two-step intro.
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// Counts the active children among the first three under StarEnable, giving 0 to 3 stars
        /// shown.
        /// </summary>
        private static int StarsShown(Home_Lesson lesson)
        {
            return Enumerable.Range(0, 3).Count(i => lesson.StarEnable.transform.GetChild(i).gameObject.activeSelf);
        }

        [Fact]
        public void Home_ShowsTheChosenLevelsUnitsLessonsAndTheFinishedLessonsStars()
        {
            using var world = new World();
            // This is set before StartHome so the home reads it while building. It stores a score
            // of 85 for lesson 1101 of unit 101 on level 1.
            PlayerPrefs.SetString("DicTotalLesson", "{\"1_101_1101\":\"85\"}");

            HomeManager home = world.StartHome();
            Engine.Frame();

            Assert.Equal(new[] { "Cat", "Dog", "Hello", "My friend", "Let's play", "Goodbye" },
                home.listLesson.Select(l => l.GetComponent<Home_Lesson>().nameLesson.text));
            // indexLesson runs across all units' lessons in order and does not restart at each
            // unit.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, home.listLesson.Select(l => l.GetComponent<Home_Lesson>().indexLesson));
            Assert.Equal(2, home.unitParent.childCount);
            Assert.Equal("Unit 2: Friends", home.unitParent.GetChild(1).GetComponent<Home_Unit>().Name.text);
            Assert.Equal(new[] { "Level 1", "Level 2" },
                home.levelParent.Cast<Transform>().Select(t => t.GetComponent<Home_Level>().txtNameLevel.text));
            // The level detail holds one item per lesson, six here.
            Assert.Equal(6, home.itemLevelParent.childCount);
            Assert.False(home.Loadding1.activeSelf);
            Assert.Equal(1, HomeManager.level);
            Assert.Equal(0, HomeManager.vipDay);

            Home_Lesson cat = home.listLesson[0].GetComponent<Home_Lesson>();
            Assert.True(cat.isLessonCompleted);
            Assert.True(cat.LockAndStar.activeSelf);
            // For a completed lesson, LockAndStar shows with its second child hidden; a score of
            // 85 gives three stars.
            Assert.False(cat.LockAndStar.transform.GetChild(1).gameObject.activeSelf);
            Assert.Equal(3, StarsShown(cat));
            Home_Lesson dog = home.listLesson[1].GetComponent<Home_Lesson>();
            Assert.False(dog.isLessonCompleted);
            // A lesson with no stored score keeps LockAndStar hidden altogether.
            Assert.False(dog.LockAndStar.activeSelf);

            // The line after a lesson shows, except after the last lesson of a unit.
            Assert.True(cat.transform.parent.GetChild(0).gameObject.activeSelf);
            // Hello is the last lesson of the first unit, so the line after it stays hidden.
            Assert.False(home.listLesson[2].transform.parent.GetChild(0).gameObject.activeSelf);

            // The units request carries the chosen level and the session token.
            Assert.Contains(world.Server.Requests, r => r.Path == "/api/home/units" && r.Params["levelId"] == "1" && r.Params["token"] == App.SampleToken);
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void ChoosingALevel_StoresIt_AndTheReloadedHomeShowsThatLevelsUnits()
        {
            using var world = new World();
            HomeManager home = world.StartHome();

            // The second level button chooses level 2, and the scene then reloads.
            Tap(home.levelParent.GetChild(1).gameObject);
            Assert.True(Engine.RunUntil(() => HomeManager.instance != null && HomeManager.instance != home
                                              && HomeManager.instance.listLesson.Count > 0));

            // The choice is stored twice, as the int LevelId and the string TextLevel.
            Assert.Equal(2, PlayerPrefs.GetInt("LevelId"));
            Assert.Equal("2", PlayerPrefs.GetString("TextLevel"));
            Assert.Equal(new[] { "Red", "Blue" },
                HomeManager.instance.listLesson.Select(l => l.GetComponent<Home_Lesson>().nameLesson.text));
            Assert.Equal(2, HomeManager.level);
            Assert.Equal(2, HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLevel);
            Assert.Contains(world.Server.Requests, r => r.Path == "/api/home/units" && r.Params["levelId"] == "2");
            // The reloaded scene's own APIRequest removed itself; the first one keeps serving.
            Assert.Single(Engine.Roots, r => r.GetComponent<APIRequest>() != null);
        }

        [Fact]
        public void Intro_Step1LeadsToStep2_AndStep2OpensTheFirstLessonsParts()
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "English";
            HomeManager home = world.StartHome();
            PanelIntro intro = home.PanelHome.GetComponentInChildren<PanelIntro>();
            // With English as the current language, both intro steps take their EN sprites.
            Assert.Same(intro.step1_Sprite_EN, intro.step1.GetComponent<Image>().sprite);
            Assert.Same(intro.step2_Sprite_EN, intro.step2.GetComponent<Image>().sprite);

            Tap(intro.step1);
            Assert.False(intro.step1.activeSelf);
            Assert.True(intro.step2.activeSelf);

            Tap(intro.step2);
            Assert.True(Engine.RunUntil(() => home.PanelPart.activeSelf));

            Assert.False(intro.gameObject.activeSelf);
            // Step 2 opens the first lesson, 1101. It sets the static lesson and unit ids, asks
            // for the lesson's parts and closes the intro.
            Assert.Contains(world.Server.Requests, r => r.Path == "/api/lesson/parts" && r.Params["lessonId"] == "1101");
            Assert.Equal(1101, HomeManager.idLesson);
            Assert.Equal(101, HomeManager.idUnit);
            Assert.Equal("/media/img/cat.png", home.urlSticker);
            Assert.Equal(new[] { "Words", "Practice" },
                home.partParent.Cast<Transform>().Select(t => t.GetComponent<Home_Part>().Name.text));
            Assert.False(home.Loadding1.activeSelf);
        }

        [Fact]
        public void LevelDetailItem_OpensTheLessonAtItsIndex()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            Tap(home.PanelHome.transform.Find("BtnLevelDetail").gameObject);
            Assert.True(home.PanelLevelDetail.activeInHierarchy);
            Assert.Equal("Dog", home.itemLevelParent.GetChild(1).GetComponent<ItemLevel>().textTitle.text);

            // Tapping the second item opens the second lesson, 1102, and closes the detail panel.
            Tap(home.itemLevelParent.GetChild(1).gameObject);
            Assert.True(Engine.RunUntil(() => home.PanelPart.activeSelf));

            Assert.False(home.PanelLevelDetail.activeSelf);
            Assert.Equal(1102, HomeManager.idLesson);
            Assert.Contains(world.Server.Requests, r => r.Path == "/api/lesson/parts" && r.Params["lessonId"] == "1102");
        }

        [Fact]
        public void UnitCar_TakesTheMidAutumnArt_OnlyWhileThatThemeIsOn()
        {
            using var world = new World();
            string config = File.ReadAllText(Path.Combine(App.DataFolder, "api", "config.json"));
            // The served config is the data file with its theme value replaced by mid_autumn.
            world.Server.Answer("/api/config", config.Replace("\"value\": \"\"", "\"value\": \"mid_autumn\""));
            HomeManager home = world.StartHome();
            Engine.Frame();

            Home_Unit unit = home.unitParent.GetChild(0).GetComponent<Home_Unit>();
            Assert.Equal("mid_autumn", HomeManager.GetThemeEvent());
            // While the theme is on, the unit's car image uses its mid-autumn sprite.
            Assert.Same(unit.mMidAutumnCar, unit.mCarImage.sprite);

            world.Server.Answer("/api/config", config);
            // Serving the untouched config and reloading Home turns the theme off, so the new
            // unit's car no longer uses the mid-autumn sprite.
            home.LoadSceneHome();
            Assert.True(Engine.RunUntil(() => HomeManager.instance != home && HomeManager.instance.listLesson.Count > 0));
            Engine.Frame();
            unit = HomeManager.instance.unitParent.GetChild(0).GetComponent<Home_Unit>();
            Assert.Equal("", HomeManager.GetThemeEvent());
            Assert.NotSame(unit.mMidAutumnCar, unit.mCarImage.sprite);
        }

        [Fact]
        public void FillStar_ShowsOneTwoOrThreeStarsByScoreBand_AndLeavesAnUnscoredLessonAlone()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            Home_Lesson dog = home.listLesson[1].GetComponent<Home_Lesson>();
            string key = "1_101_1102";

            // With no score for lesson 1102, FillStar leaves LockAndStar hidden and scoreLesson at
            // 0.
            dog.FillStar();
            Assert.False(dog.LockAndStar.activeSelf);
            Assert.Equal(0f, dog.scoreLesson);

            // The bands are: up to 30 gives one star, 31 to 79 gives two, 80 and above gives
            // three. The values 0 and 100 check the ends, and any stored score, 0 included, shows
            // the stars.
            var bands = new Dictionary<string, int> { { "30", 1 }, { "31", 2 }, { "79", 2 }, { "80", 3 }, { "0", 1 }, { "100", 3 } };
            foreach (var band in bands)
            {
                // Writing home.dicTotalLesson directly changes what FillStar reads on its next
                // call.
                home.dicTotalLesson[key] = band.Key;
                dog.FillStar();
                Assert.True(dog.LockAndStar.activeSelf);
                Assert.True(dog.StarEnable.activeSelf);
                Assert.False(dog.LockAndStar.transform.GetChild(1).gameObject.activeSelf);
                Assert.Equal(band.Value, StarsShown(dog));
                // scoreLesson holds the stored string parsed as a float.
                Assert.Equal(float.Parse(band.Key), dog.scoreLesson);
            }
        }
    }
}
