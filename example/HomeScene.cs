using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Home scene (managers, canvas, roadmap, part list, popups) as Unity would load it.
/// Canvas: PanelHome (Levels, BtnLevelDetail, PanelUnit/Roadmap with the unit cards, BtnLiveClass,
/// PanelIntro, PanelLevelDetail, PanelPart), the plain account panels, PanelSticker, PopupRoot
/// (tagged), Loadding1, the HomeManager object (lesson popups go under it) and canvas2 (popups).
/// Also the ShowLoadingMain scene and the VideoCall scene a video-call lesson goes to.
/// </summary>
public static class HomeScene
{
    /// <summary>Said when the weekly study limit holds a lesson back (HomeManager.textUnLockUnitHocTrongTuan).</summary>
    public const string WeeklyLimitText = "Con đã học rất chăm chỉ tuần này! Hãy nghỉ ngơi và quay lại học tiếp sau nhé.";

    /// <summary>Every sound the Home scene and the parts play by name.</summary>
    private static readonly string[] SoundNames =
    {
        "roadmap_onclick", "zoom_in_sfx", "open_gift", "bm_mo_khoa_bai_hoc", "hoc_nhanh_qua", "khoa_bai_hoc",
        "bm_cai_dat_quyen", "mo_sticker"
    };

    /// <summary>Prefabs the app loads by name (Resources) for this scene: none; this registers the scenes a video-call lesson goes through.</summary>
    public static void Register()
    {
        Engine.RegisterScene("ShowLoadingMain", BuildShowLoading);
        Engine.RegisterScene("VideoCall", BuildVideoCall);
    }

    public static void Build()
    {
        Managers();

        var canvas = Ui.Add<Canvas>("Canvas", null).transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        var panelHome = Ui.Node("PanelHome", canvas);
        var levels = Ui.Node("Levels", panelHome.transform);
        var levelDetail = Ui.Node("PanelLevelDetail", panelHome.transform, false);
        Ui.Button("BtnLevelDetail", panelHome.transform, levelDetail, "SetActive", true);
        var panelUnit = Ui.Node("PanelUnit", panelHome.transform);
        var roadmap = Ui.Node("Roadmap", panelUnit.transform);
        var btnLiveClass = Ui.Button("BtnLiveClass", panelHome.transform).gameObject;
        var itemLevels = Ui.Node("ItemLevels", levelDetail.transform);
        Ui.Button("BtnClose", levelDetail.transform, levelDetail, "SetActive", false);
        var panelPart = Ui.Node("PanelPart", panelHome.transform, false);
        var parts = Ui.Node("Parts", panelPart.transform);
        Ui.Button("BtnBack", panelPart.transform, panelPart, "SetActive", false);

        var home = Ui.Add<HomeManager>("HomeManager", canvas);
        home.PanelHome = panelHome;
        home.PanelUnit = panelUnit;
        home.PanelPart = panelPart;
        home.PanelLevelDetail = levelDetail;
        home.BtnLiveClass = btnLiveClass;
        home.levelParent = levels.transform;
        home.itemLevelParent = itemLevels.transform;
        home.unitParent = roadmap.transform;
        home.partParent = parts.transform;
        home.textUnLockUnitHocTrongTuan = WeeklyLimitText;
        Intro(panelHome.transform);

        home.PanelSticker = Ui.Node("PanelSticker", canvas, false);
        home.PanelLearningOutcome = Plain("PanelLearningOutcome", canvas);
        home.PanelKetNoiGiaoVien = Plain("PanelKetNoiGiaoVien", canvas);
        home.PanelCauHoiThuongGap = Plain("PanelCauHoiThuongGap", canvas);
        var popupRoot = Ui.Node("PopupRoot", canvas);
        popupRoot.tag = "PopupRoot";
        home.Loadding1 = Ui.Image("Loadding1", canvas, false).gameObject;
        Ui.Text("Text", home.Loadding1.transform, "Đang tải...");
        home.canvas2 = Ui.Node("canvas2", canvas);

        home.PanelPopUpPanelThongBao = Notice("PanelPopUpThongBaoUnLock", null);
        home.PanelPopUpUserFree = UserFree("PanelPopUpUserFree", "Hôm nay con đã học hết phần miễn phí. Mở khóa VIP để học tiếp nhé!");
        home.PanelPopUpUserFreeThai = UserFree("PanelPopUpUserFreeThai", "วันนี้เรียนครบส่วนฟรีแล้ว ปลดล็อก VIP เพื่อเรียนต่อนะ!");
        home.popupQuyenTruyCapMicro = MicrophonePopup();
        home.PanelAddSticker = GiftPrefab();
        home.levelPrefab = LevelPrefab();
        home.itemLevelPrefab = ItemLevelPrefab();
        home.unitPrefab = UnitPrefab();
        home.lessonSlotPrefab = SlotPrefab();
        home.lessonPrefab = LessonPrefab(home.PanelPopUpPanelThongBao);
        home.partPrefab = PartPrefab(Notice("PanelPopUpPartLocked", "Con hãy học xong phần trước nhé!"));

        StickerScreens.Build(home);
        AccountScreens.Build(home, canvas);
        LiveClassScreens.Build(home, canvas);
        GamePanelScreens.Build(home);
    }

