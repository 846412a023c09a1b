/*
 * Runs one lesson part in the Game scene. Setting _StartInstantiateGames to true calls
 * CreateListPartGame. It builds a game object for the part's step ids: asset-bundle mini games,
 * extra games, story games, or built-in prefabs chosen by platform code. It then shows the first
 * one, and NextStep moves on as games report their end. Games send round and final scores through
 * SetGamePointObject and SetFinalGameScore into APIRequest.instance.upPoint, which
 * PrepareUpPointObj rebuilds first. The pause button and Escape open or close a quit panel through
 * CheckAndCreatePanelQuit, which calls OnApplicationPause to pause or resume time, sound, video
 * and the current game. serialStep is the index of the current game in listGame.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using MiniGameFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;

public class StatusManagerWhilePlayingGame : MonoBehaviour
{
    public LoadingPanelController loadingPanelController;
    public CustomSpeechRecognizer customSpeechRecognizer;

    public Transform gameRoot;
    public Transform canvas_2;
    public GameObject buttonPause;
    public GameObject btnBack;
    public GameObject panelQuitPrefab;
    public RenderTexture videoTexture;

    public List<GameObject> GameType;
    public List<GameObject> listCharacter;
    public GameObject PanelLiveClass;
    public GameObject mDefaultCamera;
    public GameObject mDefaultCanvas;

    /// <summary>
    /// Games in the order they were added. serialStep picks the one that is playing.
    /// </summary>
    private List<GameObject> listGame = new List<GameObject>();
    /// <summary>
    /// Starts at 0 and goes up by one on each NextStep call.
    /// </summary>
    private int serialStep;

    private bool _startInstantiateGames = false;

    /// <summary>
    /// Assigning true runs CreateListPartGame and sets the field back to false, so the getter reads
    /// false afterwards. Assigning false only stores it.
    /// </summary>
    public bool _StartInstantiateGames
    {
        get => _startInstantiateGames;
        set
        {
            _startInstantiateGames = value;
            if (_startInstantiateGames)
            {
                _startInstantiateGames = false;
                CreateListPartGame();
            }
        }
    }

    /// <summary>
    /// Read from the part's identity entry in CreateListPartGame. When it is set, round scores are
    /// dropped, final scores go to the live class, and mini games get no end callback.
    /// </summary>
    private bool _isLiveClass = false;


    // Use this for initialization
    void Start()
    {
        HomeManager.instance.Loadding1.SetActive(false);
        serialStep = 0;
        // The quit-panel callback gets true when a panel is created (pause) and false when one is
        // removed (resume). That value goes straight on to OnApplicationPause.
        buttonPause.GetComponent<Button>().onClick.AddListener(() =>
        {
            CheckAndCreatePanelQuit(res =>
            {
                OnApplicationPause(res);
            });
        });
        // Expects an entry for HomeManager.idPart to exist. If its resources are not done yet, a
        // download starts without being awaited, and errors go to OnDownloadError.
        if (!LessonAndPartIdentity.partIdentity
            .Find(a => a.partIdentity == HomeManager.idPart).statusDoneResources)
        {
            loadingPanelController.isStartGetResourcesGame = true;
            var dataGameMapper = new DataGameMapper();
            dataGameMapper.RegisterDownloadError(OnDownloadError);
            dataGameMapper.StartNewData(HomeManager.idPart).Forget();
        }

        // Hidden until CreateListPartGame has built the games and shows it again.
        buttonPause.gameObject.SetActive(false);
    }

    public void OnDownloadError(string msg, int code)
    {
        UsingFirebaseAnalytic.instance.DowloadFileError(msg, code);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles the quit panel, unless the live class panel is showing or the native
            // build flag is set. In those cases the live class back handler runs instead.
            if (PanelLiveClass.activeSelf == false && HomeManager.instance.isBuildAndroidNative_IOS == false)
            {
                CheckAndCreatePanelQuit(res =>
                {
                    OnApplicationPause(res);
                });
            }
            else
            {
                PanelLiveClass.GetComponent<LiveClassControler>().OnClickBackLiveClass();
            }
        }
    }

    /// <summary>
    /// Loads the bundle file and spawns its "MiniGame" prefab under parent, switched off.
    /// Unload(false) frees the bundle but keeps the loaded objects. It returns null if the file
    /// will not load.
    /// </summary>
    public GameObject LoadMiniGame(string bundleDatapath, Transform parent)
    {
        var myLoadedAssetBundle = AssetBundle.LoadFromFile(bundleDatapath);
        if (myLoadedAssetBundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return null;
        }

        var obj = Instantiate(myLoadedAssetBundle.LoadAsset<GameObject>("MiniGame"),
            parent.transform);
        obj.gameObject.name = "MiniGame";
        obj.gameObject.SetActive(false);
        myLoadedAssetBundle.Unload(false);
        return obj;
    }

    /// <summary>
    /// Racing is parented to mExtraPlaceholder, not parent, and its end goes to OnExtraGameDone.
    /// Tracing goes under parent and its end goes to NextStep. Both keep their bundle loaded and
    /// hand it to their GameManager. Any other platform gives null.
    /// </summary>
    private GameObject LoadExtraGame(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
    {
        switch (platformID)
        {
            case eGamePlatform.G_PLATFORM_EXTRA_RACING:
                var myLoadedAssetBundle = AssetBundle.LoadFromFile(bundleData);
                if (myLoadedAssetBundle == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                    return null;
                }

                var obj = Instantiate(myLoadedAssetBundle.LoadAsset<GameObject>("GameExtra"),
                    mExtraPlaceholder.transform);
                obj.GetComponent<RacingGame.GameManager>().SetBundleData(myLoadedAssetBundle);
                obj.GetComponent<RacingGame.GameManager>().SetGameID(gameID);
                obj.GetComponent<RacingGame.GameManager>().RegisterEndgame(OnExtraGameDone);
                obj.GetComponent<RacingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
                obj.GetComponent<RacingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);

                obj.gameObject.name = "GameExtra";
                return obj;
            case eGamePlatform.G_PLATFORM_EXTRA_TRACING:
                var myLoadedAssetBundle2 = AssetBundle.LoadFromFile(bundleData);
                if (myLoadedAssetBundle2 == null)
                {
                    Debug.Log("Failed to load AssetBundle!");
                    return null;
                }

                var obj2 = Instantiate(myLoadedAssetBundle2.LoadAsset<GameObject>("TracingGame"),
                    parent.transform);
                obj2.GetComponent<TracingGame.GameManager>().SetBundleData(myLoadedAssetBundle2);
                obj2.GetComponent<TracingGame.GameManager>().SetGameID(gameID);
                obj2.GetComponent<TracingGame.GameManager>().RegisterEndgame(NextStep);
                obj2.GetComponent<TracingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
                obj2.GetComponent<TracingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);

                obj2.gameObject.name = "GameExtraTracing";
                return obj2;
        }

        return null;
    }

    private IEnumerator LoadAsynExtraGame(AssetBundle bundle)
    {
        var assetLoadRequest = bundle.LoadAssetAsync("myObject", typeof(GameObject));
        yield return assetLoadRequest;
    }

    /// <summary>
    /// True only for the racing and tracing platforms.
    /// </summary>
    private bool IsExtraGame(eGamePlatform flatform)
    {
        if (flatform == eGamePlatform.G_PLATFORM_EXTRA_RACING || flatform == eGamePlatform.G_PLATFORM_EXTRA_TRACING)
            return true;

        return false;
    }

    /// <summary>
    /// Only G_PLATFORM_STORY_LVL3 builds anything. The story controller keeps the loaded bundle,
    /// reports to NextStep and the score handlers, and gets this object's speech recognizer.
    /// </summary>
    private GameObject LoadStoryLvl3Game(eGamePlatform platformID, int gameID, string bundleData, Transform parent)
    {
        if (platformID == eGamePlatform.G_PLATFORM_STORY_LVL3)
        {
            var myLoadedAssetBundle = AssetBundle.LoadFromFile(bundleData);
            if (myLoadedAssetBundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
                return null;
            }

            var obj = Instantiate(myLoadedAssetBundle.LoadAsset<GameObject>("StoryGameCtrl"), parent);
            obj.GetComponent<StoryGame.StoryCtrl>().AssignBundle(myLoadedAssetBundle);
            obj.GetComponent<StoryGame.StoryCtrl>().SetGameID(gameID);
            obj.GetComponent<StoryGame.StoryCtrl>().RegisterEndgame(NextStep);
            obj.GetComponent<StoryGame.StoryCtrl>().RegisterUpPointHandler(SetGamePointObject);
            obj.GetComponent<StoryGame.StoryCtrl>().RegisterUpFinalPointHandler(SetFinalGameScore);
            obj.GetComponent<StoryGame.StoryCtrl>().customSpeechRecognizer = customSpeechRecognizer;

            obj.gameObject.name = "StoryGameCtrl";
            return obj;
        }

        return null;
    }

    /// <summary>
    /// Resets the score object first, so scores from games built here land in fresh entries. Games
    /// are then built in step order, so listGame follows listStepsId.
    /// </summary>
    public void CreateListPartGame()
    {
        PrepareUpPointObj();
        _isLiveClass = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == HomeManager.idPart).isLiveClass;
        var LessonAndPart =
            LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == HomeManager.idPart);
        for (int i = 0; i < LessonAndPart.listStepsId.Count; i++)
        {
            // The platform is the whole number before the first dot of platform_code. For example,
            // "12.3" gives 12, which is then cast to eGamePlatform.
            int gamePlatform = int.Parse(APIRequest.instance.dicData[LessonAndPart.listStepsId[i].ToString()]
                .platform_code.Split('.')[0]);
            int gameID = LessonAndPart.listStepsId[i];

            // A non-empty bundle path means the game comes from an asset bundle. An empty one
            // means a built-in prefab is used.
            var bundle = GameDataPool.resources[gameID.ToString()].mBundleDataPath;
            if (!string.IsNullOrEmpty(bundle))
            {
                if (IsExtraGame((eGamePlatform) gamePlatform))
                {
                    var obj = LoadExtraGame((eGamePlatform) gamePlatform, LessonAndPart.listStepsId[i], bundle,
                        gameRoot);
                    // The racing game is not added to listGame. The default camera and canvas stay
                    // hidden until OnPartEnded turns them back on.
                    if ((eGamePlatform) gamePlatform == eGamePlatform.G_PLATFORM_EXTRA_RACING)
                    {
                        mDefaultCamera.SetActive(false);
                        mDefaultCanvas.SetActive(false);
                    }
                    else if (obj != null)
                    {
                        listGame.Add(obj);
                        obj.SetActive(false);
                    }
                }
                else if ((eGamePlatform) gamePlatform == eGamePlatform.G_PLATFORM_STORY_LVL3)
                {
                    var obj = LoadStoryLvl3Game((eGamePlatform) gamePlatform, LessonAndPart.listStepsId[i], bundle,
                        gameRoot);
                    listGame.Add(obj);
                }
                else
                {
                    Debug.Log("DortalorLog - minigame Data: " + bundle);

                    GameObject obj = LoadMiniGame(bundle, gameRoot);
                    if (obj != null)
                    {
                        EduMiniGame eduMini = obj.GetComponent<EduMiniGame>();
                        if (eduMini != null)
                        {
                            eduMini.SetGameId(LessonAndPart.listStepsId[i]);

                            // In a live class no end callback is registered, so this game never
                            // drives NextStep.
                            if (!_isLiveClass)
                            {
                                // Enable none live class game end callback
                                eduMini.RegisterEndgame(NextStep);
                            }

                            eduMini.RegisterUpPointHandler(SetGamePointObject);
                            eduMini.RegisterUpFinalPointHandler(SetFinalGameScore);
                            // Only objects that carry an EduMiniGame are kept. The others stay in
                            // the scene but are not in listGame.
                            listGame.Add(obj);
                        }
                    }
                }
            }
            else
            {
                GameObject obj = null;
                // The draw-char game loads from Resources. All other platforms index GameType by
                // their platform number, so GameType must be ordered by enum value.
                if ((eGamePlatform) gamePlatform == eGamePlatform.G_PLATFORM_DRAW_CHAR)
                {
                    obj = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"),
                        gameRoot);
                }
                else
                {
                    obj = Instantiate(GameType[gamePlatform],
                        gameRoot);
                }

                // Each case gives the step id to that game's controller. ISPEAK and ISPEAK_2
                // differ only by ISpeakLoai1, and the video and karaoke games by typeVideo 1 or 2.
                switch ((eGamePlatform) gamePlatform)
                {
                    case eGamePlatform.G_PLATFORM_1:
                        obj.GetComponent<Game_1_Demo.BindingDatasGame1>().gameID = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_2:
                        obj.GetComponent<Game_2.BindingDatasGame2>().gameID = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_4:
                        obj.GetComponent<Game_4.BindingDatasGame4>().gameID = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_DRAG:
                        obj.GetComponent<GameKeoThaController>().gameId = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_ISPEAK:
                        obj.GetComponent<GameSpeechController>().gameId = LessonAndPart.listStepsId[i];
                        obj.GetComponent<GameSpeechController>().ISpeakLoai1 = true;
                        break;
                    case eGamePlatform.G_PLATFORM_ISPEAK_2:
                        obj.GetComponent<GameSpeechController>().gameId = LessonAndPart.listStepsId[i];
                        obj.GetComponent<GameSpeechController>().ISpeakLoai1 = false;
                        break;
                    case eGamePlatform.G_PLATFORM_VIDEO_GAME:
                        obj.GetComponent<VideoGame>().gameId = LessonAndPart.listStepsId[i];
                        obj.GetComponent<VideoGame>().typeVideo = 1;
                        break;
                    case eGamePlatform.G_PLATFORM_DRAW_CHAR:
                        obj.GetComponent<NumberController>().gameId = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_2_NEW:
                        obj.GetComponent<Game2NewController>().gameId = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_READING:
                        obj.GetComponent<BindingDatasGame12>().gameID = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_FLAT_CARD:
                        obj.GetComponent<GameFlashCardManager>().gameID = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_PRESENT:
                        obj.GetComponent<GameThuyetTrinhManager>().gameID = LessonAndPart.listStepsId[i];
                        break;
                    case eGamePlatform.G_PLATFORM_KARAOKE:
                        obj.GetComponent<VideoGame>().gameId = LessonAndPart.listStepsId[i];
                        obj.GetComponent<VideoGame>().typeVideo = 2;
                        break;
                }

                listGame.Add(obj);
            }
        }

        // Clear out the RenderTexture so that it doesn't contain anything.
        // Otherwise you might still see the last image that was rendered to it before.
        videoTexture.DiscardContents();
        // Also, to make sure it's definitely empty, you can re-create it.
        videoTexture.Release();

        // Outside a live class this shows the first game and starts its intro, removes the loading
        // panel, and records the load time. It also sets the current step to listStepsId[0], so at
        // least one step is needed, and starts prefetching the next part.
        if (!_isLiveClass)
        {
            if (listGame.Count > 0)
            {
                listGame[0].SetActive(true);
                EduMiniGame gameMechenic = listGame[0].GetComponent<EduMiniGame>();
                if (gameMechenic)
                    gameMechenic.StartIntro();
            }

            loadingPanelController.panelLoading.gameObject.SetActive(false);
            Destroy(loadingPanelController.panelLoading.gameObject);
            Destroy(loadingPanelController);
            PopupManager.HideAll();

            AgeCalculator.end = System.DateTime.Now;
            Debug.Log("Total times load a game part: " + AgeCalculator.end.Subtract(AgeCalculator.begin).TotalSeconds);
            HomeManager.idStep = LessonAndPart.listStepsId[0];
            HomeManager.instance.timeStartStep = System.DateTime.Now;

            PrefetchNextPart().Forget();
        }
        else
        {
            // In a live class no game is shown here; PanelLiveClass takes over.
            PanelLiveClass.SetActive(true);

            loadingPanelController.panelLoading.gameObject.SetActive(false);
            Destroy(loadingPanelController.panelLoading.gameObject);
            Destroy(loadingPanelController);
        }

        // The pause button comes back in both cases, once building is done.
        buttonPause.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces upPoint with one StepInfo per step id, each with an empty result map. Video steps
    /// start with point 100. If a step id repeats, its first StepInfo is kept but its result map is
    /// reset.
    /// </summary>
    private void PrepareUpPointObj()
    {
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

        var LessonAndPart =
            LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == HomeManager.idPart);

        for (int i = 0; i < LessonAndPart.listStepsId.Count; i++)
        {
            StepInfo _StepInfo = new StepInfo();
            int platform = int.Parse(APIRequest.instance.dicData[LessonAndPart.listStepsId[i].ToString()]
                .platform_code.Split('.')[0]);
            if ((eGamePlatform) platform == eGamePlatform.G_PLATFORM_VIDEO_GAME)
            {
                _StepInfo.point = 100;
            }

            if (!APIRequest.instance.upPoint.steps.ContainsKey(LessonAndPart.listStepsId[i].ToString()))
            {
                APIRequest.instance.upPoint.steps.Add(LessonAndPart.listStepsId[i].ToString(), _StepInfo);
            }

            APIRequest.instance.upPoint.steps[LessonAndPart.listStepsId[i].ToString()].result =
                new Dictionary<string, InfoPerRound>();
        }
    }

    /// <summary>
    /// Ignored in a live class. Otherwise it stores one InfoPerRound per turn under the turn number
    /// as text. A second report for the same turn replaces the first, e.g. two reports for turn 2
    /// leave only the later one. The step id must already be in upPoint.steps.
    /// </summary>
    public void SetGamePointObject(int gameId, int turn, string turnContent, int score)
    {
        if (_isLiveClass)
            return;

        if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(turn.ToString()))
        {
            APIRequest.instance.upPoint.steps[gameId.ToString()].result[turn.ToString()] =
                CreateInfoPerRound(turnContent, score);
        }
        else
        {
            APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(turn.ToString(),
                CreateInfoPerRound(turnContent, score));
        }
    }

    /// <summary>
    /// In a live class the score goes to LiveClassController.scroreLiveClass. Otherwise it goes to
    /// the step's point. The log line prints the live class value in both cases.
    /// </summary>
    public void SetFinalGameScore(int gameId, int finalScore)
    {
        if (_isLiveClass)
        {
            LiveClassController.scroreLiveClass = finalScore;
        }
        else
        {
            APIRequest.instance.upPoint.steps[gameId.ToString()].point = finalScore;
        }

        Debug.Log(string.Format("Score: {0}", LiveClassController.scroreLiveClass));
    }

    private InfoPerRound CreateInfoPerRound(string contentString, int point)
    {
        var info = new InfoPerRound
        {
            content = contentString,
            point = point
        };
        return info;
    }

    /// <summary>
    /// Only runs when there are at least two parts. If the current part is not the last, it asks
    /// for the next part's game list. If that works, it starts that part's resource download
    /// without waiting for it.
    /// </summary>
    public async UniTaskVoid PrefetchNextPart()
    {
        if (LessonAndPartIdentity.partIdentity.Count > 1)
        {
            int index = LessonAndPartIdentity.partIdentity
                .FindIndex(x => x.partIdentity == HomeManager.idPart);

            if (index < LessonAndPartIdentity.partIdentity.Count - 1)
            {
                var _idPart = LessonAndPartIdentity.partIdentity[index + 1].partIdentity;
                var statusGetData = await APIRequest.instance.TaskGetListGame(_idPart,
                    APIRequest.instance.userInfo.users[0].gender.ToString(),
                    PlayerPrefs.GetString("Sub_UnSub", "0"),
                    Application.platform.ToString(), HomeManager.deviceId, HomeManager.userId);

                if (statusGetData)
                {
                    var dataGameMapper = new DataGameMapper();
                    dataGameMapper.StartNewData(_idPart).Forget();
                }
            }
        }
    }

    /// <summary>
    /// Makes the texture the active target for a moment, clears its colour and depth to
    /// transparent, and then puts the previous target back.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    /// <summary>
    /// Moves to the next game: it shows the game at serialStep and hides every other one. The pause
    /// button is hidden for games tagged "Video". Once serialStep reaches the count, it hides the
    /// last game and ends the part. For example, with 3 games and serialStep going from 2 to 3, the
    /// first loop pass hides listGame[2], calls OnPartEnded and returns.
    /// </summary>
    public void NextStep(int idGame)
    {
        // For this one part code, each finished step also sends a log report with code "9".
        if (HomeManager.instance.part_Code == "L1U01B01P01")
        {
            Debug.Log("HOC XONG STEP" + idGame);
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), idGame.ToString(), "9"));
        }

        serialStep++;
        for (int i = 0; i < listGame.Count; i++)
        {
            if (serialStep < listGame.Count)
            {
                if (i == serialStep)
                {
                    listGame[i].SetActive(true);
                    EduMiniGame gameMechenic = listGame[i].GetComponent<EduMiniGame>();
                    if (gameMechenic)
                        gameMechenic.StartIntro();
                    if (listGame[i].tag == "Video")
                    {
                        buttonPause.gameObject.SetActive(false);
                    }
                    else
                    {
                        buttonPause.gameObject.SetActive(true);
                    }
                }
                else
                {
                    Debug.Log("CALLED");
                    listGame[i].SetActive(false);
                }
            }
            else
            {
                listGame[listGame.Count - 1].SetActive(false);
                OnPartEnded();

                return;
            }
        }

        // Takes the step id at the same position as serialStep in the part's list, and resets the
        // step start time.
        HomeManager.idStep = LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == HomeManager.idPart).listStepsId[serialStep];
        HomeManager.instance.timeStartStep = System.DateTime.Now;
    }

    /// <summary>
    /// Turns the default camera and canvas back on (racing hides them) and sets _StartUpPoint on
    /// HomeManager.
    /// </summary>
    public void OnPartEnded()
    {
        mDefaultCamera.SetActive(true);
        mDefaultCanvas.SetActive(true);
        HomeManager.instance._StartUpPoint = true;
    }

    /// <summary>
    /// The racing game's end ends the whole part at once, whatever id it passes.
    /// </summary>
    public void OnExtraGameDone(int gameid)
    {
        OnPartEnded();
    }

    /// <summary>
    /// Shows the home panel again and unloads the Game scene.
    /// </summary>
    public void OnClickQuitGame()
    {
        HomeManager.instance.PanelHome.SetActive(true);

        SceneManager.UnloadSceneAsync("Game");
    }

    /// <summary>
    /// Called both by Unity and by the quit-panel toggle. True pauses video, time, sound and the
    /// current step's game. False with no quit panel resumes video, sound and time but not the
    /// step's game; OnStepResume does that. False while a panel is still open keeps everything
    /// paused.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            GameObject video = GameObject.FindGameObjectWithTag("Video");
            if (video != null && video.activeSelf)
                video.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
            Time.timeScale = 0;
            SoundManager.instance.PauseFxAndMusic();

            // Unit 48 also sends a log report with code "15" on each pause.
            if (HomeManager.idUnit == 48)
            {
                StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), HomeManager.idStep.ToString(), "15"));
            }

            Debug.Log("PAUSE");
            // The bound check keeps a pause after the part has ended from indexing past listGame.
            if (serialStep < listGame.Count)
            {
                EduMiniGame eduMiniGame = listGame[serialStep].GetComponent<EduMiniGame>();
                if (eduMiniGame)
                    eduMiniGame.OnPauseGame();

                StoryGame.StoryCtrl storyGame = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();

                if (storyGame)
                    storyGame.OnPauseGame();
            }
        }
        else if (IsPanelQuitAbsent())
        {
            GameObject video = GameObject.FindGameObjectWithTag("Video");
            if (video != null && video.activeSelf)
                video.transform.GetChild(0).GetComponent<VideoPlayer>().Play();
            SoundManager.instance.PlayFxAndMusic();
            Time.timeScale = 1;
        }
        else
        {
            GameObject video = GameObject.FindGameObjectWithTag("Video");
            if (video != null && video.activeSelf)
                video.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
            Time.timeScale = 0;
            SoundManager.instance.PauseFxAndMusic();
        }
    }

    /// <summary>
    /// Resumes the current step's mini game or story game, the part OnApplicationPause does not do
    /// on resume. The index check matches the one used on pause.
    /// </summary>
    public void OnStepResume()
    {
        if (serialStep < listGame.Count)
        {
            EduMiniGame eduMiniGame = listGame[serialStep].GetComponent<EduMiniGame>();
            if (eduMiniGame)
                eduMiniGame.OnResumeGame();

            StoryGame.StoryCtrl storyGame = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();

            if (storyGame)
                storyGame.OnResumeGame();
        }
    }


    /// <summary>
    /// Does nothing while the PartRating scene is loaded. With no panel, it pauses first and then
    /// creates the panel under canvas_2, drawn on top of that canvas through overrideSorting.
    /// </summary>
    private void CheckAndCreatePanelQuit(System.Action<bool> action)
    {
        if (!SceneManager.GetSceneByName("PartRating").isLoaded)
        {
            var obj = GameObject.FindGameObjectWithTag("PanelQuit");

            if (obj == null)
            {
                action.Invoke(true);
                obj = Instantiate(panelQuitPrefab, canvas_2);
                obj.GetComponent<Canvas>().overrideSorting = true;
            }
            else
            {
                // Hidden before the callback (Destroy waits for the frame's end), so the resume
                // handler finds no quit panel.
                obj.SetActive(false);
                action.Invoke(false);
                Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Returns true when no quit panel is present.
    /// </summary>
    private bool IsPanelQuitAbsent()
    {
        var obj = GameObject.FindGameObjectWithTag("PanelQuit");
        if (obj == null)
            return true;

        return false;
    }

    private void OnApplicationQuit()
    {
        // Leaving the application calls the same DataGameMapper method as OnDestroy.
        DataGameMapper.UseCancellationTokenSource();
    }

    private void OnDestroy()
    {
        DataGameMapper.UseCancellationTokenSource();
    }

    /// <summary>
    /// Parent for the racing extra game, in place of gameRoot.
    /// </summary>
    public GameObject mExtraPlaceholder;
}
