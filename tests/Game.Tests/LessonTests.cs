/*
 * Drives Home through the World harness to check how a tap on a lesson is gated, how its part rows
 * are built and starred, and what a tap on a part does. Each test builds a fresh World and starts
 * Home with Start. The helpers then tap and run Engine frames until the expected panel, popup or
 * scene appears. Results are read from the fake server's recorded requests, the static ids on
 * HomeManager and the PlayerPrefs keys the gates read and write. Server answers are registered
 * before Start, and most PlayerPrefs values are set after Start but before the tap they should
 * steer.
 */
using System;
using System.IO;
using System.Linq;
using KKSpeech;
using Lean.Localization;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    /// <summary>
    /// Opening a lesson (network, lesson cap, trial day, weekly limit, VIP, video call), its part
    /// list and stars, and opening a part (daily limit, microphone check, the Game scene).
    /// Sample lessons by index: 0 Cat (finished), 1 Dog, 2 Hello, 3 My friend, 4 Let's play, 5 Goodbye.
    /// </summary>
    public class LessonTests
    {
        /// <summary>
        /// Clears the static HomeManager.checkParentGate flag before Home starts, so it holds for
        /// every tap in the test. One Engine.Frame then gives Home its first frame before anything
        /// is tapped.
        /// </summary>
        private static HomeManager Start(World world)
        {
            HomeManager.checkParentGate = false;
            HomeManager home = world.StartHome();
            Engine.Frame();
            return home;
        }

        private static void TapLesson(HomeManager home, int index)
        {
            Tap(home.listLesson[index]);
        }

        /// <summary>Taps a lesson and waits for its part list.</summary>
        private static void OpenParts(HomeManager home, int index)
        {
            TapLesson(home, index);
            // Waits for three things at once: the part panel is shown, partParent holds at least
            // one Home_Part row, and the Loadding1 overlay is gone. Checking the panel alone could
            // pass before the rows exist. The result is asserted, so a gate that blocks the lesson
            // fails here, not at a later read.
            Assert.True(Engine.RunUntil(() => home.PanelPart.activeSelf && home.partParent.childCount > 0 && !home.Loadding1.activeSelf));
            // One more frame lets the new rows run before tests read their names, locks and stars.
            Engine.Frame();
        }

        private static Home_Part Part(HomeManager home, int index)
        {
            // Rows are read by child order, which the first test shows is part order: child 0 has
            // number "1".
            return home.partParent.GetChild(index).GetComponent<Home_Part>();
        }

        private static void TapPart(HomeManager home, int index)
        {
            Tap(Part(home, index).btnPart.gameObject);
        }

        private static GameObject Popup(Transform parent, string prefab)
        {
            // Finds the newest active copy of a prefab among the direct children of parent by its
            // "(Clone)" name. LastOrDefault picks the latest when several were spawned. Null means
            // no active copy, so tests use this both to find a popup and to assert that it closed.
            return parent.Cast<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == prefab + "(Clone)" && g.activeSelf);
        }

        private static bool Asked(World world, string path, string name, string value)
        {
            // True when any recorded request went to path with parameter name equal to value. A
            // request without that parameter never matches, and ids are compared as strings, e.g.
            // lessonId "1102".
            return world.Server.Requests.Any(r => r.Path == path && r.Params.TryGetValue(name, out var v) && v == value);
        }

        private static string Data(string path)
        {
            // Reads a sample answer from App.DataFolder so a test can edit one field and serve the
            // rest unchanged.
            return File.ReadAllText(Path.Combine(App.DataFolder, path));
        }

        /// <summary>
        /// The date part of now, in DateTime's default string form. It is the same form the tests
        /// store in TimeUnlockUnitTraial and TimeUnlockPart, so stored and expected values compare
        /// as equal strings.
        /// </summary>
        private static string Today => DateTime.Now.Date.ToString();

        [Fact]
        public void FreeUser_TapsALesson_AndSeesItsPartsInOrder()
        {
            using var world = new World();
            HomeManager home = Start(world);

            // Index 1 is Dog, lesson 1102 of unit 101 on level 1.
            OpenParts(home, 1);

            Assert.True(Asked(world, "/api/lesson/parts", "lessonId", "1102"));
            Assert.Equal(1102, HomeManager.idLesson);
            Assert.Equal(101, HomeManager.idUnit);
            Assert.Equal(1, HomeManager.idLevel);
            Assert.Equal(new[] { "Words", "Practice" }, home.partParent.Cast<Transform>().Select(t => t.GetComponent<Home_Part>().Name.text));
            Assert.Equal(new[] { "1", "2" }, home.partParent.Cast<Transform>().Select(t => t.GetComponent<Home_Part>().textNumber.text));
            // Part identities follow the lesson id and part number: 1102 × 100 + 1 = 110201 and
            // 1102 × 100 + 2 = 110202.
            Assert.Equal(new[] { 110201, 110202 }, LessonAndPartIdentity.partIdentity.Select(p => p.partIdentity));
            Assert.Equal("L1U01B02P02", Part(home, 1).partCode);

            // Only the first unscored part is open; the next one is locked and says so when tapped.
            Assert.False(Part(home, 0).PartVisible.activeSelf);
            Assert.True(Part(home, 0).btnPart.interactable);
            Assert.True(Part(home, 1).PartVisible.activeSelf);
            Assert.False(Part(home, 1).btnPart.interactable);
            // The tap goes to PartVisible, the object shown on the locked row, because the button
            // under it is not interactable. PanelPopUpPartLocked is spawned under Home's own
            // transform, not canvas2.
            Tap(Part(home, 1).PartVisible);
            Assert.NotNull(Popup(home.transform, "PanelPopUpPartLocked"));
            Assert.Equal("khoa_bai_hoc", SoundManager.instance.fxSource.clip.name);
            // LastException staying null shows that no script threw during the whole flow.
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void Offline_ShowsTheNetworkPopup_AndChangesNothing()
        {
            using var world = new World();
            HomeManager home = Start(world);
            // Setting the static idLesson to a marker value lets the test prove the offline tap
            // never assigns it. urlSticker is saved for the same check.
            HomeManager.idLesson = -1;
            string sticker = home.urlSticker;
            // Going offline only after Home has loaded means just the lesson tap meets the missing
            // network.
            Engine.Online = false;

            TapLesson(home, 1);
            Engine.Run(0.5f);

            // The network popup is spawned under canvas2, while the lock and weekly-limit popups
            // of other tests are children of Home's transform.
            GameObject popup = Popup(home.canvas2.transform, "PanelPopUpThongBaoUnLock");
            Assert.NotNull(popup);
            Assert.True(popup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.activeSelf);
            Assert.Equal(LeanLocalization.GetTranslationText("message/networkDisconnected"), popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text);
            Assert.Equal(-1, HomeManager.idLesson);
            Assert.Equal(sticker, home.urlSticker);
            Assert.False(home.PanelPart.activeSelf);
            // No parts request at all shows that the network check runs before any server call for
            // the lesson.
            Assert.DoesNotContain(world.Server.Requests, r => r.Path == "/api/lesson/parts");

            // BtnOk inside popUp1 closes the popup, so no active copy is left.
            Tap(popup.transform.Find("popUp1/BtnOk").gameObject);
            Assert.Null(Popup(home.canvas2.transform, "PanelPopUpThongBaoUnLock"));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        [InlineData(4, false)]
        public void ConfigLessonCap_LocksLessonIndex3_OnlyUpToLevelLockLesson(int levelNumber, bool locked)
        {
            using var world = new World();
            // Home takes HomeManager.level from the levels answer. The cases show the config's cap
            // on index 3 holds on level 1 and not on levels 2 or 4.
            world.Server.Answer("/api/home/levels", "{\"data\":[{\"id\":1,\"name\":\"Level\",\"number\":" + levelNumber + "}]}");
            HomeManager home = Start(world);
            Assert.Equal(levelNumber, HomeManager.level);

            TapLesson(home, 3);
            Engine.Run(0.5f);

            GameObject popup = Popup(home.transform, "PanelPopUpThongBaoUnLock");
            // The popup shows exactly when the parts request for lesson 1201 does not happen.
            Assert.Equal(locked, popup != null);
            Assert.Equal(!locked, Asked(world, "/api/lesson/parts", "lessonId", "1201"));
            if (locked)
            {
                Assert.Equal(LeanLocalization.GetTranslationText("message/lockedMessage"), popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text);
                // A blocked tap leaves Loadding1 off, so the user is not left behind the overlay.
                Assert.False(home.Loadding1.activeSelf);
            }
        }

        [Fact]
        public void TrialLessonIndex5_WaitsADayAfterTheStoredUnlock()
        {
            using var world = new World();
            // On level 2 the config's lesson cap (LEVEL_LOCK_LESSON 1) doesn't hold index 5 back first.
            world.Server.Answer("/api/home/levels", "{\"data\":[{\"id\":1,\"name\":\"Level\",\"number\":2}]}");
            HomeManager home = Start(world);
            // Storing today's date as TimeUnlockUnitTraial makes a tap on index 5 show popUp2
            // instead of loading the lesson.
            PlayerPrefs.SetString("TimeUnlockUnitTraial", Today);

            TapLesson(home, 5);
            GameObject popup = Popup(home.canvas2.transform, "PanelPopUpThongBaoUnLock");
            Assert.True(popup.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.activeSelf);
            Assert.Equal("bm_mo_khoa_bai_hoc", SoundManager.instance.fxSource.clip.name);

            // With Thai as the current language, the same block spawns PanelPopUpUserFreeThai
            // instead. The language is set back right away so the rest of the run reads the
            // default texts.
            LeanLocalization.CurrentLanguage = "Thai";
            TapLesson(home, 5);
            Assert.NotNull(Popup(home.canvas2.transform, "PanelPopUpUserFreeThai"));
            LeanLocalization.CurrentLanguage = "Vietnamese";
            Engine.Run(0.5f);
            Assert.DoesNotContain(world.Server.Requests, r => r.Path == "/api/lesson/parts");
            // Neither blocked tap touched the stored date.
            Assert.Equal(Today, PlayerPrefs.GetString("TimeUnlockUnitTraial"));

            // Moving the stored date back one day lets index 5 (lesson 1203) open. Opening it
            // clears the key.
            PlayerPrefs.SetString("TimeUnlockUnitTraial", DateTime.Now.Date.AddDays(-1).ToString());
            OpenParts(home, 5);
            Assert.True(Asked(world, "/api/lesson/parts", "lessonId", "1203"));
            Assert.Equal("", PlayerPrefs.GetString("TimeUnlockUnitTraial"));
        }

        [Fact]
        public void WeeklyLimit_ShowsItsText_AndSchedulesTheReminder_ButLetsFinishedLessonsOpen()
        {
            using var world = new World();
            HomeManager home = Start(world);
            // At TongSoNgayUnLock 4, unfinished Dog is blocked while finished Cat still opens. At
            // 5, Dog opens too, as the end of the test shows.
            PlayerPrefs.SetInt("TongSoNgayUnLock", 4);

            TapLesson(home, 1);
            Engine.Run(0.5f);

            GameObject popup = Popup(home.transform, "PanelPopUpThongBaoUnLock");
            Assert.Equal(HomeScene.WeeklyLimitText, popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text);
            Assert.Equal("hoc_nhanh_qua", SoundManager.instance.fxSource.clip.name);
            Assert.Equal(1, PlayerPrefs.GetInt("SendNotiStudyUnlock"));
            Assert.False(home.PanelPart.activeSelf);
            Assert.DoesNotContain(world.Server.Requests, r => r.Path == "/api/lesson/parts");

            // Cat, index 0, is already finished, so the weekly limit does not hold it back.
            OpenParts(home, 0);
            Assert.True(Asked(world, "/api/lesson/parts", "lessonId", "1101"));

            PlayerPrefs.SetInt("TongSoNgayUnLock", 5);
            OpenParts(home, 1);
            Assert.True(Asked(world, "/api/lesson/parts", "lessonId", "1102"));
        }

        [Fact]
        public void VipUser_OpensAFinishedLessonDirectly_WhileTheCapAndWeeklyLimitStillHold()
        {
            using var world = new World();
            // Only days_vip in the sample user info changes, from 0 to 30. Home reads it into the
            // static vipDay and sets checkVipDay.
            world.Server.Answer("/api/user/info", Data("api/user/info.json").Replace("\"days_vip\": 0", "\"days_vip\": 30"));
            HomeManager home = Start(world);
            Assert.Equal(30, HomeManager.vipDay);
            Assert.True(home.checkVipDay);
            // With TongSoNgayUnLock at 1, the weekly limit still blocks the unfinished lessons for
            // this VIP user.
            PlayerPrefs.SetInt("TongSoNgayUnLock", 1);

            OpenParts(home, 0);
            Assert.True(Asked(world, "/api/lesson/parts", "lessonId", "1101"));

            TapLesson(home, 1);
            Assert.Equal(HomeScene.WeeklyLimitText, Popup(home.transform, "PanelPopUpThongBaoUnLock").GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text);
            TapLesson(home, 3);
            Engine.Run(0.5f);
            // Two popup copies remain under Home, one per blocked tap, since the first was never
            // closed.
            Assert.Equal(2, home.transform.Cast<Transform>().Count(t => t.name == "PanelPopUpThongBaoUnLock(Clone)"));
            Assert.False(Asked(world, "/api/lesson/parts", "lessonId", "1102"));
            Assert.False(Asked(world, "/api/lesson/parts", "lessonId", "1201"));
        }

        [Fact]
        public void VideoCallLesson_WaitsForTheUnitsLessons_ThenGoesThroughShowLoadingMainToVideoCall()
        {
            using var world = new World();
            string units = Data("api/home/units/1.json");
            // Gives the lesson at index 2 (Hello, lesson 1103) type 4. The replacement depends on
            // the sample file's exact spacing and newline; if it stops matching, the type stays 1
            // and the next assert fails.
            units = units.Replace("\"type\": 1,\n     \"index\": 2", "\"type\": 4,\n     \"index\": 2");
            world.Server.Answer("/api/home/units", "1", units);
            HomeManager home = Start(world);
            Assert.Equal(4, home.listLesson[2].GetComponent<Home_Lesson>().mTypeLesson);

            // Under the weekly limit a call opens only once the unit's other lessons are finished.
            PlayerPrefs.SetInt("TongSoNgayUnLock", 0);
            TapLesson(home, 2);
            Engine.Run(0.5f);
            Assert.NotNull(Popup(home.transform, "PanelPopUpThongBaoUnLock"));
            Assert.False(SceneManager.GetSceneByName("ShowLoadingMain").isLoaded);

            // At 5 the limit no longer blocks. The type-4 lesson then loads ShowLoadingMain with
            // VideoCall as its next scene instead of asking for parts.
            PlayerPrefs.SetInt("TongSoNgayUnLock", 5);
            TapLesson(home, 2);
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("ShowLoadingMain").isLoaded));
            Assert.Equal("VideoCall", ShowLoadingController.nextScene);
            // The lesson, unit and level ids reach the call through VideoLorrorixCall's static
            // fields, with the same values HomeManager gets for a normal lesson.
            Assert.Equal(1103, VideoLorrorixCall.idLesson);
            Assert.Equal(101, VideoLorrorixCall.idUnit);
            Assert.Equal(1, VideoLorrorixCall.idLevel);
            Assert.DoesNotContain(world.Server.Requests, r => r.Path == "/api/lesson/parts");
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("VideoCall").isLoaded));
        }

        [Fact]
        public void PartStars_ComeFromTheProfile_AndALocalScoreOverridesThem()
        {
            using var world = new World();
            // The DicTotalPart key joins level, unit, lesson and part ids with underscores.
            // 1_101_1101_110102 is part 2 of Cat, given a local score of 20.
            PlayerPrefs.SetString("DicTotalPart", "{\"1_101_1101_110102\":\"20\"}");
            HomeManager home = Start(world);

            OpenParts(home, 0);

            // Counts lit stars as the active children among the first three of the second child of
            // a row's Star object.
            Func<int, int> stars = i => Enumerable.Range(0, 3).Count(s => Part(home, i).Star.transform.GetChild(1).GetChild(s).gameObject.activeSelf);
            Assert.True(Part(home, 0).ImgComplete.activeSelf);
            Assert.Equal(3, stars(0));
            Assert.True(Part(home, 1).ImgComplete.activeSelf);
            // The profile gives part 1 three stars. Part 2's local score of 20 gives one star, and
            // the row keeps its complete mark.
            Assert.Equal(1, stars(1));
            Assert.Equal(20f, Part(home, 1).scorePart);

            // Opening Dog rebuilds the rows. Its first part has no score anywhere, so it shows
            // neither a complete mark nor stars.
            OpenParts(home, 1);
            Assert.False(Part(home, 0).ImgComplete.activeSelf);
            Assert.Equal(0, stars(0));
        }

        [Fact]
        public void DailyPartLimit_BlocksANewPartOnTheSameDay_ButNotAReplayOrTheNextDay()
        {
            using var world = new World();
            HomeManager home = Start(world);
            PlayerPrefs.SetString("TimeUnlockPart", Today);
            // Today's TimeUnlockPart with IndexPartMax 2 makes a tap on Dog's unscored first part
            // show PanelPopUpUserFree and request no games.
            PlayerPrefs.SetInt("IndexPartMax", 2);

            OpenParts(home, 1);
            TapPart(home, 0);
            Engine.Run(0.5f);
            Assert.NotNull(Popup(home.canvas2.transform, "PanelPopUpUserFree"));
            Assert.DoesNotContain(world.Server.Requests, r => r.Path == "/api/part/games");

            // A part already scored is a replay and opens.
            OpenParts(home, 0);
            TapPart(home, 0);
            // Cat's part 110101 already has a score, so it opens even under the daily limit. Games
            // are requested, Game loads, and IndexPartMax stays at 2.
            Assert.True(Engine.RunUntil(() => Asked(world, "/api/part/games", "partId", "110101")));
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("Game").isLoaded));
            Assert.Equal(2, PlayerPrefs.GetInt("IndexPartMax"));
        }

        [Fact]
        public void DailyPartLimit_StartsAgainTheNextDay_AndCountsTheNewPart()
        {
            using var world = new World();
            HomeManager home = Start(world);
            // A TimeUnlockPart of yesterday lets the part open. The tap then stores today and sets
            // IndexPartMax to 1.
            PlayerPrefs.SetString("TimeUnlockPart", DateTime.Now.Date.AddDays(-1).ToString());
            PlayerPrefs.SetInt("IndexPartMax", 2);

            OpenParts(home, 1);
            TapPart(home, 0);
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("Game").isLoaded));

            Assert.True(Asked(world, "/api/part/games", "partId", "110201"));
            Assert.Equal(Today, PlayerPrefs.GetString("TimeUnlockPart"));
            Assert.Equal(1, PlayerPrefs.GetInt("IndexPartMax"));
        }

        [Fact]
        public void DeniedMicrophone_ShowsThePermissionPopup_OnlyWithCheckQuyen2()
        {
            using var world = new World();
            HomeManager home = Start(world);
            SpeechRecognizer.SetAuthorizationStatus(AuthorizationStatus.Denied);
            OpenParts(home, 1);

            TapPart(home, 0);
            Engine.Run(0.5f);
            Assert.Null(Popup(home.PanelPart.transform, "popupQuyenTruyCapMicro"));

            PlayerPrefs.SetInt("CheckQuyen", 2);
            TapPart(home, 0);
            GameObject popup = Popup(home.PanelPart.transform, "popupQuyenTruyCapMicro");
            Assert.NotNull(popup);
            // Child 3 of the popup's first child closes it without loading the part. Child 2 is
            // the continue button used below.
            Tap(popup.transform.GetChild(0).GetChild(3).gameObject);
            Assert.Null(Popup(home.PanelPart.transform, "popupQuyenTruyCapMicro"));
            Engine.Run(0.5f);
            Assert.DoesNotContain(world.Server.Requests, r => r.Path == "/api/part/games");

            // Continue closes the popup, also on the part that is already current.
            home.part_Code = Part(home, 0).partCode;
            TapPart(home, 0);
            Tap(Popup(home.PanelPart.transform, "popupQuyenTruyCapMicro").transform.GetChild(0).GetChild(2).gameObject);
            Assert.Null(Popup(home.PanelPart.transform, "popupQuyenTruyCapMicro"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("Game").isLoaded));
            Assert.True(Asked(world, "/api/part/games", "partId", "110201"));
        }

        [Fact]
        public void ServerFailures_HideTheLoadingOverlay_AndTellTheUser()
        {
            using var world = new World();
            // Empty data lists for Dog's parts and for Cat's first part's games make both loads
            // fail while every other sample answer stays normal.
            world.Server.Answer("/api/lesson/parts", "1102", "{\"data\":[]}");
            world.Server.Answer("/api/part/games", "110101", "{\"data\":[]}");
            HomeManager home = Start(world);
            string message = LeanLocalization.GetTranslationText("message/networkDisconnected");

            TapLesson(home, 1);
            Assert.True(Engine.RunUntil(() => !home.Loadding1.activeSelf));
            Assert.False(home.PanelPart.activeSelf);
            GameObject popup = Popup(home.canvas2.transform, "PanelPopUpThongBaoUnLock");
            Assert.Equal(message, popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text);
            // Closed through OnClickClose directly. The frame after it lets the close take effect
            // before the next tap.
            popup.GetComponent<PanelPopUpThongBaoUnLock>().OnClickClose();
            Engine.Frame();

            OpenParts(home, 0);
            TapPart(home, 0);
            Assert.True(Engine.RunUntil(() => Asked(world, "/api/part/games", "partId", "110101") && !home.Loadding1.activeSelf));
            Engine.Run(0.5f);
            // After the failed games load, Home's panel stays up and Game never loads. The same
            // network message is shown again.
            Assert.True(home.PanelHome.activeSelf);
            Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
            Assert.Equal(message, Popup(home.canvas2.transform, "PanelPopUpThongBaoUnLock").GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text);
        }
    }
}