    /// <summary>The scene's manager objects; APIRequest and the Firebase objects are roots of their own (kept across loads).</summary>
    private static void Managers()
    {
        new GameObject("APIRequest").AddComponent<APIRequest>();
        new GameObject("UsingFirebaseAuth").AddComponent<UsingFirebaseAuth>();
        new GameObject("UsingFirebaseAnalytic").AddComponent<UsingFirebaseAnalytic>();
        new GameObject("DemoSendNotify").AddComponent<DemoSendNotify>();

        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.fxSource = new GameObject("Fx").AddComponent<AudioSource>();
        sound.fxSource.transform.SetParent(sound.transform);
        sound.musicSource = new GameObject("Music").AddComponent<AudioSource>();
        sound.musicSource.transform.SetParent(sound.transform);
        sound.musicSource.clip = Ui.Clip("music_home", 30f);
        foreach (var name in SoundNames)
        {
            sound.fxClips.Add(Ui.Clip(name));
        }

        var popups = Ui.Add<PopupManager>("PopupManager", null);
        popups.dialogPrefab = DialogPrefab();
        var waiting = Ui.Add<WaitingCycle>("WaitingCycle", null);
        waiting.spinner = Ui.Image("Spinner", waiting.transform).gameObject;
    }

    /// <summary>The two-step intro over the roadmap: step 1 leads to step 2, step 2 opens the first lesson and closes the intro.</summary>
    private static void Intro(Transform panelHome)
    {
        var intro = Ui.Add<PanelIntro>("PanelIntro", panelHome);
        intro.step1_Sprite_EN = Ui.Blank("intro_step1_en");
        intro.step2_Sprite_EN = Ui.Blank("intro_step2_en");
        intro.step1_Sprite_TH = Ui.Blank("intro_step1_th");
        intro.step2_Sprite_TH = Ui.Blank("intro_step2_th");
        intro.step1 = Ui.Button("step1", intro.transform, intro, "OnclickStep1").gameObject;
        Ui.Text("Text", intro.step1.transform, "Chào con! Cùng khám phá bản đồ học tập nhé.");
        var step2 = Ui.Button("step2", intro.transform, intro, "OnClickStep2");
        Ui.Wire(step2, intro.gameObject, "SetActive", false);
        Ui.Text("Text", step2.transform, "Chạm để bắt đầu bài học đầu tiên!");
        intro.step2 = step2.gameObject;
        intro.step2.SetActive(false);
        Ui.Button("BtnSkip", intro.transform, intro.gameObject, "SetActive", false);
    }

    /// <summary>A panel that is only shown, with its close button.</summary>
    private static GameObject Plain(string name, Transform canvas)
    {
        var panel = Ui.Image(name, canvas, false).gameObject;
        Ui.Button("BtnClose", panel.transform, panel, "SetActive", false);
        return panel;
    }

    /// <summary>
    /// The notice popup: popUp1 (a message in textPopUp1, OK and close) and popUp2 (the unlock offer),
    /// both hidden until the caller shows one; with a text, popUp1 shows it from the start.
    /// </summary>
    private static GameObject Notice(string name, string text)
    {
        var root = Ui.Prefab(name);
        root.AddComponent<Image>().sprite = Ui.Blank(name);
        var notice = root.AddComponent<PanelPopUpThongBaoUnLock>();
        notice.popUp1 = Ui.Image("popUp1", root.transform, text != null).gameObject;
        notice.textPopUp1 = Ui.Text("textPopUp1", notice.popUp1.transform, text ?? "");
        Ui.Button("BtnOk", notice.popUp1.transform, notice, "OnClickClose");
        Ui.Button("BtnClose", notice.popUp1.transform, notice, "OnClickClose");
        notice.popUp2 = Ui.Image("popUp2", root.transform, false).gameObject;
        Ui.Text("Text", notice.popUp2.transform, "Mở khóa để học tiếp tất cả các bài học nhé!");
        Ui.Button("BtnUnlock", notice.popUp2.transform, notice, "OnClickUnlock");
        Ui.Button("BtnClose", notice.popUp2.transform, notice, "OnClickClose");
        return root;
    }

