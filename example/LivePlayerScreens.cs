using Firebase.RemoteConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds the live-class player (PanelLiveClass) inside the Game scene: LiveClassControler with
/// the video parent and its video prefab, the time, title, flower, reaction, loading and top-score
/// parts, the progress bar, the ranking and final cup prefabs and the two error popups. The class's
/// games are the children of the part player's gameRoot, where the part player loads them.
/// </summary>
public static class LivePlayerScreens
{
    /// <summary>
    /// Returns the panel (inactive) for StatusManagerWhilePlayingGame.PanelLiveClass; player.gameRoot
    /// must be set first.
    /// </summary>
    public static GameObject Build(StatusManagerWhilePlayingGame player, Transform canvas)
    {
        // Seconds a reloaded video gets to prepare, as the remote config console serves it.
        FirebaseRemoteConfig.SetHostValue("LiveClassLimitRetryTime", "10");

        var panel = Ui.Node("PanelLiveClass", canvas, false);
        var live = panel.AddComponent<LiveClassControler>();
        var t = panel.transform;
        live.listGameObject = player.gameRoot.gameObject;

        live.VideoLiveClassParent = Ui.Node("VideoParent", t);
        live.Video = VideoPrefab();
        live.mShadowBGVid = Ui.Image("ShadowBG", t).gameObject;
        live.ImgLive = Ui.Image("ImgLive", t, false).gameObject;
        Ui.Text("Text", live.ImgLive.transform, "LIVE");

        Ui.Button("BtnBack", t, live, "OnClickBackLiveClass");
        live.btnPause = Ui.Image("BtnPause", t).gameObject;
        live.TitlePause = Ui.Node("TitlePause", t, false);
        live.TextTitleLiveClass = Ui.Text("Title", live.TitlePause.transform);
        live.TextTime = Ui.Text("TextTime", t, "00:00");
        live.AvataUser = Ui.Image("AvataUser", t).gameObject;

        live.Progress = Ui.Node("Progress", t, false);
        Ui.Add<Slider>("SliderLeft", live.Progress.transform);
        Ui.Add<Slider>("SliderRight", live.Progress.transform);

        var flower = Ui.Node("Flower", t);
        Ui.Button("BtnTangHoa", flower.transform, live, "OnClickButtonTangHoa");
        live.textNumberOfFlower = Ui.Text("NumberOfFlower", flower.transform, "0");
        live.EffectHoa = Ui.Prefab("EffectHoa");
        live.EffectHoa.AddComponent<Image>().sprite = Ui.Blank("EffectHoa");
        live.ParentItemLike = Ui.Node("ListLike", t);
        live.ItemLike = ItemLikePrefab();

        live.TopScore = Ui.Node("TopScore", t, false);
        live.ListImgTopScore = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            live.ListImgTopScore[i] = Ui.Image("Avatar" + (i + 1), live.TopScore.transform);
        }

        live.mLoadingIcon = Ui.Image("LoadingIcon", t, false).gameObject;
        live.mLoadingTxt = Ui.Add<TextMeshProUGUI>("LoadingTxt", t, false).gameObject;

        live.ParentUI = Ui.Node("ParentUI", t);
        live.PanelXepHangPrefab = RankingPrefab();
        live.PanelFinalLiveClass = FinalPrefab();
        live.GoodJob = Ui.Clip("liveclass_goodjob");
        live.Perfect = Ui.Clip("liveclass_perfect");
        live.Excelient = Ui.Clip("liveclass_excellent");

        live.popupErrorInternet = Popup("PopupErrorInternet", t, "Mất kết nối mạng. Con hãy kiểm tra lại nhé!", live, 2);
        live.mPopupFakeServerError = Popup("PopupServerError", t, "Máy chủ đang bận. Con hãy quay lại sau nhé!", live, 1);
        return panel;
    }

    /// <summary>Child 0: the picture (RawImage, off until prepared) with the VideoPlayer; 1: a tap button; 2: the thumbnail.</summary>
    private static GameObject VideoPrefab()
    {
        var video = Ui.Prefab("VideoLiveClass");
        var screen = Ui.Add<RawImage>("Screen", video.transform);
        screen.enabled = false;
        screen.gameObject.AddComponent<VideoPlayer>();
        Ui.Button("BtnScreen", video.transform);
        Ui.Image("Thumbnail", video.transform);
        return video;
    }

    /// <summary>Child 0 a flower icon, child 1 the sender's name.</summary>
    private static GameObject ItemLikePrefab()
    {
        var item = Ui.Prefab("ItemLike");
        Ui.Image("Icon", item.transform);
        Ui.Text("Name", item.transform);
        return item;
    }

    /// <summary>Step 1: the praise picture and three stars, each lit by its child 0; step 2: three avatars and names and a close button.</summary>
    private static GameObject RankingPrefab()
    {
        var prefab = Ui.Prefab("PanelXepHangLiveClass");
        var panel = prefab.AddComponent<PanelXepHangLiveClass>();
        panel.ListSpriteKhen = new[] { Ui.Blank("GoodJob"), Ui.Blank("Perfect"), Ui.Blank("Excellent") };
        panel.step1 = Ui.Node("Step1", prefab.transform, false);
        panel.ImgKhen = Ui.Image("ImgKhen", panel.step1.transform);
        panel.ListSao = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            panel.ListSao[i] = Ui.Image("Star" + (i + 1), panel.step1.transform).gameObject;
            Ui.Image("On", panel.ListSao[i].transform, false);
        }

        panel.step2 = Ui.Node("Step2", prefab.transform, false);
        panel.ListImgAvata = new GameObject[3];
        panel.listTextName = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            var row = Ui.Node("Rank" + (i + 1), panel.step2.transform);
            panel.ListImgAvata[i] = Ui.Image("Avatar", row.transform).gameObject;
            panel.listTextName[i] = Ui.Text("Name", row.transform);
        }
        Ui.Button("BtnClose", panel.step2.transform, panel, "DestroyObject");
        return prefab;
    }

    /// <summary>Three cups, off until one is shown for the average score.</summary>
    private static GameObject FinalPrefab()
    {
        var prefab = Ui.Prefab("PanelFinalLiveClass");
        var panel = prefab.AddComponent<PanelFinalLiveClass>();
        Ui.Text("Title", prefab.transform, "Con đã hoàn thành lớp học!");
        panel.listCupFinal = new GameObject[3];
        string[] cups = { "CupBronze", "CupSilver", "CupGold" };
        for (int i = 0; i < 3; i++)
        {
            panel.listCupFinal[i] = Ui.Image(cups[i], prefab.transform, false).gameObject;
        }
        return prefab;
    }

    private static GameObject Popup(string name, Transform parent, string message, LiveClassControler live, int type)
    {
        var popup = Ui.Image(name, parent, false).gameObject;
        Ui.Text("Text", popup.transform, message);
        Ui.Button("BtnOk", popup.transform, live, "OnClickErrorInternetPopup", type);
        return popup;
    }
}
