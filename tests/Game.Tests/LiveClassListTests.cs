/*
 * Drives Home's live-class list through the World harness and the fake server, checking the rows,
 * countdowns, detail panel, replay rule, joining, failures, popups and theme. OpenList resets the
 * static countdown, presses the live-class button and runs frames until the expected number of
 * rows exists. Tests then tap rows and detail buttons and read the UI, statics and recorded
 * requests. Tests that need exact timing build their own list answer with Entry and List around
 * DateTime.Now, so the countdown and session checks follow the machine clock. The others use the
 * sample list.
 */
using System;
using System.IO;
using System.Linq;
using Lean.Localization;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    /// <summary>
    /// The live-class list of Home: its rows by status, the countdown, the detail panel with its
    /// join and replay buttons, the non-VIP replay rule, joining, failures, the popups and the theme.
    /// The sample list (example/data/api/liveclass/list.json) has the server clock at 19:55 and
    /// four classes: 2 live until 20:10, 1 upcoming at 20:00, 3 replay ended 12 h ago (status 2),
    /// 4 replay ended 36 h ago (status 3, 1250 gifts, average points 75 in the sample profile).
    /// </summary>
    public class LiveClassListTests
    {
        /// <summary>
        /// Minimal user info answers that differ only in days_vip: 0 for the free user, 30 for the
        /// VIP user.
        /// </summary>
        private const string Free = "{\"info\":{\"id\":1,\"days_vip\":0},\"users\":[{\"id\":11,\"name\":\"Bi\",\"gender\":1}]}";
        private const string Vip = "{\"info\":{\"id\":1,\"days_vip\":30},\"users\":[{\"id\":11,\"name\":\"Bi\",\"gender\":1}]}";

        private static LiveClassController Controller()
        {
            // Searches under the object tagged PopupRoot and includes inactive children, because
            // the failure tests inspect the controller after it has been deactivated.
            return GameObject.FindGameObjectWithTag("PopupRoot").GetComponentInChildren<LiveClassController>(true);
        }

        /// <summary>Taps Home's live-class button and runs frames until the list has its rows.</summary>
        private static LiveClassController OpenList(HomeManager home, int rows)
        {
            // The app clears this static countdown only through the list's back button.
            LiveClassController.secondsCountDownLiveClass = 0;
            // The button's onClick is invoked directly. RunUntil then waits for the overlay to go
            // and the row count to match, so a list that is still loading or half-built does not
            // pass.
            home.BtnLiveClass.GetComponent<Button>().onClick.Invoke();
            LiveClassController live = Controller();
            Assert.True(Engine.RunUntil(() => !home.Loadding1.activeSelf && Rows(live).Length == rows));
            return live;
        }

        private static ItemTopicLiveClass[] Rows(LiveClassController live)
        {
            // Rows come in child order. The first test shows that order for the sample: live,
            // upcoming, open replay, closed replay.
            return live.TopicLiveClassParent.transform.Cast<Transform>().Select(t => t.GetComponent<ItemTopicLiveClass>()).ToArray();
        }

        private static PanelDetailTopicLiveClass Detail(LiveClassController live)
        {
            // Without the include-inactive flag, this returns null when no detail panel is active.
            // Tests use that to check that back or a VIP popup left none open.
            return live.GetComponentInChildren<PanelDetailTopicLiveClass>();
        }

        private static string Text(GameObject go, int child)
        {
            // Reads the Text on a child by index; for example, children 2 and 3 of groupTime hold
            // the two session start times.
            return go.transform.GetChild(child).GetComponent<Text>().text;
        }

        private static int LitStars(ItemTopicLiveClass row)
        {
            // A star counts as lit when its first child is active.
            return row.listStar.Count(s => s.transform.GetChild(0).gameObject.activeSelf);
        }

        private static bool Requested(World world, string id)
        {
            // Matches requests for one class's details by its id as a string, e.g. "2" for the
            // live sample class.
            return world.Server.Requests.Any(r => r.Path == "/api/liveclass/get" && r.Params.TryGetValue("liveClassId", out var v) && v == id);
        }

        /// <summary>One class of a list answer; the second session is twelve hours after the first.</summary>
        private static string Entry(int id, int status, int liveIndex, DateTime now, DateTime start1, DateTime end1)
        {
            // Times use the yyyy-MM-dd HH:mm:ss form, and current_time carries the server clock.
            // num_gift reuses the id, so each class gets its own gift count.
            const string f = "yyyy-MM-dd HH:mm:ss";
            return "{\"id\":" + id + ",\"name\":\"Class " + id + "\",\"description\":\"\",\"status\":" + status + ",\"live_index\":" + liveIndex
                   + ",\"current_time\":\"" + now.ToString(f) + "\",\"start_time_1st\":\"" + start1.ToString(f) + "\",\"end_time_1st\":\"" + end1.ToString(f)
                   + "\",\"start_time_2nd\":\"" + start1.AddHours(12).ToString(f) + "\",\"end_time_2nd\":\"" + end1.AddHours(12).ToString(f)
                   + "\",\"imagePath\":\"/media/img/liveclass.png\",\"num_gift\":" + id + "}";
        }

        private static string List(params string[] entries)
        {
            return "{\"data\":[" + string.Join(",", entries) + "]}";
        }

        [Fact]
        public void List_BuildsOneRowPerClass_DressedByItsStatus()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            ItemTopicLiveClass[] rows = Rows(live);

            Assert.True(live.gameObject.activeSelf);
            Assert.False(home.PanelUnit.activeSelf);
            Assert.False(home.BtnLiveClass.activeSelf);
            Assert.False(live.BgNotLiveClass.activeSelf);
            Assert.Equal(new[] { "Animals", "Colours", "Numbers", "Family" }, rows.Select(r => r.textTitle.text));
            Assert.Equal(new[] { 1, 0, 2, 3 }, rows.Select(r => r.status));

            // Upcoming and live rows show both session times; the live one is blue with its badge.
            Assert.True(rows[1].groupTime.activeSelf);
            // Upcoming class 1 starts at 20:00, and its second session starts twelve hours later
            // at 08:00. The live class started at 19:30, and its second session at 07:30.
            Assert.Equal("20:00", Text(rows[1].groupTime, 2));
            Assert.Equal("08:00", Text(rows[1].groupTime, 3));
            Assert.Equal("19:30", Text(rows[0].groupTime, 2));
            Assert.Equal("07:30", Text(rows[0].groupTime, 3));
            Assert.True(rows[0].IconLive.activeSelf);
            Assert.Equal("LIVE", Text(rows[0].IconLive, 0));
            Color32 blue = rows[0].Bg.GetComponent<ProceduralImage>().color;
            // Only RGB is compared, so the background's alpha does not matter.
            Assert.Equal((0, 196, 251), (blue.r, blue.g, blue.b));

            // A replay still open shows its notice; a closed one its gifts and stars (average 75).
            Assert.True(rows[2].groupNotify.activeSelf);
            Assert.False(rows[2].groupScore.activeSelf);
            Assert.False(rows[3].groupTime.activeSelf);
            Assert.True(rows[3].groupScore.activeSelf);
            // 1250 gifts appear as "1.250", grouped with a dot. The average of 75 lights all three
            // stars.
            Assert.Equal("1.250", Text(rows[3].groupScore, 0));
            Assert.Equal(3, LitStars(rows[3]));

            // The rows' image comes from the server.
            Assert.True(Engine.RunUntil(() => world.Server.Requests.Any(r => r.Path == "/media/img/liveclass.png"), 5));
        }

        [Fact]
        public void Stars_FollowTheAveragePoints_AndNoneWithoutAnAverage()
        {
            using var world = new World();
            DateTime now = DateTime.Now;
            DateTime ended = now.AddDays(-2);
            // Five closed replays, ids 4 to 8, that all ended two days ago. The profile gives
            // averages only to ids 4 to 7.
            world.Server.Answer("/api/liveclass/list", List(Enumerable.Range(4, 5).Select(id => Entry(id, 3, 2, now, ended, ended.AddMinutes(30))).ToArray()));
            world.Server.Answer("/api/user/profile", "{\"data\":{\"liveClassInfo\":{\"avgPoints\":{\"4\":29.9,\"5\":30,\"6\":69.9,\"7\":70}}}}");
            HomeManager home = world.StartHome();

            ItemTopicLiveClass[] rows = Rows(OpenList(home, 5));

            // The averages 29.9, 30, 69.9 and 70 give 1, 2, 2 and 3 stars, and id 8 with no
            // average gets 0. So 30 and 70 are the thresholds, each reached at exactly that value.
            Assert.Equal(new[] { 1, 2, 2, 3, 0 }, rows.Select(LitStars));
        }

        [Fact]
        public void UpcomingClass_CountsDownInTheLastTenMinutes_ThenGoesLiveAndJoins()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            ItemTopicLiveClass upcoming = Rows(live)[1];

            // Half a second after opening, the upcoming row already counts down. The sample server
            // clock is 19:55 and the class starts at 20:00, so about 04:59 is left.
            Engine.Frame(0.5f);
            Assert.True(upcoming.IconLive.activeSelf);
            Assert.Matches("^04:5[0-9]$", Text(upcoming.IconLive, 0));

            // Its detail has no join button yet: the time button counts down instead of "not yet".
            Tap(upcoming.gameObject);
            PanelDetailTopicLiveClass detail = Detail(live);
            Assert.Equal("Sắp diễn ra", detail.TextLine1.GetComponent<Text>().text);
            Engine.Run(1f, 0.5f);
            Assert.False(detail.BtnThamGiaLiveClass.activeSelf);
            Assert.False(detail.btnChuaDenGio.activeSelf);
            Assert.True(detail.BtnTime.activeSelf);
            Assert.Matches("^04:5[0-9]$", Text(detail.BtnTime, 0));

            // RunUntil gets room beyond the five minutes left. At the start, the badge switches to
            // LIVE and the row's status becomes 1. Class 1 is then requested as a live session, so
            // mIsReplay stays false.
            Assert.True(Engine.RunUntil(() => Text(upcoming.IconLive, 0) == "LIVE", 310, 0.5f));
            Assert.Equal(1, upcoming.status);
            Assert.True(Engine.RunUntil(() => Requested(world, "1"), 5));
            Assert.False(LiveClassController.mIsReplay);
        }

        [Fact]
        public void JoinButton_ShowsForALiveClass_AndHidesInTheLastMinuteOfItsFirstSession()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);

            Tap(Rows(live)[0].gameObject);
            PanelDetailTopicLiveClass detail = Detail(live);
            Assert.Equal("Animals", detail.Title.GetComponent<Text>().text);
            Assert.Equal("Sing the animal song", detail.Description.GetComponent<Text>().text);
            Assert.True(detail.ImageLive.activeSelf);
            Assert.True(detail.PhatTrucTiep.activeSelf);
            Assert.False(detail.PhatLai.activeSelf);
            Assert.Equal("Đang phát trực tiếp", detail.TextLine1.GetComponent<Text>().text);
            Assert.Equal("19:30", detail.TextTimeLine1.GetComponent<Text>().text);
            Assert.True(detail.BtnThamGiaLiveClass.activeSelf);

            Tap(detail.transform.Find("BtnBack").gameObject);
            Assert.Null(Detail(live));

            // A fresh list, asked for by the trigger, where the first session ends in 30 s.
            DateTime now = DateTime.Now;
            // The new list holds one live class whose first session ends 30 s from now, inside its
            // last minute.
            world.Server.Answer("/api/liveclass/list", List(Entry(9, 1, 1, now, now.AddMinutes(-29), now.AddSeconds(30))));
            // Setting _IsGetNewListLiveClass starts a reload, and the flag already reads back
            // false on the next line.
            live._IsGetNewListLiveClass = true;
            Assert.False(live._IsGetNewListLiveClass);
            Assert.True(Engine.RunUntil(() => !home.Loadding1.activeSelf && Rows(live).Length == 1));

            Tap(Rows(live)[0].gameObject);
            Assert.True(Detail(live).ImageLive.activeSelf);
            // In the last minute of the first session, the live image still shows but the join
            // button is hidden.
            Assert.False(Detail(live).BtnThamGiaLiveClass.activeSelf);
        }

        [Fact]
        public void Reloads_KeepTheServerClockAtASecondASecond_AndAnotherRowsCountdownLeavesTheOpenDetailAlone()
        {
            using var world = new World();
            DateTime now = DateTime.Now;
            // The live session ends 100 s after the answer's current_time.
            world.Server.Answer("/api/liveclass/list", List(Entry(9, 1, 1, now, now.AddMinutes(-29), now.AddSeconds(100))));
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 1);
            // After a reload and 30 s of frames, more than a minute of the session remains, so the
            // detail still offers to join.
            live._IsGetNewListLiveClass = true;
            Engine.Run(30f);
            Tap(Rows(live)[0].gameObject);
            Assert.True(Detail(live).BtnThamGiaLiveClass.activeSelf);
            Tap(Detail(live).transform.Find("BtnBack").gameObject);

            // The live session now ends in 30 s, and another class starts in 3 s.
            now = DateTime.Now;
            // Class 9 now ends in 30 s and class 10 starts in 3 s, so class 10's countdown runs
            // out while class 9's detail is open.
            world.Server.Answer("/api/liveclass/list", List(Entry(9, 1, 1, now, now.AddMinutes(-29), now.AddSeconds(30)), Entry(10, 0, 1, now, now.AddSeconds(3), now.AddMinutes(30))));
            live._IsGetNewListLiveClass = true;
            Assert.True(Engine.RunUntil(() => Rows(live).Length == 2));
            Tap(Rows(live)[0].gameObject);
            PanelDetailTopicLiveClass detail = Detail(live);
            Engine.Run(5f);
            // Class 10 going live neither requests class 9 nor shows class 9's time or join
            // button.
            Assert.False(Requested(world, "9"));
            Assert.False(detail.BtnTime.activeSelf);
            Assert.False(detail.BtnThamGiaLiveClass.activeSelf);
        }

        [Fact]
        public void ARowImageCachedFromItsHttpsAddress_Shows()
        {
            using var world = new World();
            const string image = "https://cdn.test/img/class.png";
            // The image is copied under DataPath at a path built from the full https address, so
            // the file is there before the list asks for it.
            Directory.CreateDirectory(world.DataPath + "/https://cdn.test/img");
            File.Copy(Path.Combine(App.DataFolder, "media", "img", "liveclass.png"), world.DataPath + "/" + image);
            DateTime now = DateTime.Now;
            world.Server.Answer("/api/liveclass/list", List(Entry(3, 2, 2, now, now.AddDays(-1), now.AddDays(-1)).Replace("/media/img/liveclass.png", image)));
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 1);

            Sprite blank = live.ItemListLiveClassPrefab.GetComponent<ItemTopicLiveClass>().ImgTitle.GetComponent<Image>().sprite;
            // A sprite different from the prefab's own shows that the row loaded an image.
            Assert.NotSame(blank, Rows(live)[0].ImgTitle.GetComponent<Image>().sprite);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Replays_AFreeUserOpensOnlyTheLatest_AVipUserOpensAny(bool vip)
        {
            using var world = new World();
            world.Server.Answer("/api/user/info", vip ? Vip : Free);
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);

            // Row 3 is the replay that ended 36 h ago. A free user gets PopupLiveClassUnlockVIP
            // instead of its detail; a VIP user gets the detail.
            Tap(Rows(live)[3].gameObject);
            PopupLiveClassUnlockVIP popup = live.GetComponentInChildren<PopupLiveClassUnlockVIP>();
            if (vip)
            {
                Assert.Null(popup);
                Assert.True(Detail(live).PhatLai.activeSelf);
                Tap(Detail(live).transform.Find("BtnBack").gameObject);
            }
            else
            {
                Assert.NotNull(popup);
                Assert.Null(Detail(live));
                Tap(popup.transform.Find("BtnClose").gameObject);
                Assert.Null(live.GetComponentInChildren<PopupLiveClassUnlockVIP>());
            }

            // Row 2, the replay that ended 12 h ago, opens for both users. BtnXemLai requests
            // class 3 and sets the static mIsReplay.
            Tap(Rows(live)[2].gameObject);
            PanelDetailTopicLiveClass detail = Detail(live);
            Assert.True(detail.PhatLai.activeSelf);
            Assert.False(detail.PhatTrucTiep.activeSelf);
            Tap(detail.BtnXemLai);
            Assert.True(Engine.RunUntil(() => Requested(world, "3"), 5));
            Assert.True(LiveClassController.mIsReplay);
        }

        [Fact]
        public void Joining_LoadsTheGameSceneWithTheLiveClassPart_AndResumingThenKeepsIt()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            Tap(Rows(live)[0].gameObject);

            Tap(Detail(live).BtnThamGiaLiveClass);
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("Game").isLoaded));

            Assert.True(Requested(world, "2"));
            Assert.False(home.PanelHome.activeSelf);
            Assert.Null(Detail(live));
            // The class runs as a part with id -2. Its resources list step ids 900001 and 900002,
            // and the step data sits in APIRequest's dicData under the id as a string.
            Assert.Equal(-2, HomeManager.idPart);
            PartResourcesStatus part = LessonAndPartIdentity.partIdentity.Single(p => p.partIdentity == -2);
            Assert.True(part.isLiveClass);
            Assert.Equal(new[] { 900001, 900002 }, part.listStepsId);
            Assert.True(APIRequest.instance.dicData.ContainsKey("900001"));

            // Coming back to the app during the class does not reload Home.
            Engine.SendApplicationPause(true);
            Engine.SendApplicationPause(false);
            Engine.Frame();
            Assert.Same(home, HomeManager.instance);
            Assert.True(SceneManager.GetSceneByName("Game").isLoaded);
        }

        [Fact]
        public void FailedRequests_ShowTheNetworkPopup_AndBringBackTheUnits()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            // A list answer that isn't JSON makes the load fail. The popup then goes under the
            // controller's canvas2, and the units come back.
            world.Server.Answer("/api/liveclass/list", "not json");
            home.BtnLiveClass.GetComponent<Button>().onClick.Invoke();
            LiveClassController live = Controller();
            Transform canvas = live.canvas2.transform;
            string message = LeanLocalization.GetTranslationText("message/networkDisconnected");
            Assert.False(string.IsNullOrEmpty(message));

            Assert.True(Engine.RunUntil(() => canvas.GetComponentsInChildren<PanelPopUpThongBaoUnLock>().Length == 1));
            PanelPopUpThongBaoUnLock popup = canvas.GetComponentInChildren<PanelPopUpThongBaoUnLock>();
            Assert.True(popup.popUp1.activeSelf);
            Assert.Equal(message, popup.textPopUp1.text);
            Assert.True(home.PanelUnit.activeSelf);
            Assert.False(home.Loadding1.activeSelf);
            Assert.False(live.gameObject.activeSelf);
            // The popup's only button closes it.
            Tap(popup.popUp1.GetComponentInChildren<Button>().gameObject);
            Assert.Empty(canvas.GetComponentsInChildren<PanelPopUpThongBaoUnLock>());

            // The list loads again; now the class itself fails to come.
            world.Server.Clear();
            world.Server.Answer("/api/liveclass/get", "not json");
            live = OpenList(home, 4);
            Tap(Rows(live)[0].gameObject);
            Tap(Detail(live).BtnThamGiaLiveClass);

            Assert.True(Engine.RunUntil(() => canvas.GetComponentsInChildren<PanelPopUpThongBaoUnLock>().Length == 1));
            Assert.Equal(message, canvas.GetComponentInChildren<PanelPopUpThongBaoUnLock>().textPopUp1.text);
            Assert.Null(Detail(live));
            Assert.True(home.PanelUnit.activeSelf);
            Assert.False(live.gameObject.activeSelf);
            Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
        }

        [Fact]
        public void JoinNowPopup_ShowsOnHomeWhileTheFirstClassIsLive_JoinOpensItsDetail_AndItDoesNotComeBack()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            GameObject popup = home.popupJoinLiveClassNow;
            // The join-now popup appears on Home without any tap while the sample's first class is
            // live.
            Assert.True(Engine.RunUntil(() => popup.activeSelf));

            Tap(popup.transform.Find("BtnJoinNow").gameObject);
            LiveClassController live = Controller();
            Assert.True(Engine.RunUntil(() => Detail(live) != null));
            Assert.Equal("Animals", Detail(live).Title.GetComponent<Text>().text);
            Assert.True(Detail(live).BtnThamGiaLiveClass.activeSelf);
            // Unity's overloaded == reports a destroyed object as null, so this shows the popup
            // was destroyed rather than hidden.
            Assert.True(popup == null);

            // Once a button was pressed, the reloaded Home no longer shows it.
            Tap(live.transform.Find("BtnBack").gameObject);
            // The list's back button reloads Home, so the test waits for a new HomeManager with
            // its lessons before checking that the popup stays hidden.
            Assert.True(Engine.RunUntil(() => HomeManager.instance != home && HomeManager.instance.listLesson.Count > 0));
            Engine.Run(1f);
            Assert.False(HomeManager.instance.popupJoinLiveClassNow.activeSelf);
        }

        [Fact]
        public void VipPopupUnlock_ThenBackFromTheAccount_BringsBackTheLiveClassButton()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            Tap(Rows(live)[3].gameObject);

            // BtnUnlock opens the account panel. Its back button then leaves the list inactive and
            // shows the units with the live-class button again.
            Tap(live.GetComponentInChildren<PopupLiveClassUnlockVIP>().transform.Find("BtnUnlock").gameObject);
            Assert.True(home.PanelInfoParent.activeSelf);
            Tap(home.PanelInfoParent.transform.Find("BtnBack").gameObject);

            Assert.False(live.gameObject.activeSelf);
            Assert.True(home.PanelUnit.activeSelf);
            Assert.True(home.BtnLiveClass.activeSelf);
        }

        [Fact]
        public void MidAutumnTheme_SwapsTheListAndDetailBackgrounds()
        {
            using var world = new World();
            // A THEME_EVENT config of mid_autumn switches both backgrounds to their mid-autumn
            // sprites and turns the list title white. The extra frame lets the theme apply.
            world.Server.Answer("/api/config", "{\"data\":{\"configs\":[{\"key\":\"THEME_EVENT\",\"value\":\"mid_autumn\"}]}}");
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            Engine.Frame();

            Assert.Same(live.mMidAutumBg, live.mBgImage.sprite);
            Assert.Equal(Color.white, live.mTitleTxt.color);
            Tap(Rows(live)[0].gameObject);
            Assert.Same(Detail(live).mMidAutumnBg, Detail(live).mBg.sprite);
        }

        [Fact]
        public void BackAndResume_ReloadHome_AndClearTheCountdown()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            // Opening the list sets the static countdown above 0, and the back button resets it to
            // 0.
            Assert.True(LiveClassController.secondsCountDownLiveClass > 0);

            Tap(live.transform.Find("BtnBack").gameObject);
            Assert.Equal(0, LiveClassController.secondsCountDownLiveClass);
            Assert.True(Engine.RunUntil(() => HomeManager.instance != home && HomeManager.instance.listLesson.Count > 0));
            home = HomeManager.instance;
            Assert.False(Controller().gameObject.activeSelf);

            live = OpenList(home, 4);
            // Pausing alone keeps Home. Resuming with only the list open reloads it, unlike
            // resuming during a class in the joining test.
            Engine.SendApplicationPause(true);
            Engine.Frame();
            Assert.Same(home, HomeManager.instance);
            Engine.SendApplicationPause(false);
            Assert.True(Engine.RunUntil(() => HomeManager.instance != home));
        }

        [Fact]
        public void AfterAClass_AVipUserGetsAFreshList()
        {
            using var world = new World();
            world.Server.Answer("/api/user/info", Vip);
            HomeManager home = world.StartHome();
            LiveClassController live = OpenList(home, 4);
            // Home's panel is hidden first to show it is brought back. Setting
            // _IsShowBannerUpgradeVIPUser for a VIP user shows Home, spawns no VIP popup and asks
            // for the list exactly once more.
            home.PanelHome.SetActive(false);
            int lists = world.Server.Requests.Count(r => r.Path == "/api/liveclass/list");

            live._IsShowBannerUpgradeVIPUser = true;
            Engine.Frame();

            Assert.True(home.PanelHome.activeSelf);
            Assert.Null(live.GetComponentInChildren<PopupLiveClassUnlockVIP>());
            Assert.True(Engine.RunUntil(() => world.Server.Requests.Count(r => r.Path == "/api/liveclass/list") == lists + 1, 5));
        }
    }
}
