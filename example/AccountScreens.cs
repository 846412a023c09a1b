/*
 * Builds the parent's account screens at run time by creating each object through the Ui helpers
 * and storing it in a field of the component that will drive it. Buttons are wired by handler name
 * to a target component, so each string must match a method on that target. Register files the
 * register-offer prefab under its name. Build needs a HomeManager whose PanelHome already exists,
 * and it stores the finished panel on home only at the end. The private builders each return the
 * object they were given or created, so they nest, as in Closable(Packages(Ui.Prefab(...))).
 */
using System;
using System.IO;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds the parent's account, devices and register screens inside the Home scene: the home
/// button that opens the account, the account panel (PanelAccountDetail under a
/// PanelUnitIconsController) with the prefabs of its sub-panels, the device rows, and the
/// Resources prefab of the register offer.
/// </summary>
public static class AccountScreens
{
    /// <summary>Prefabs the app loads by name (Resources) for these screens.</summary>
    public static void Register()
    {
        // The prefab is built once here and filed under the same string that names its root, so
        // both occurrences must stay identical.
        Engine.RegisterResource("PanelRegister_Option_1_Resource", RegisterPanel("PanelRegister_Option_1_Resource"));
    }

    public static void Build(HomeManager home, Transform canvas)
    {
        // The entry button is placed on the existing home panel and targets HomeManager rather
        // than anything built below, with 0 as the extra argument.
        Ui.Button("BtnInfoParent", home.PanelHome.transform, home, "OnClickInfoParent", 0);

        GameObject info = Ui.Node("PanelInfoParent", canvas, false);
        // The controller is given the VIP and new-notify icons, and both are created with false so
        // they start hidden.
        PanelUnitIconsController icons = info.AddComponent<PanelUnitIconsController>();
        // Back is wired to HomeManager, like the entry button, not to the panel it closes.
        Ui.Button("BtnBack", info.transform, home, "OnClickBackInfoParent");
        icons.iconVip = Ui.Image("IconVip", info.transform, false).gameObject;
        icons.iconNewNotify = Ui.Image("IconNewNotify", info.transform, false).gameObject;

        // Exactly nine children: the panel's Escape takes nine as "no sub-panel open".
        PanelAccountDetail account = Ui.Add<PanelAccountDetail>("PanelAccountDetail", info.transform);
        // The direct children of t are Avatar, Name, Id, DaysVip, BtnNotify, BtnActiveCode,
        // ButtonDangKyMua, Menu and Devices, which makes nine. Any new object created directly
        // under t changes that count.
        Transform t = account.transform;
        account.avatar = Ui.Image("Avatar", t);
        account.nameText = Tmp("Name", t);
        account.idText = Tmp("Id", t);
        account.daysVipText = Tmp("DaysVip", t);
        account.BtnNotify = Ui.Button("BtnNotify", t, account, "OnClickNotifyBtn").gameObject;
        account.btnActiveCode = Ui.Button("BtnActiveCode", t, account, "OnclikNhapMaKichHoat").gameObject;
        account.ButtonDangKyMua = Ui.Button("ButtonDangKyMua", t).gameObject;
        // The five navigation buttons sit under Menu, so together they count as a single child of
        // the account panel.
        Transform menu = Ui.Node("Menu", t).transform;
        Ui.Button("BtnProfile", menu, account, "OnClickShowProfile");
        Ui.Button("BtnUserConfig", menu, account, "OnClickUserConfig");
        Ui.Button("BtnKetQuaHocTap", menu, account, "OnClickKetQuaHocTap");
        Ui.Button("BtnGiaoVienPhuDao", menu, account, "OnClickGiaoVienPhuDao");
        Ui.Button("BtnCauHoiThuongGap", menu, account, "OnClickCauHoiThuongGap");
        // Devices groups the rows, so it also counts as one child. This machine's name becomes the
        // label and SystemInfo.deviceUniqueIdentifier becomes the row's id.
        Transform devices = Ui.Node("Devices", t).transform;
        DeviceRow(devices, Environment.MachineName, SystemInfo.deviceUniqueIdentifier);

        // This composes inside out: Ui.Prefab creates the panel, Packages adds the two package
        // rows, and Closable adds the close button. Each step returns the same object.
        account.PanelDangKyMuaPrefabIsReview = Closable(Packages(Ui.Prefab("PanelDangKyMuaReview")));
        account.NhapMaKichHoatPrefab = Closable(Ui.Prefab("PanelNhapMaKichHoat"));
        // The activation prefab gets its own controller, and its code field is a direct child
        // named InputCode, next to the close button that Closable added.
        account.NhapMaKichHoatPrefab.AddComponent<ActiveCodeController>();
        Ui.Add<InputField>("InputCode", account.NhapMaKichHoatPrefab.transform);
        account.profilePrefab = Closable(Ui.Prefab("PanelProfile"));
        account.notifyPanelPrefab = Closable(Ui.Prefab("PanelNotify"));
        // The user-config panel is not passed through Closable, because its close button targets
        // UserConfigForm.
        account.userConfigPrefab = UserConfigPanel();

        // This is assigned last, so home only ever sees a fully built panel.
        home.PanelInfoParent = info;
    }

