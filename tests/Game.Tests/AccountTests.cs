/*
 * Plays the account screen of the Home scene as a user would. Each test makes a World, sets the
 * LeanLocalization language and lets world.Server answer chosen API paths with canned JSON. It
 * then taps buttons by their hierarchy path and advances Engine frames until a condition holds.
 * OpenAccount and OpenOffer reach a panel, Tap clicks and runs one frame, Dialog and Message read
 * PopupManager's newest dialog, and Requests counts what the server recorded. Checks cover shown
 * texts and sprites, which objects are active, the parameters of recorded requests and the
 * analytics events logged.
 */
using System.Linq;
using Lean.Localization;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The parent's account panel, deleting a device, the register offer and its
    /// cash-on-delivery form, built by the example's Home scene and tapped as a user taps them.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Canned server bodies: resultCode 1 leads to the success path, and resultCode 0 leads to
        /// a dialog showing the body's message (the device test expects FAIL there).
        /// </summary>
        private const string Accepted = "{\"resultCode\":1,\"message\":\"OK\"}";
        private const string Refused = "{\"resultCode\":0,\"message\":\"FAIL\"}";

        /// <summary>
        /// isReview is set before any tap, so every panel opened afterwards sees review mode. The
        /// account panel is then looked up under PanelInfoParent, which the BtnInfoParent tap must
        /// have shown.
        /// </summary>
        private static PanelAccountDetail OpenAccount(World world, bool review = false)
        {
            HomeManager home = world.StartHome();
            home.isReview = review;
            Tap(home.PanelHome.transform, "BtnInfoParent");
            return home.PanelInfoParent.GetComponentInChildren<PanelAccountDetail>();
        }

        /// <summary>Opens the account, then its register offer (Vietnamese: the 890 register panel).</summary>
        private static RegisterPanelCtrl OpenOffer(World world)
        {
            // Asserts that the register panel exists, so callers must pick a setting that shows
            // the register offer; the offer test shows this is Vietnamese outside review mode.
            PanelAccountDetail account = OpenAccount(world);
            Tap(account.transform, "ButtonDangKyMua");
            RegisterPanelCtrl panel = account.GetComponentInChildren<RegisterPanelCtrl>();
            Assert.NotNull(panel);
            return panel;
        }

        /// <summary>
        /// Transform.Find takes a slash-separated path below parent. The button must be active in
        /// the hierarchy, not just active itself. onClick is invoked directly, and one frame is
        /// then run so the test sees what the click starts.
        /// </summary>
        private static void Tap(Transform parent, string path)
        {
            Transform found = parent.Find(path);
            Assert.True(found != null && found.gameObject.activeInHierarchy, path + " is not shown");
            found.GetComponent<Button>().onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>The dialog PopupManager shows, or null.</summary>
        private static Transform Dialog()
        {
            // Iterates PopupManager's children and keeps the last active one that has a Message
            // child, so the newest dialog wins and non-dialog children are skipped.
            return PopupManager.instance.transform.Cast<Transform>().LastOrDefault(d => d.gameObject.activeSelf && d.Find("Message") != null);
        }

        private static string Message(Transform dialog)
        {
            return dialog.Find("Message").GetComponent<Text>().text;
        }

        private static bool Playing(RegisterPanelCtrl panel)
        {
            // Needs both the VideoPlayer's isPlaying and an inactive first child of the video
            // object; either one alone does not count as playing.
            return panel.mVideoPlayer.GetComponent<VideoPlayer>().isPlaying && !panel.mVideoPlayer.transform.GetChild(0).gameObject.activeSelf;
        }

        private static int Requests(World world, string path)
        {
            // Counts every request with this path since the world started, so counts add up over
            // the whole test.
            return world.Server.Requests.Count(r => r.Path == path);
        }

        /// <summary>
        /// Each row gives the user info to serve, followed by the expected name, VIP days text and
        /// button visibility. An empty full_name shows the language's placeholder instead. The
        /// notify and active-code buttons show only in the Vietnamese and Thai rows outside review
        /// mode.
        /// </summary>
        [Theory]
        [InlineData("Vietnamese", false, "Trần Thị Mai", 0, 2, "Trần Thị Mai", "0 ngày VIP", true)]
        [InlineData("Thai", false, "", 30, 0, "ชื่อผู้ปกครอง", "30 วัน VIP", true)]
        [InlineData("English", false, "", 30, 0, "Parent's name", "30 VIP days", false)]
        [InlineData("Vietnamese", true, "Mai", 5, 0, "Mai", "5 ngày VIP", false)]
        public void AccountPanel_ShowsTheUser_ItsIcons_AndTheButtonsOfItsLanguage(string language, bool review, string name, int daysVip, int unread,
            string shownName, string shownDays, bool buttons)
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = language;
            // The info id 7 must come back as the id text "7", days_vip drives the VIP icon, and
            // notifyCounter drives the new-notification icon.
            world.Server.Answer("/api/user/info", "{\"info\":{\"id\":7,\"full_name\":\"" + name + "\",\"phone\":\"0900000000\",\"days_vip\":" + daysVip
                + "},\"users\":[{\"id\":11,\"name\":\"Bi\"}],\"notifyCounter\":" + unread + "}");

            PanelAccountDetail account = OpenAccount(world, review);

            Assert.True(HomeManager.instance.PanelInfoParent.activeInHierarchy);
            Assert.Equal(shownName, account.nameText.text);
            Assert.Equal("7", account.idText.text);
            Assert.Equal(shownDays, account.daysVipText.text);
            // The icons are found through GetComponentInParent, so they sit above the account
            // panel rather than inside it.
            PanelUnitIconsController icons = account.GetComponentInParent<PanelUnitIconsController>();
            // For example, the first row has 0 VIP days and 2 unread, so the VIP icon is hidden
            // and the notify icon is shown.
            Assert.Equal(daysVip > 0, icons.iconVip.activeSelf);
            Assert.Equal(unread > 0, icons.iconNewNotify.activeSelf);
            Assert.Equal(buttons, account.BtnNotify.activeSelf);
            Assert.Equal(buttons, account.btnActiveCode.activeSelf);
            // No exception may have been reported during any frame the test ran.
            Assert.Null(Engine.LastException);
        }

        [Theory]
        [InlineData("English", false, "review")]
        [InlineData("Portuguese", false, "review")]
        [InlineData("Thai", false, "unavailable")]
        [InlineData("Vietnamese", false, "register")]
        [InlineData("Vietnamese", true, "review")]
        public void RegisterOffer_FollowsTheLanguage_AndReviewMode(string language, bool review, string offer)
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = language;
            PanelAccountDetail account = OpenAccount(world, review);

            Tap(account.transform, "ButtonDangKyMua");

            RegisterPanelCtrl panel = account.GetComponentInChildren<RegisterPanelCtrl>();
            // Exactly one outcome per row: review mode and the English and Portuguese rows build a
            // GoiCuoc, Vietnamese outside review builds the register panel, and Thai shows a
            // dialog.
            Assert.Equal(offer == "review", account.GetComponentInChildren<GoiCuoc>() != null);
            Assert.Equal(offer == "register", panel != null);
            Assert.Equal(offer == "unavailable", Dialog() != null);
            // Both panel offers add one child to the account panel, which then has 10 children.
            // The unavailable dialog lives under PopupManager instead, so the account panel stays
            // at 9.
            Assert.Equal(offer == "unavailable" ? 9 : 10, account.transform.childCount);
            if (offer == "unavailable")
            {
                Assert.Equal("ฟีเจอร์นี้ยังไม่เปิดให้บริการในพื้นที่ของคุณ", Message(Dialog()));
            }
            if (panel != null)
            {
                // The register panel shows the 890 price sprites at its first and sixth positions
                // and in its popups.
                Assert.Equal("Pos1_Price_890", panel.mPos1Obj.GetComponent<Image>().sprite.name);
                Assert.Equal("Popup_Price_890", panel.mPos6Obj.GetComponent<Image>().sprite.name);
                Assert.Equal("Popup_Price_890", panel.mPopupImageObj.GetComponent<Image>().sprite.name);
                Assert.Equal("KeepUser_890", panel.mKeepUsetImageObj.GetComponent<Image>().sprite.name);
                // The register, detail and keep-user popups all start hidden; only the video
                // starts by itself.
                Assert.False(panel.mRegisterPopup.activeSelf || panel.mDetailPopup.activeSelf || panel.mKeepUserPopup.activeSelf);
                Assert.True(Engine.RunUntil(() => Playing(panel), 5));
            }
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void DeletingADevice_AsksFirst_AndRemovesTheRowOnceTheServerAccepts()
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            // The device row under the account panel; it is later compared with null, which
            // UnityEngine.Object equality makes true once the object is destroyed.
            Device device = OpenAccount(world).GetComponentInChildren<Device>();

            Tap(device.transform, "BtnDelete");
            Assert.Equal("Bạn có chắc chắn muốn xoá thiết bị này khỏi tài khoản?", Message(Dialog()));
            // Refusing must close the dialog without sending a delete request and without removing
            // the row.
            Tap(Dialog(), "BtnNo");
            Engine.Run(1);
            Assert.Null(Dialog());
            Assert.Equal(0, Requests(world, "/api/device/delete"));
            Assert.True(device != null);

            world.Server.Answer("/api/device/delete", Refused);
            Tap(device.transform, "BtnDelete");
            // The spinner shows as soon as the user says yes, before any frame runs.
            Dialog().Find("BtnYes").GetComponent<Button>().onClick.Invoke();
            Assert.True(WaitingCycle.instance.spinner.activeSelf);
            // Waits until the server has the request, then runs one more step so the refusal can
            // come back and be shown.
            Assert.True(Engine.RunUntil(() => Requests(world, "/api/device/delete") == 1));
            Engine.Run(1);
            Assert.True(device != null);
            Assert.False(WaitingCycle.instance.spinner.activeSelf);
            // A refusal keeps the row, hides the spinner and shows the server's own message.
            Assert.Equal("FAIL", Message(Dialog()));
            Tap(Dialog(), "BtnOk");

            world.Server.Answer("/api/device/delete", Accepted);
            Tap(device.transform, "BtnDelete");
            Tap(Dialog(), "BtnYes");
            Assert.True(Engine.RunUntil(() => device == null));
            Assert.False(WaitingCycle.instance.spinner.activeSelf);
            var sent = world.Server.Requests.Last(r => r.Path == "/api/device/delete");
            // The delete request carries this device's identifier and userId 1; no /api/user/info
            // answer is set in this test.
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, sent.Params["deviceId"]);
            Assert.Equal("1", sent.Params["userId"]);
            Assert.Null(Engine.LastException);
        }

        [Theory]
        [InlineData("name", "NameWarning")]
        [InlineData("phone", "PhoneWarning")]
        [InlineData("address", "AddressWarning")]
        public void RegisterForm_WithAnEmptyField_ShowsOnlyItsWarning_AndSendsNothing(string empty, string warning)
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            RegisterPanelCtrl panel = OpenOffer(world);
            // Pos1 opens the register popup, which pauses the video and prefills the phone.
            Tap(panel.transform, "Scroll/Content/Pos1");
            RegisterPopupCtrl form = panel.mRegisterPopup.GetComponent<RegisterPopupCtrl>();
            Assert.True(form.gameObject.activeSelf);
            Assert.False(Playing(panel));
            Assert.Equal("0912345678", form.mInputPhone.text);
            // The countdown is shown as 00 followed by hours, minutes and seconds.
            Assert.Matches(@"^00:\d\d:\d\d:\d\d$", form.mCountDownTxt.GetComponent<TMPro.TMP_Text>().text);
            // The countdown is the time left until midnight.
            System.TimeSpan left = System.DateTime.Today.AddDays(1) - System.DateTime.Now;
            // Substring(3) drops the leading "00:" so that TimeSpan.Parse reads hh:mm:ss. For
            // example, at 23:00:00 there are 3600 seconds left, and a shown 00:01:00:00 falls
            // within the allowed 3597 to 3601.
            Assert.InRange(System.TimeSpan.Parse(form.mCountDownTxt.GetComponent<TMPro.TMP_Text>().text.Substring(3)).TotalSeconds, left.TotalSeconds - 3, left.TotalSeconds + 1);

            form.mInputName.text = empty == "name" ? "" : "Trần Thị Mai";
            form.mInputPhone.text = empty == "phone" ? "" : "0987654321";
            form.mInputAddress.text = empty == "address" ? "" : "12 Lê Lợi, Hà Nội";
            Tap(form.transform, "Main/BtnRegister");
            Engine.Run(1);

            // Exactly one warning under mErrorText may be active, and it must be the one for the
            // emptied field.
            Assert.Equal(new[] { warning }, form.mErrorText.transform.Cast<Transform>().Where(w => w.gameObject.activeSelf).Select(w => w.name));
            Assert.Equal(0, Requests(world, "/api/package/buy"));
            Assert.True(form.gameObject.activeSelf);
            Assert.Null(Engine.LastException);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RegisterForm_SendsTheOrder_UnpaidShowsTheError_AcceptedShowsSuccess(bool accepted)
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            // Without an answer for /api/package/buy, the server's reply leads to the generic
            // error dialog checked below.
            if (accepted)
            {
                world.Server.Answer("/api/package/buy", Accepted);
            }
            RegisterPanelCtrl panel = OpenOffer(world);
            Tap(panel.transform, "Scroll/Content/Pos1");
            RegisterPopupCtrl form = panel.mRegisterPopup.GetComponent<RegisterPopupCtrl>();
            // This first tap has an empty name and address, so it sends nothing. It still counts
            // as a try of this opening, and only the second tap may send the order.
            Tap(form.transform, "Main/BtnRegister");
            form.mInputName.text = "Trần Thị Mai";
            form.mInputAddress.text = "12 Lê Lợi, Hà Nội";

            Tap(form.transform, "Main/BtnRegister");

            // One request in total proves the first, incomplete tap sent nothing; the phone was
            // never typed, so its prefilled value is what gets sent.
            Assert.True(Engine.RunUntil(() => Requests(world, "/api/package/buy") == 1));
            var sent = world.Server.Requests.Single(r => r.Path == "/api/package/buy");
            Assert.Equal("Trần Thị Mai", sent.Params["name"]);
            Assert.Equal("0912345678", sent.Params["phone"]);
            Assert.Equal("12 Lê Lợi, Hà Nội", sent.Params["address"]);
            Assert.Equal("1", sent.Params["userId"]);
            GameObject success = panel.transform.Find("SuccessPopup").gameObject;
            if (!accepted)
            {
                Assert.True(Engine.RunUntil(() => Dialog() != null));
                Assert.Equal("Có lỗi xảy ra vui lòng thử lại sau!", Message(Dialog()));
                Assert.False(success.activeSelf);
                Assert.True(form.gameObject.activeSelf);
                return;
            }
            // Success hides the popup form; closing the success popup resumes the video.
            Assert.True(Engine.RunUntil(() => success.activeSelf));
            Assert.False(form.gameObject.activeSelf);
            Assert.Null(Dialog());
            Tap(success.transform, "BtnClose");
            Assert.True(Engine.RunUntil(() => Playing(panel), 5));
            // Opening the popup again and closing it reports that opening's tries alone.
            Tap(panel.transform, "Scroll/Content/Pos1");
            Tap(form.transform, "BtnClose");
            // The second opening had no submit tries, so its close event logs 0 as a long.
            Assert.Equal(0L, Firebase.Analytics.FirebaseAnalytics.Logged.Last(e => e.Name == "CloseRegisterPopup").Parameters["numOfTrySubmit"]);
            // Registered: quitting closes the panel without the keep-user popup.
            Tap(panel.transform, "BtnQuit");
            Assert.False(panel.mKeepUserPopup.activeSelf);
            Assert.True(panel == null);
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void Video_WithoutAutoPlay_StartsOnTheFirstTap()
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            // The prefab from Resources is changed before the offer opens; the test relies on the
            // offer panel being built from it with auto play off.
            Resources.Load<GameObject>("PanelRegister_Option_1_Resource").GetComponent<RegisterPanelCtrl>().mIsAutoPlayVideo = false;
            RegisterPanelCtrl panel = OpenOffer(world);
            Assert.False(panel.mVideoPlayer.GetComponent<VideoPlayer>().isPlaying);

            Tap(panel.transform, "Video");
            Assert.True(Engine.RunUntil(() => Playing(panel), 5));
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void QuittingTheOffer_FirstShowsTheKeepUserPopup_ThenCloses()
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            RegisterPanelCtrl panel = OpenOffer(world);
            Assert.True(Engine.RunUntil(() => Playing(panel), 5));

            // With no order sent, the first quit shows the keep-user popup and pauses the video
            // instead of closing. Staying resumes the video, and a second quit destroys the panel
            // and leaves the account panel shown.
            Tap(panel.transform, "BtnQuit");
            Assert.True(panel.mKeepUserPopup.activeSelf);
            Assert.False(Playing(panel));
            Tap(panel.mKeepUserPopup.transform, "BtnStay");
            Assert.False(panel.mKeepUserPopup.activeSelf);
            Assert.True(Engine.RunUntil(() => Playing(panel), 5));

            Tap(panel.transform, "BtnQuit");
            Assert.True(panel == null);
            Assert.True(HomeManager.instance.PanelInfoParent.activeSelf);
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void BottomForm_ScrollsIntoView_AndAnAcceptedOrderShowsSuccess()
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            world.Server.Answer("/api/package/buy", Accepted);
            RegisterPanelCtrl panel = OpenOffer(world);
            MyScrollRect scroll = panel.mScrollRect.GetComponent<MyScrollRect>();

            // Pos6 turns vertical scrolling off while the content moves to the bottom form.
            // Scrolling comes back on at the end, when the content rests at y 8615.
            Tap(panel.transform, "Scroll/Content/Pos6");
            Assert.False(scroll.vertical);
            Assert.True(Engine.RunUntil(() => scroll.vertical, 10));
            Assert.Equal(8615f, scroll.content.anchoredPosition.y);
            Assert.False(Playing(panel));

            RegisterPopupCtrl form = panel.mBottomForm;
            Assert.Equal("0912345678", form.mInputPhone.text);
            form.mInputName.text = "Trần Thị Mai";
            form.mInputAddress.text = "12 Lê Lợi, Hà Nội";
            Tap(form.transform, "Main/BtnRegister");
            GameObject success = panel.transform.Find("SuccessPopup").gameObject;
            Assert.True(Engine.RunUntil(() => success.activeSelf));
            // Unlike the popup form, the bottom form stays active after a successful order.
            Assert.True(form.gameObject.activeSelf);
            Tap(success.transform, "BtnClose");
            Tap(panel.transform, "BtnQuit");
            Assert.True(panel == null);
            Assert.Null(Engine.LastException);
        }

        [Fact]
        public void Escape_LeavesTheAccount_OnlyWhenNoSubPanelIsOpen()
        {
            using var world = new World();
            LeanLocalization.CurrentLanguage = "Vietnamese";
            PanelAccountDetail account = OpenAccount(world);
            HomeManager home = HomeManager.instance;
            // PanelHome is hidden first, so its being active at the end proves that leaving the
            // account showed it again.
            home.PanelHome.SetActive(false);
            Tap(account.transform, "Menu/BtnProfile");

            // With the profile sub-panel open, the key is pressed and a frame run for it, and
            // Escape must leave the account panel open.
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.True(home.PanelInfoParent.activeSelf);

            // Once the profile is closed, the same Escape closes the account panel and returns to
            // PanelHome.
            Tap(account.transform, "PanelProfile(Clone)/BtnClose");
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.False(home.PanelInfoParent.activeSelf);
            Assert.True(home.PanelHome.activeSelf);
            Assert.Null(Engine.LastException);
        }
    }
}