    /// <summary>The free user's upgrade popup: a message, the unlock offer and close.</summary>
    private static GameObject UserFree(string name, string text)
    {
        var root = Ui.Prefab(name);
        root.AddComponent<Image>().sprite = Ui.Blank(name);
        var popup = root.AddComponent<PanelPopUpThongBaoUnLock>();
        Ui.Text("Text", root.transform, text);
        Ui.Button("BtnUnlock", root.transform, popup, "OnClickUnlock");
        Ui.Button("BtnClose", root.transform, popup, "OnClickClose");
        return root;
    }

    /// <summary>The microphone permission popup: child 0 holds the title, the message, the settings button (2) and the close button (3).</summary>
    private static GameObject MicrophonePopup()
    {
        var root = Ui.Prefab("popupQuyenTruyCapMicro");
        var box = Ui.Image("Popup", root.transform);
        Ui.Text("Title", box.transform, "Quyền truy cập micro");
        Ui.Text("Message", box.transform, "Hãy cho phép ứng dụng dùng micro để con luyện nói nhé!");
        Ui.Button("BtnSettings", box.transform);
        Ui.Button("BtnClose", box.transform);
        return root;
    }

    /// <summary>PopupManager's dialog: Title, Message and the four buttons, each with its label.</summary>
    private static GameObject DialogPrefab()
    {
        var root = Ui.Prefab("Dialog");
        root.AddComponent<Image>().sprite = Ui.Blank("Dialog");
        Ui.Text("Title", root.transform);
        Ui.Text("Message", root.transform);
        foreach (var name in new[] { "BtnOk", "BtnNo", "BtnYes", "BtnClose" })
        {
            Ui.Text("Label", Ui.Button(name, root.transform).transform);
        }
        return root;
    }

    /// <summary>The lesson reward: the gift box (HopQua with its lid Nap) opens and the sticker (StickerScreens gives its prefab) flies to btnSticker.</summary>
    private static GameObject GiftPrefab()
    {
        var root = Ui.Prefab("PanelAddSticker");
        var gift = root.AddComponent<PanelAddSticker>();
        root.AddComponent<AudioSource>();
        gift.mBg = root.AddComponent<Image>();
        gift.mBg.sprite = Ui.Blank("PanelAddSticker");
        gift.mMidAutumBg = Ui.Blank("PanelAddSticker_mid_autumn");
        gift.mDefaultBgColor = Color.white;
        gift.HopParrent = Ui.Node("HopParrent", root.transform);
        gift.HopQua = Ui.Image("HopQua", gift.HopParrent.transform, false).gameObject;
        gift.HopQua.transform.localScale = Vector3.zero;
        gift.Nap = Ui.Image("Nap", gift.HopQua.transform).gameObject;
        gift.btnSticker = Ui.Image("btnSticker", root.transform, false).gameObject;
        return root;
    }

    /// <summary>A level of the level list: its name and word counts; a tap chooses it.</summary>
    private static GameObject LevelPrefab()
    {
        var root = Ui.Prefab("Level");
        root.AddComponent<Image>().sprite = Ui.Blank("Level");
        var level = root.AddComponent<Home_Level>();
        Ui.Wire(root.AddComponent<Button>(), level, "OnClickButtonLevel");
        level.txtNameLevel = Ui.Text("Name", root.transform);
        level.numberVoca = Tmp("Vocabulary", root.transform);
        level.numberSten = Tmp("Sentences", root.transform);
        var detail = Ui.Node("Detail", root.transform);
        level.numberVocaInDetail = Tmp("Vocabulary", detail.transform);
        level.numberStenInDetail = Tmp("Sentences", detail.transform);
        return root;
    }

    /// <summary>A lesson of the level detail; a tap opens that lesson.</summary>
    private static GameObject ItemLevelPrefab()
    {
        var root = Ui.Prefab("ItemLevel");
        root.AddComponent<Image>().sprite = Ui.Blank("ItemLevel");
        var item = root.AddComponent<ItemLevel>();
        Ui.Wire(root.AddComponent<Button>(), item, "OnClickItemLevel");
        item.textTitle = Tmp("Title", root.transform);
        item.textContent = Tmp("Content", root.transform);
        return root;
    }