    /// <summary>This machine as a device of the account, with its delete button.</summary>
    private static void DeviceRow(Transform devices, string name, string id)
    {
        // The Device component keeps the id and handles its own delete button. The "current" label
        // is fixed text, because the only row built is the running machine.
        Device device = Ui.Add<Device>("Device", devices);
        device.deviceID = id;
        device.nameDevice = Ui.Text("Name", device.transform, name);
        device.deviceCurrent = Ui.Text("Current", device.transform, "Thiết bị hiện tại");
        device.ButtonDelete = Ui.Button("BtnDelete", device.transform, device, "OnClickDeleteDevice").gameObject;
    }

    /// <summary>The register offer: promo video, price images, the bottom form and its popups.</summary>
    private static GameObject RegisterPanel(string name)
    {
        GameObject root = Ui.Prefab(name);
        // RegisterPanelCtrl is the target of every button on the offer except those on the popups,
        // which have controllers of their own. The three _890 fields get blank sprites named after
        // them.
        RegisterPanelCtrl panel = root.AddComponent<RegisterPanelCtrl>();
        Transform t = root.transform;
        panel.mPos1_Price_890 = Ui.Blank("Pos1_Price_890");
        panel.mPopup_Price_890 = Ui.Blank("Popup_Price_890");
        panel.mKeepUser_890 = Ui.Blank("KeepUser_890");
        panel.mIsAutoPlayVideo = true;
        panel.mLimitUpVideo = 0;
        panel.mLimitDownVideo = 1500;
        panel.mAutoScrollSpd = 2000;

        // The video's children show while it is paused.
        panel.mVideoPlayer = Ui.Button("Video", t, panel, "OnClickVideo").gameObject;
        // The video file path is built with Path.Combine, giving App.DataFolder followed by media,
        // video and promo.mp4, joined with the platform's separator.
        panel.mVideoPlayer.AddComponent<VideoPlayer>().url = Path.Combine(App.DataFolder, "media", "video", "promo.mp4");
        Ui.Image("PlayIcon", panel.mVideoPlayer.transform, false);

        // Horizontal scrolling is turned off, and Content's RectTransform becomes the scroll
        // content, so Pos1, BtnDetail, Pos6 and the bottom form scroll together.
        MyScrollRect scroll = Ui.Add<MyScrollRect>("Scroll", t);
        scroll.horizontal = false;
        Transform content = Ui.Node("Content", scroll.transform).transform;
        scroll.content = content.GetComponent<RectTransform>();
        panel.mScrollRect = scroll.gameObject;
        // Pos1 and Pos6 pass their own names as the extra argument and are kept on the panel as
        // mPos1Obj and mPos6Obj.
        panel.mPos1Obj = Ui.Button("Pos1", content, panel, "OnShowRegisterPopup", "Pos1").gameObject;
        Ui.Button("BtnDetail", content, panel, "OnShowDetailPopup");
        panel.mPos6Obj = Ui.Button("Pos6", content, panel, "OnScrollToBottom", "Pos6").gameObject;
        // The inline form is built with popup false, so it starts active and has no close button.
        // It also gets a back-reference to the panel that owns it.
        panel.mBottomForm = Form("BottomForm", content, false);
        panel.mBottomForm.mStaticRegisterPanel = panel;
        Ui.Button("BtnQuit", t, panel, "OnQuit");

        // The popup form is built with popup true, so it starts hidden and gets a close button on
        // its root.
        RegisterPopupCtrl popup = Form("RegisterPopup", t, true);
        panel.mRegisterPopup = popup.gameObject;
        // The popup image goes inside the popup's Main, so it can only be created after Form has
        // set mMainObj.
        panel.mPopupImageObj = Ui.Image("PopupImage", popup.mMainObj.transform).gameObject;

        DetailPopupCtrl detail = Ui.Add<DetailPopupCtrl>("DetailPopup", t, false);
        panel.mDetailPopup = detail.gameObject;
        Ui.Image("DetailImage", detail.transform);
        Ui.Button("BtnRegister", detail.transform, detail, "OnClickRegister");
        Ui.Button("BtnClose", detail.transform, detail, "OnClose");

        KeepUserPopupCtrl keep = Ui.Add<KeepUserPopupCtrl>("KeepUserPopup", t, false);
        panel.mKeepUserPopup = keep.gameObject;
        panel.mKeepUsetImageObj = Ui.Image("KeepUserImage", keep.transform).gameObject;
        Ui.Button("BtnStay", keep.transform, keep, "OnClickStay");
        Ui.Button("BtnLeave", keep.transform, keep, "OnClickLeave");

        // One success popup is built here and shared, because both forms point their mSucessPopup
        // at this same object.
        RegisterSuccessCtrl success = Ui.Add<RegisterSuccessCtrl>("SuccessPopup", t, false);
        success.mTextInfor = Tmp("Info", success.transform, "Đăng ký thành công! Chúng tôi sẽ sớm liên hệ với bạn.");
        Ui.Button("BtnClose", success.transform, success, "OnClose");
        popup.mSucessPopup = success.gameObject;
        panel.mBottomForm.mSucessPopup = success.gameObject;
        return root;
    }

