/*
 * Builds the live-class UI and hands each built object or prefab to the LiveClassController that
 * drives it. The screen and the join popup go under the canvas's PopupRoot child. Row, Detail and
 * VipPopup build the row, detail and VIP prefabs, and Build stores them on the controller. Objects
 * that already exist are reused rather than rebuilt: the notice panel and BtnLiveClass from
 * HomeManager, and the CanvasScaler from the canvas. The last step wires HomeManager's existing
 * live-class button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

/// <summary>
/// Builds the live-class list, its detail panel and popups inside the Home scene: the
/// LiveClassController (inactive until opened) under the object tagged PopupRoot, its row and
/// detail prefabs, the VIP unlock popup and banner, and the join-now popup (inactive until Home shows it).
/// </summary>
public static class LiveClassScreens
{
    public static void Build(HomeManager home, Transform canvas)
    {
        // Transform.Find with a plain name looks only at the canvas's direct children, so
        // PopupRoot has to be an immediate child.
        var root = canvas.Find("PopupRoot");
        var screen = Ui.Node("LiveClass", root, false);
        var live = screen.AddComponent<LiveClassController>();
        live.mBgImage = Ui.Image("Bg", screen.transform);
        // The mid-autumn sprite is only held on the controller and not shown here.
        live.mMidAutumBg = Ui.Blank("BgMidAutumn");
        live.mTitleTxt = Ui.Text("Title", screen.transform, "Lớp học trực tiếp");
        Ui.Button("BtnBack", screen.transform, live, "OnClickBackPanelListLiveClass");
        // Rows belong under Content, which sits inside List.
        live.TopicLiveClassParent = Ui.Node("Content", Ui.Node("List", screen.transform).transform);
        // The "no classes" background starts hidden.
        live.BgNotLiveClass = Ui.Node("BgNotLiveClass", screen.transform, false);
        Ui.Text("Text", live.BgNotLiveClass.transform, "Chưa có lớp học nào");
        live.ItemListLiveClassPrefab = Row();
        live.PanelDetailTopicLiveClassPrefab = Detail();
        live.popupUnlockVIPNow = VipPopup("PopupLiveClassUnlockVIP", "Lớp học này dành cho tài khoản VIP", "BtnUnlock");
        live.bannerUpgradeVIPNow = VipPopup("BannerUpgradeVIP", "Nâng cấp VIP để xem lại mọi lớp học", "BtnUpgrade");
        // The two announcement clips are stored in order, the first before the second.
        live.anouncementVoice = new[] { Ui.Clip("liveclass_not_yet_1st"), Ui.Clip("liveclass_not_yet_2nd") };
        // The notice panel is shared with HomeManager rather than built again.
        live.PanelPopUpPanelThongBao = home.PanelPopUpPanelThongBao;
        live.canvas2 = canvas.GetComponent<CanvasScaler>();

        // The join popup is a sibling of the screen under PopupRoot, and HomeManager keeps the
        // reference.
        var join = Ui.Add<PopupJoinLiveClassNow>("PopupJoinLiveClassNow", root, false);
        Ui.Text("Text", join.transform, "Lớp học trực tiếp đang diễn ra!");
        Ui.Button("BtnJoinNow", join.transform, join, "JoinNow");
        Ui.Button("BtnClose", join.transform, join, "ClosePopup");
        home.popupJoinLiveClassNow = join.gameObject;

        // The existing BtnLiveClass button is wired to HomeManager with 0 as the extra argument.
        Ui.Wire(home.BtnLiveClass.GetComponent<Button>(), home, "OnClickListInfoLiveClass", 0);
    }

    /// <summary>One row: ItemTopicLiveClass with a Button, the children it indexes (badge text, times 2 and 3, gift text, lit stars).</summary>
    private static GameObject Row()
    {
        // The row prefab is both an image and a button, with ItemTopicLiveClass on the same
        // object.
        var row = Ui.Prefab("ItemLiveClass");
        row.AddComponent<Image>().sprite = Ui.Blank("ItemLiveClass");
        row.AddComponent<Button>();
        var item = row.AddComponent<ItemTopicLiveClass>();
        var t = row.transform;
        item.Bg = Procedural("Bg", t);
        item.ImgTitle = Procedural("ImgTitle", t);
        item.textTitle = Ui.Text("Title", t);
        item.IconLive = Ui.Image("IconLive", t, false).gameObject;
        Ui.Text("Text", item.IconLive.transform, "LIVE");
        // The order of children matters here: GroupTime holds Icon at 0, Label at 1, Time1 at 2
        // and Time2 at 3. A new child must go after these, or the indexed times shift.
        item.groupTime = Ui.Node("GroupTime", t, false);
        Ui.Image("Icon", item.groupTime.transform);
        Ui.Text("Label", item.groupTime.transform, "Giờ học");
        Ui.Text("Time1", item.groupTime.transform);
        Ui.Text("Time2", item.groupTime.transform);
        item.groupScore = Ui.Node("GroupScore", t, false);
        // GroupScore holds Gift at index 0, followed by Star1 to Star3.
        Ui.Text("Gift", item.groupScore.transform);
        item.listStar = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Star names count from 1. Each star gets a hidden On child.
            item.listStar[i] = Ui.Image("Star" + (i + 1), item.groupScore.transform).gameObject;
            Ui.Image("On", item.listStar[i].transform, false);
        }
        item.groupNotify = Ui.Node("GroupNotify", t, false);
        Ui.Text("Text", item.groupNotify.transform, "Xem lại");
        return row;
    }

    private static GameObject Procedural(string name, Transform parent)
    {
        var image = Ui.Add<ProceduralImage>(name, parent);
        // The sprite name is the node's own name.
        image.sprite = Ui.Blank(name);
        return image.gameObject;
    }

    /// <summary>The detail panel: the join (BtnThamGiaLiveClass) and replay (BtnXemLai) buttons get their listeners in its Start.</summary>
    private static GameObject Detail()
    {
        var panel = Ui.Prefab("PanelDetailLiveClass");
        var detail = panel.AddComponent<PanelDetailTopicLiveClass>();
        var t = panel.transform;
        // The background image is on the panel itself, and the mid-autumn sprite is kept aside for
        // the controller.
        detail.mBg = panel.AddComponent<Image>();
        detail.mBg.sprite = Ui.Blank("BgDetail");
        detail.mMidAutumnBg = Ui.Blank("BgDetailMidAutumn");
        detail.SpriteLive = Ui.Blank("IconLiveLine");
        detail.SpriteTime = Ui.Blank("IconTimeLine");
        Ui.Button("BtnBack", t, detail, "OnClickBack");
        detail.BgImgContent = Ui.Image("BgImgContent", t).gameObject;
        detail.ImageLive = Ui.Image("ImageLive", t, false).gameObject;
        detail.Title = Ui.Text("Title", t).gameObject;
        detail.Description = Ui.Text("Description", t).gameObject;

        // The live section starts hidden, as do its join button, timer and not-yet button.
        detail.PhatTrucTiep = Ui.Node("PhatTrucTiep", t, false);
        var p = detail.PhatTrucTiep.transform;
        detail.ImgLine1 = Ui.Image("ImgLine1", p).gameObject;
        detail.TextLine1 = Ui.Text("TextLine1", p).gameObject;
        detail.TextTimeLine1 = Ui.Text("TextTimeLine1", p).gameObject;
        detail.ImgLine2 = Ui.Image("ImgLine2", p).gameObject;
        detail.TextLine2 = Ui.Text("TextLine2", p).gameObject;
        detail.TextTimeline2 = Ui.Text("TextTimeLine2", p).gameObject;
        // The join button is created with no target here and is hidden right after.
        detail.BtnThamGiaLiveClass = Ui.Button("BtnThamGiaLiveClass", p).gameObject;
        detail.BtnThamGiaLiveClass.SetActive(false);
        Ui.Text("Text", detail.BtnThamGiaLiveClass.transform, "Tham gia");
        detail.BtnTime = Ui.Image("BtnTime", p, false).gameObject;
        // TimeLiveClass sits on the Time text inside BtnTime.
        Ui.Text("Time", detail.BtnTime.transform).gameObject.AddComponent<TimeLiveClass>();
        detail.btnChuaDenGio = Ui.Image("BtnChuaDenGio", p, false).gameObject;
        detail.btnChuaDenGio.AddComponent<AudioSource>();
        Ui.Text("Text", detail.btnChuaDenGio.transform, "Chưa đến giờ học");

        // The replay section also starts hidden. Its button is likewise built without a target.
        detail.PhatLai = Ui.Node("PhatLai", t, false);
        detail.BtnXemLai = Ui.Button("BtnXemLai", detail.PhatLai.transform).gameObject;
        Ui.Text("Text", detail.BtnXemLai.transform, "Xem lại");
        return panel;
    }

    /// <summary>The VIP unlock popup and the upgrade banner: a message, an unlock button and a close button.</summary>
    private static GameObject VipPopup(string name, string message, string unlock)
    {
        // The same builder makes both the popup and the banner; only the name, message and
        // unlock-button name differ. Both send their buttons to UnlockLiveClassNow and ClosePopup.
        var popup = Ui.Prefab(name);
        popup.AddComponent<Image>().sprite = Ui.Blank(name);
        var vip = popup.AddComponent<PopupLiveClassUnlockVIP>();
        Ui.Text("Text", popup.transform, message);
        Ui.Button(unlock, popup.transform, vip, "UnlockLiveClassNow");
        Ui.Button("BtnClose", popup.transform, vip, "ClosePopup");
        return popup;
    }
}