    /// <summary>A unit card: name, description, its car (the seasonal art swaps it) and "Lessons" holding the slots.</summary>
    private static GameObject UnitPrefab()
    {
        var root = Ui.Prefab("UnitCard");
        root.AddComponent<Image>().sprite = Ui.Blank("UnitCard");
        var unit = root.AddComponent<Home_Unit>();
        unit.Name = Ui.Text("Name", root.transform);
        unit.Des = Ui.Text("Des", root.transform);
        unit.mCarImage = Ui.Image("Car", root.transform);
        unit.Car = new[] { unit.mCarImage };
        unit.mMidAutumnCar = Ui.Blank("car_mid_autumn");
        Ui.Node("Lessons", root.transform);
        return root;
    }

    /// <summary>A lesson's place on the roadmap; child 0 is the line to the next one.</summary>
    private static GameObject SlotPrefab()
    {
        var root = Ui.Prefab("Slot");
        Ui.Image("Line", root.transform);
        return root;
    }

    /// <summary>
    /// A lesson button: picture, name, description and LockAndStar (hidden until scored) with the
    /// star group (StarEnable, three stars) as child 0 and the lock as child 1.
    /// </summary>
    private static GameObject LessonPrefab(GameObject notice)
    {
        var root = Ui.Prefab("LessonButton");
        root.AddComponent<Image>().sprite = Ui.Blank("LessonButton");
        var lesson = root.AddComponent<Home_Lesson>();
        Ui.Wire(root.AddComponent<Button>(), lesson, "OnClickLesson");
        lesson.PanelPopUpPanelThongBao = notice;
        lesson.imgLesson = Ui.Image("ImgLesson", root.transform);
        lesson.nameLesson = Ui.Text("Name", root.transform);
        lesson.DesLesson = Ui.Text("Des", root.transform);
        lesson.LockAndStar = Ui.Node("LockAndStar", root.transform, false);
        lesson.StarEnable = Ui.Node("Stars", lesson.LockAndStar.transform, false);
        for (int i = 1; i <= 3; i++)
        {
            Ui.Image("Star" + i, lesson.StarEnable.transform, false);
        }
        Ui.Image("Lock", lesson.LockAndStar.transform, false);
        return root;
    }

    /// <summary>
    /// A part button: child 2 is the button that opens the part (with name and number), Star's
    /// child 1 holds the three stars, ImgComplete marks a scored part and PartVisible is the lock
    /// overlay whose tap tells the part is locked.
    /// </summary>
    private static GameObject PartPrefab(GameObject notice)
    {
        var root = Ui.Prefab("PartButton");
        var part = root.AddComponent<Home_Part>();
        part.PanelPopUpPanelThongBao = notice;
        part.BgPart = Ui.Image("BgPart", root.transform);
        part.imgPart = Ui.Image("ImgPart", root.transform);
        part.btnPart = Ui.Button("BtnPart", root.transform, part, "OnclickPart");
        part.Name = Ui.Text("Name", part.btnPart.transform);
        part.textNumber = Ui.Text("Number", part.btnPart.transform);
        part.imgLevel = Ui.Image("ImgLevel", part.btnPart.transform);
        part.Star = Ui.Node("Star", root.transform);
        part.BgStar = Ui.Image("BgStar", part.Star.transform).gameObject;
        var stars = Ui.Node("Stars", part.Star.transform, false);
        for (int i = 1; i <= 3; i++)
        {
            Ui.Image("Star" + i, stars.transform, false);
        }
        part.ImgComplete = Ui.Image("ImgComplete", root.transform, false).gameObject;
        part.GachNgang = Ui.Image("GachNgang", root.transform).gameObject;
        part.MuiTen = Ui.Image("MuiTen", root.transform).gameObject;
        part.PartVisible = Ui.Button("PartVisible", root.transform, part, "OnClickBtnPartVisible").gameObject;
        return root;
    }

    private static TMP_Text Tmp(string name, Transform parent)
    {
        return Ui.Add<TextMeshProUGUI>(name, parent);
    }

    /// <summary>The loading screen between Home and a video call.</summary>
    private static void BuildShowLoading()
    {
        var root = Ui.Add<Canvas>("ShowLoadingMain", null).transform;
        Ui.Image("Loading", root);
        root.gameObject.AddComponent<ShowLoadingController>();
    }

    /// <summary>The video call: the learner's camera view and the end-call button back to Home.</summary>
    private static void BuildVideoCall()
    {
        var root = Ui.Add<Canvas>("VideoCall", null).transform;
        var call = root.gameObject.AddComponent<VideoLorrorixCall>();
        call.cameraView = Ui.Image("CameraView", root, false).gameObject;
        Ui.Button("BtnEndCall", root, call, "OnClickEndCall");
    }
}