    /// <summary>The register form; its warnings 0, 1 and 2 are those of name, phone and address.</summary>
    private static RegisterPopupCtrl Form(string name, Transform parent, bool popup)
    {
        // The active flag is !popup, so the inline form starts shown and the popup form starts
        // hidden.
        RegisterPopupCtrl form = Ui.Add<RegisterPopupCtrl>(name, parent, !popup);
        form.mIsPopup = popup;
        form.mMainObj = Ui.Node("Main", form.transform);
        Transform main = form.mMainObj.transform;
        form.mInputName = Ui.Add<InputField>("InputName", main);
        form.mInputPhone = Ui.Add<InputField>("InputPhone", main);
        form.mInputAddress = Ui.Add<InputField>("InputAddress", main);
        // The warnings are the only children of Warnings, which places NameWarning at index 0,
        // PhoneWarning at 1 and AddressWarning at 2. Inserting another child would shift those
        // indexes.
        form.mErrorText = Ui.Node("Warnings", main);
        Ui.Text("NameWarning", form.mErrorText.transform, "Vui lòng nhập họ tên");
        Ui.Text("PhoneWarning", form.mErrorText.transform, "Vui lòng nhập số điện thoại");
        Ui.Text("AddressWarning", form.mErrorText.transform, "Vui lòng nhập địa chỉ");
        // Only the countdown's GameObject is kept, not its text component.
        form.mCountDownTxt = Tmp("Countdown", main).gameObject;
        Ui.Button("BtnRegister", main, form, "OnRegister");
        // Only the popup variant gets a close button, and it goes on the form root rather than
        // inside Main.
        if (popup)
        {
            Ui.Button("BtnClose", form.transform, form, "OnClose");
        }
        return form;
    }

    /// <summary>Adds the package rows (GoiCuoc) of a subscription panel.</summary>
    private static GameObject Packages(GameObject panel)
    {
        // The two rows are created in id order. Row 1 starts with VienXanh, TietKiemNhat and
        // RadioCheck shown, while row 2 starts with them hidden, so package 1 is the initial
        // choice.
        Transform list = Ui.Node("Packages", panel.transform).transform;
        for (int id = 1; id <= 2; id++)
        {
            GoiCuoc row = Ui.Add<GoiCuoc>("GoiCuoc", list);
            Transform r = row.transform;
            row.packageId = id;
            // The row object itself is the button, so a tap anywhere on the row reaches
            // btnGoiCuoc.
            row.btnGoiCuoc = row.gameObject.AddComponent<Button>();
            row.VienXanh = Ui.Image("VienXanh", r, id == 1).gameObject;
            row.imgIcon = Ui.Image("Icon", r);
            row.Title = Tmp("Title", r);
            row.Price = Tmp("Price", r);
            row.PriceForMonth = Tmp("PriceForMonth", r);
            row.GiamGia = Tmp("GiamGia", r);
            row.TietKiemNhat = Ui.Image("TietKiemNhat", r, id == 1).gameObject;
            row.RadioButton = Ui.Node("RadioButton", r);
            row.RadioUnCheck = Ui.Image("RadioUnCheck", row.RadioButton.transform);
            row.RadioCheck = Ui.Image("RadioCheck", row.RadioButton.transform, id == 1);
            row.CheckPackage = Ui.Blank("CheckPackage");
        }
        return panel;
    }

    /// <summary>
    /// Builds the user-config prefab: MainSection starts visible, UserInfoSection starts hidden,
    /// and close goes to UserConfigForm.OnClickClose.
    /// </summary>
    private static GameObject UserConfigPanel()
    {
        GameObject root = Ui.Prefab("PanelUserConfig");
        UserConfigForm form = root.AddComponent<UserConfigForm>();
        form.mainSection = Ui.Node("MainSection", root.transform);
        form.userInfoSection = Ui.Node("UserInfoSection", root.transform, false);
        Ui.Button("BtnClose", root.transform, form, "OnClickClose");
        return root;
    }

    /// <summary>A plain panel whose close button destroys its copy.</summary>
    private static GameObject Closable(GameObject panel)
    {
        // ClosePanel is added to the panel and used as the button's target in one expression. The
        // same panel is returned so the call can wrap others.
        Ui.Button("BtnClose", panel.transform, panel.AddComponent<ClosePanel>(), "Close");
        return panel;
    }

    /// <summary>
    /// Labels built without text start empty and are filled by their owners later.
    /// </summary>
    private static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Ui.Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }
}
