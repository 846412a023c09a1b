using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;

/// <summary>
/// Builds the Game scene (the part player, its step prefabs, quit panel) as Unity would load it,
/// additively over Home: the part player with its loading panel, the game root its steps go
/// under, the pause button, the back button whose child "Next" the flash-card and presentation
/// steps show (it ends the step), the quit panel prefab, and GameType: one inactive step prefab
/// per platform number (eGamePlatform).
/// </summary>
public static class GameScene
{
    /// <summary>Prefabs the app loads by name (Resources) for this scene.</summary>
    public static void Register()
    {
        Engine.RegisterResource("GameVietChuNew_Resource", Step<NumberController>("GameVietChuNew_Resource").gameObject);
    }

    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        var canvas = Ui.Add<Canvas>("GameCanvas", null).transform;
        var canvas2 = Ui.Add<Canvas>("GameCanvas2", null).transform;

        var player = new GameObject("PartPlayer").AddComponent<StatusManagerWhilePlayingGame>();
        player.customSpeechRecognizer = player.gameObject.AddComponent<CustomSpeechRecognizer>();
        player.mDefaultCamera = camera;
        player.mDefaultCanvas = canvas.gameObject;
        player.canvas_2 = canvas2;
        player.mExtraPlaceholder = new GameObject("ExtraGames");
        player.videoTexture = new RenderTexture(1280, 720, 0);
        player.listCharacter = new List<GameObject>();

        player.gameRoot = Ui.Node("GameRoot", canvas).transform;
        player.buttonPause = Ui.Button("BtnPause", canvas).gameObject;
        player.buttonPause.tag = "BtnPause";
        player.btnBack = Ui.Node("BtnBack", canvas);
        player.btnBack.tag = "BtnBackActivity";
        Ui.Button("Next", player.btnBack.transform, player, "NextStep", 0).gameObject.SetActive(false);

        var loading = Ui.Add<LoadingPanelController>("Loading", canvas);
        loading.panelLoading = loading.gameObject;
        loading.sliderProgress = Ui.Add<Slider>("Progress", loading.transform);
        loading.textProgress = Ui.Text("Percent", loading.transform, "0%");
        player.loadingPanelController = loading;

        player.panelQuitPrefab = QuitPanel(player);
        player.GameType = GameTypes();

        player.PanelLiveClass = LivePlayerScreens.Build(player, canvas);
    }

    /// <summary>
    /// Both buttons hide the panel and resume time and sound first (as a second pause tap does);
    /// then "Continue" resumes the step and "Quit" returns home; then the copy is destroyed.
    /// </summary>
    private static GameObject QuitPanel(StatusManagerWhilePlayingGame player)
    {
        var panel = Ui.Prefab("PanelQuit");
        panel.tag = "PanelQuit";
        panel.AddComponent<Canvas>();
        var close = panel.AddComponent<ClosePanel>();
        Ui.Text("Message", panel.transform, "Do you want to stop learning?");
        var resume = Ui.Button("Continue", panel.transform, panel, "SetActive", false);
        Ui.Wire(resume, player, "OnApplicationPause", false);
        Ui.Wire(resume, player, "OnStepResume");
        Ui.Wire(resume, close, "Close");
        var quit = Ui.Button("Quit", panel.transform, panel, "SetActive", false);
        Ui.Wire(quit, player, "OnApplicationPause", false);
        Ui.Wire(quit, player, "OnClickQuitGame");
        Ui.Wire(quit, close, "Close");
        return panel;
    }

    /// <summary>GameType, indexed by platform number; platform 6 comes from Resources.</summary>
    private static List<GameObject> GameTypes()
    {
        var types = new List<GameObject>(new GameObject[17]);
        types[1] = Step<Game_1_Demo.BindingDatasGame1>("Game1").gameObject;
        types[2] = Step<Game_2.BindingDatasGame2>("Game2").gameObject;
        types[3] = Step<GameKeoThaController>("GameKeoTha").gameObject;
        types[4] = Step<Game_4.BindingDatasGame4>("Game4").gameObject;
        types[7] = types[16] = VideoStep();
        types[8] = types[11] = Step<GameSpeechController>("GameSpeech").gameObject;
        types[12] = Step<BindingDatasGame12>("GameReading").gameObject;
        types[13] = Step<Game2NewController>("Game2New").gameObject;
        types[14] = FlashCards();
        types[15] = Presentation();
        return types;
    }

    /// <summary>A step prefab, saved inactive so its id is set before it wakes.</summary>
    private static T Step<T>(string name) where T : Component
    {
        var step = Ui.Prefab(name);
        step.SetActive(false);
        return step.AddComponent<T>();
    }

    private static GameObject VideoStep()
    {
        var video = Step<VideoGame>("VideoGame").gameObject;
        video.tag = "Video";
        Ui.Add<VideoPlayer>("VideoPlayer", video.transform);
        return video;
    }

    /// <summary>
    /// Cards go under Scroll/Content (the ScrollSnap sits on the content's parent); each card's
    /// child 0 holds its picture, its audio and the ImageContent that plays it.
    /// </summary>
    private static GameObject FlashCards()
    {
        var cards = Step<GameFlashCardManager>("GameFlashCard");
        var scroll = Ui.Add<ScrollSnap>("Scroll", cards.transform);
        cards.ParentImagesContent = Ui.Node("Content", scroll.transform);
        var prev = Ui.Button("BtnPrev", cards.transform, cards, "OnClickPrev");
        prev.interactable = false;
        cards.btnPrev = prev.gameObject;
        Ui.Button("BtnNext", cards.transform, cards, "OnClickNext");

        cards.imageContentPrefab = Ui.Prefab("ImageContent");
        var picture = Ui.Image("Picture", cards.imageContentPrefab.transform);
        picture.gameObject.AddComponent<AudioSource>();
        picture.gameObject.AddComponent<ImageContent>();
        return cards.gameObject;
    }

    /// <summary>
    /// The intro text and voice, a thumbnail list and the video overlay (VideoGameTT with its
    /// VideoPlayer on a child).
    /// </summary>
    private static GameObject Presentation()
    {
        var present = Step<GameThuyetTrinhManager>("GameThuyetTrinh");
        present.gameObject.AddComponent<AudioSource>();
        present.textQuestion = Ui.Text("Question", present.transform);
        Ui.Button("BtnVoice", present.transform, present, "OnClickVoice");
        present.ParentImagesContent = Ui.Node("Thumbnails", present.transform);

        present.ImgVideoPrefab = Ui.Prefab("ImgVideo");
        present.ImgVideoPrefab.AddComponent<Image>().sprite = Ui.Blank("ImgVideo");
        present.ImgVideoPrefab.AddComponent<Button>();

        present.VideoPrefab = Ui.Prefab("VideoTT");
        present.VideoPrefab.AddComponent<VideoGameTT>();
        Ui.Add<VideoPlayer>("VideoPlayer", present.VideoPrefab.transform);
        return present.gameObject;
    }
}
