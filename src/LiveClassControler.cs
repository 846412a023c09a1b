/*
 * Runs a live-class screen. It prepares a streamed lesson video from server data, seeks it to the
 * server's playing position and plays it, while a one-second timer opens each scheduled mini-game
 * child and, at that game's ranking time, shows a score and leaderboard panel. StartGameLiveClass
 * builds the parallel schedule lists once preparation ends, and ShowGameOrRanking walks them with
 * two step indexes that OnApplicationPause recomputes when the app resumes. Update watches the
 * playback clock: a frozen clock leads through CheckVideoStuckAndShowPopup and OnVideoStucked to
 * DetectVideoStuck, which rebuilds the player up to two times in a row before showing an error
 * popup. Flower reactions are sent on tap and polled every 10 s, and when the video ends a cup
 * chosen by average score is shown before the scene is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;
using Facebook.Unity;
using TMPro;
using UnityEngine.Video;
using Cysharp.Threading.Tasks;
using Debug = UnityEngine.Debug;
using Firebase.RemoteConfig;



public class LiveClassControler : MonoBehaviour
{
    /// <summary>
    /// Prefab and parent pairs: EffectHoa is spawned under this object on a flower tap, ItemLike
    /// under ParentItemLike for each reaction, and the ranking and final panels under ParentUI.
    /// </summary>
    public GameObject EffectHoa, ItemLike, ParentItemLike, ParentUI;
    public GameObject TopScore;
    /// <summary>
    /// Filled by index from the ranking panel's avatar sprites, so it needs at least as many
    /// entries as that panel's ListImgAvata.
    /// </summary>
    public Image[] ListImgTopScore;
    public GameObject VideoLiveClassParent;
    public GameObject PanelXepHangPrefab;
    /// <summary>
    /// Prefab with three children: child 0 holds the VideoPlayer and RawImage, child 1 a Button
    /// that shows the title, and child 2 a cover image. Both the first build and every reload
    /// instantiate it.
    /// </summary>
    public GameObject Video;
    /// <summary>
    /// Each child is one mini-game, paired by index with data.games. Its child count also divides
    /// the total score at the end.
    /// </summary>
    public GameObject listGameObject;
    public GameObject popupErrorInternet, mPopupFakeServerError;

    /// <summary>
    /// Parallel lists: entry k holds the appearance second, the ranking second and the game object
    /// of the same game. Games already past at start are dropped from all three.
    /// </summary>
    public List<int> listAppearanceTime = new List<int>();
    public List<int> listRankingTime = new List<int>();
    public List<GameObject> listGame = new List<GameObject>();

    private int indexVideo = 0;
    private float timeLeft = 10f;
    /// <summary>
    /// Holds the two progress-slider tweens that WaittingProgress creates.
    /// </summary>
    public Tween[] tweenCountDown = new Tween[2];

    /// <summary>
    /// True while a prepared player is playing. It gates the schedule timer, the clock text and the
    /// stall check, and it is cleared during reloads and at the end of the video.
    /// </summary>
    private bool isVideoReady = false;
    /// <summary>
    /// Set when the first preparation fails, so that confirming the type 1 popup is reported to
    /// analytics.
    /// </summary>
    private bool isShowErrorConnectServerWhenStart = false;
    private float timeEndVideo = 60f;
    /// <summary>
    /// Cancels the startup preparation await when this object is destroyed or the app quits.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    GameObject VideoLiveClass;
    VideoPlayer vp;

    //Sound effect
    public AudioClip GoodJob;
    public AudioClip Perfect;
    public AudioClip Excelient;

    public GameObject btnPause;
    public GameObject TitlePause;
    public Text TextTitleLiveClass;
    public Text TextTime;
    public GameObject AvataUser;
    public Text textNumberOfFlower;
    private int numberOfFlower;
    public GameObject Progress;

    /// <summary>
    /// Seconds between two readings of the playback clock during the stall check.
    /// </summary>
    private double mTimeToCheckVideo = 2.5;
    /// <summary>
    /// Video length in seconds, used as the tween duration in WaittingProgress.
    /// </summary>
    private double maxTimeVideo;

    public GameObject ImgLive, PanelFinalLiveClass;
    /// <summary>
    /// Sum of the per-game scores that were uploaded, averaged over all game children at the end.
    /// </summary>
    private float scoreLiveClass = 0;

    public GameObject mLoadingIcon, mLoadingTxt, mShadowBGVid;
    /// <summary>
    /// Counts reload attempts since the last successful preparation. A value of 1 picks videoPath,
    /// 2 picks videoPath2, and 3 gives up with the error popup.
    /// </summary>
    private int mNumOfTryReloadWhilePlaying = 0;
    /// <summary>
    /// The stalled player object, kept until a reload prepares and then destroyed in
    /// OnVideoPrepared.
    /// </summary>
    private GameObject oldLiveClassObj;
    /// <summary>
    /// True from the start of a reload until it prepares. While it is set, Update skips the stall
    /// check.
    /// </summary>
    private bool mIsTryingReloadVid = false;
    /// <summary>
    /// Next entry of the game schedule and the ranking schedule to act on.
    /// </summary>
    private int mStepGameIndex = 0;
    private int mStepRankIndex = 0;

    /// <summary>
    /// Playback time at the last stall check, and the timer counting toward the next check.
    /// </summary>
    private double mPreviousVidTime = 0;
    private double mCheckVidTimer = 0;
    /// <summary>
    /// Set when a stall is first seen, so only one follow-up check is scheduled at a time.
    /// </summary>
    private bool mIsVideoStuck = false;
    /// <summary>
    /// True while the answer countdown slider is draining in Update.
    /// </summary>
    private bool mProcessIsShowing = false;

    /// <summary>
    /// vp is assigned inside StartGameLiveClass before its first await, and that part runs
    /// synchronously within the Forget call, so the error handler below attaches to the first
    /// player. The three repeating invokes start while preparation is still pending; the schedule
    /// and the stall check both wait for isVideoReady.
    /// </summary>
    private void Start()
    {
        mLoadingIcon.SetActive(false);
        _cancellationTokenSource = new CancellationTokenSource();
        StartGameLiveClass().Forget();
        InvokeRepeating("ShowErrorInternet", 1f, 2f);
        InvokeRepeating("GetReactInfo", 10f, 10f);
        InvokeRepeating("ShowGameOrRanking", 1f, 1f);
        vp.errorReceived += VideoEventCB;
        Progress.gameObject.SetActive(false);
        mLoadingTxt.GetComponent<TextMeshProUGUI>().text = "Đang kết nối lại. Vui lòng chờ...";
    }

    /// <summary>
    /// Called every second. A game whose appearance second has passed opens only while the video is
    /// still before the current ranking second. If that ranking time has also passed, as after a
    /// seek, the games up to this step are hidden and the step moves on without opening the game.
    /// Example: with appearance 30 and ranking 60, a video at 31 opens the game, while a video at
    /// 65 skips it.
    /// </summary>
    void ShowGameOrRanking()
    {
        if (isVideoReady)
        {
            if (mStepGameIndex < listAppearanceTime.Count)
            {
                // Whole seconds are compared, so a game due at 30 opens on the first tick where
                // the clock reads 30.0 or more.
                if (listAppearanceTime[mStepGameIndex] <= (int)vp.time)
                {
                 
                    if (vp.time < listRankingTime[mStepRankIndex])
                    {
                        // Score and game id are cleared before each game, so the ranking shows
                        // only this game's result. A game without EduMiniGame leaves the id at 0,
                        // and AddPanelRanking then skips the score upload.
                        LiveClassController.scroreLiveClass = 0;
                        LiveClassController.GameIdLiveClass = 0;

                        listGame[mStepGameIndex].SetActive(true);

                        // The component type picks the countdown length: 10 s for
                        // BindingDatasGame1 and EduMiniGame, 13 s for GameSpeechController.
                        if (listGame[mStepGameIndex].gameObject.GetComponent<Game_1_Demo.BindingDatasGame1>() != null)
                        {
                            mProcessIsShowing = true;
                            ActiveProcess(true, 10);
                        }

                        if (listGame[mStepGameIndex].gameObject.GetComponent<GameSpeechController>() != null)
                        {
                            mProcessIsShowing = true;
                            ActiveProcess(true, 13);
                        }

                        MiniGameFrameWork.EduMiniGame _miniGame = listGame[mStepGameIndex].gameObject.GetComponent<MiniGameFrameWork.EduMiniGame>();
                        if (_miniGame != null)
                        {
                            mProcessIsShowing = true;
                            ActiveProcess(true, 10);
                            // The mini-game gets the same 10 s limit as the bar. Setting
                            // isShowEffectStar below makes the next ranking panel show stars and
                            // upload the score.
                            _miniGame.mLimitTime = 10;
                            _miniGame.mStartShowCountdownTime = 999;
                            LiveClassController.GameIdLiveClass = _miniGame.GetGameID();
                            HomeManager.instance.isShowEffectStar = true;                      
                            _miniGame.StartIntro();
                        }

                        mStepGameIndex++;
                    }
                    else
                    {
                        // Every game up to the current step is hidden before that step is skipped.
                        int count = listGame.Count;
                        for (int i = 0; i <= mStepGameIndex; i++)
                        {
                            if (mStepGameIndex < count)
                            {
                                listGame[i].SetActive(false);
                            }

                        }
                        mStepGameIndex++;
                        // The clamp lets a late arrival step at most one past the last game, so its
                        // ranking still runs on a later tick.
                        mStepGameIndex = Mathf.Clamp(mStepGameIndex, 0, count);
                        return;
                    }
                }
            }
            // A ranking fires once its second has passed. The step advances at once so the next
            // tick does not start a second panel for the same game.
            if (mStepRankIndex < listRankingTime.Count && listRankingTime[mStepRankIndex] <= (int)vp.time && LiveClassController.GameIdLiveClass.ToString() != "")
            {
                StartCoroutine(AddPanelRanking());
                mStepRankIndex++;
            }
        }
    }

    /// <summary>
    /// Only logs player errors. It is attached only to the player built in StartGameLiveClass.
    /// </summary>
    public void VideoEventCB(VideoPlayer source, string message)
    {
        Debug.Log("LiveClass log: Video get error: " + message);
    }

    /// <summary>
    /// Polled every 2 s. While the popup is active, the stall check in Update and the reload
    /// reporting in OnVideoStucked and CheckVideoStuckAndShowPopup are skipped.
    /// </summary>
    void ShowErrorInternet()
    {
        if (!CheckInternetConnection.CheckConnectionNow())
        {
            popupErrorInternet.SetActive(true);
            vp.Stop();
        }
    }

    //Type Popup: 1-Fake server Exit; 2-NoInternet Exit
    public void OnClickErrorInternetPopup(int typePopup)
    {
        // Analytics is sent only when the type 1 popup came from a failed first preparation.
        // Either popup type returns to the Home scene.
        if ((typePopup == 1) && isShowErrorConnectServerWhenStart)
        {
            UsingFirebaseAnalytic.instance.ClickConfirm_FromPopupErrorsLiveClass();
        }
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Every 2.5 s of frame time the playback clock is compared with the last reading. An unchanged
    /// value shows the loading overlay and schedules a second look 6 s later; any movement records
    /// the new reading and hides the overlay. Example: a time of 42.0 at two readings 2.5 s apart
    /// starts the 6 s wait.
    /// </summary>
    void Update()
    {
        if (isVideoReady && !popupErrorInternet.activeSelf && !mIsTryingReloadVid)
        {
            mCheckVidTimer += Time.deltaTime;
            if (mCheckVidTimer >= mTimeToCheckVideo)
            {
                mCheckVidTimer = 0;
                if (vp.time == mPreviousVidTime)
                {
                    if (!mIsVideoStuck)
                    {
                        // The wall-clock time and video position at the stall are saved, so a
                        // later reload can seek forward by the real time lost.
                        mTimeVideoStuck = DateTime.Now;
                        mCurrentVideoTime = vp.time;
                        mIsVideoStuck = true;
                        mLoadingIcon.SetActive(true);
                        mLoadingTxt.SetActive(true);
                        Invoke("CheckVideoStuckAndShowPopup", 6.0f);
                    }
                }
                else
                {
                    mPreviousVidTime = vp.time;
                    mLoadingIcon.SetActive(false);
                    mLoadingTxt.SetActive(false);
                }
            }
        }
        if (isVideoReady)
        {
            // While playing, the clock text is refreshed every frame through GetTimeMoveStr.
            TextTime.text = GetTimeMoveStr(vp.time);
        }

        // The countdown bar drains by frame time. Clamping to 0..20 keeps it from going negative,
        // and reaching exactly 0 hides the bar.
        if (mProcessIsShowing)
        {
            var sliderComponent = Progress.transform.GetChild(0).GetComponent<Slider>();
            float timeValue = sliderComponent.value;
            timeValue -= Time.deltaTime;
            timeValue = Mathf.Clamp(timeValue, 0, 20);
            if (timeValue == 0)
            {
                ActiveProcess(false, 0);
                mProcessIsShowing = false;
            }
            else
            {
                sliderComponent.value = timeValue;
                Progress.transform.GetChild(1).GetComponent<Slider>().value = timeValue;
            }
        }
    }

    /// <summary>
    /// Runs 6 s after a stall was first seen. mPreviousVidTime changes only when Update sees
    /// progress, so an equal value means no check saw the clock move.
    /// </summary>
    void CheckVideoStuckAndShowPopup()
    {
        mIsVideoStuck = false;
        if (vp.time == mPreviousVidTime && !popupErrorInternet.activeSelf)
        {
            vp.Stop();
            OnVideoStucked();
        }
        else
        {
            mLoadingIcon.SetActive(false);
            mLoadingTxt.SetActive(false);
        }
    }

    /// <summary>
    /// Both sliders get the same max and value. Example: totalTime 10 starts both full at 10, and
    /// Update then removes about 1 per second. Called with false and 0 to hide the bar.
    /// </summary>
    void ActiveProcess(bool isActive, float totalTime)
    {
        Progress.SetActive(isActive);
        Progress.transform.GetChild(0).GetComponent<Slider>().maxValue = totalTime;
        Progress.transform.GetChild(0).GetComponent<Slider>().value = totalTime;
        Progress.transform.GetChild(1).GetComponent<Slider>().maxValue = totalTime;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = totalTime;
    }

    /// <summary>
    /// Pausing records the wall-clock and video time. Resuming seeks forward by the real seconds
    /// spent away and takes the same seconds off the countdown bar. Example: paused at video 100 s
    /// for 25 s, the video resumes at 125 s.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            timePause = DateTime.Now;
            videoTime = vp.time;
        }
        else
        {
            timeCurrent = DateTime.Now;
            TimeSpan diff = timeCurrent - timePause;
            float time = (float)diff.TotalSeconds;
            vp.time = videoTime + time;
            Debug.Log(" LiveClass Resume App videoTime: " + (videoTime + time));

            if (mProcessIsShowing)
            {
                var sliderComponent = Progress.transform.GetChild(0).GetComponent<Slider>();
                float timeValue = sliderComponent.value;
                timeValue -= time;
                timeValue = Mathf.Clamp(timeValue, 0, 20);
                sliderComponent.value = timeValue;
                Progress.transform.GetChild(1).GetComponent<Slider>().value = timeValue;
            }

            {
                // The game and rank steps are recomputed from the new position by scanning from
                // the last entry backwards. The first scheduled time already passed sets the step
                // to the index after it, at most one past the last entry, so a game already shown
                // is not opened again.
                int lastIndex = listAppearanceTime.Count - 1;
                for (int i = lastIndex; i >= 0; i--)
                {
                    // Example: with times 30, 90 and 150 and a resume at 100 s, 150 fails, 90
                    // passes, and the step becomes 2. If no scheduled time has passed, the loop
                    // ends without a break and the step keeps its value.
                    if (videoTime + time > listAppearanceTime[i])
                    {
                        mStepGameIndex = i + 1;
                        mStepGameIndex = Mathf.Clamp(mStepGameIndex, 0, lastIndex + 1);
                        Debug.Log("Live Class Resume: update game step to: " + mStepGameIndex);
                        break;
                    }
                }
            }

            {
                int lastIndex = listRankingTime.Count - 1;
                for (int i = lastIndex; i >= 0; i--)
                {
                    if (videoTime + time > listRankingTime[i])
                    {
                        mStepRankIndex = i + 1;
                        mStepRankIndex = Mathf.Clamp(mStepRankIndex, 0, lastIndex + 1);
                        Debug.Log("Live Class Resume: update rank step to: " + mStepRankIndex);
                        break;
                    }
                }
            }

            // Games before the recomputed ranking step are hidden, because their ranking time has
            // already passed.
            for (int i = 0; i < mStepRankIndex; i++)
            {
                listGame[i].SetActive(false);
            }
        }
    }

    DateTime timePause;
    DateTime timeCurrent;
    DateTime mTimeVideoStuck;
    double videoTime;
    double mCurrentVideoTime;

    /// <summary>
    /// Taps within 0.5 s of unscaled time of the last accepted tap are ignored. Example: a tap at
    /// 10.0 s blocks further taps until 10.5 s.
    /// </summary>
    private float m_PressDelay = 0.5f;
    private float m_LastPressTime;
    public void OnClickButtonTangHoa()
    {
        if (m_LastPressTime + m_PressDelay > Time.unscaledTime)
        {
            return;
        }
        m_LastPressTime = Time.unscaledTime;

        StartCoroutine(DelayTimeTangHoa());
    }

    /// <summary>
    /// Sends the react request and spawns the flower effect at once; the closing wait delays
    /// neither.
    /// </summary>
    IEnumerator DelayTimeTangHoa()
    {
        StartCoroutine(APIRequest.instance.ApiPushReact(HomeManager.token, HomeManager.instance.isBuildAndroidNative_IOS,
            HomeManager.profileid, LiveClassController.mIdTopicLiveClass));
        Instantiate(EffectHoa, this.gameObject.transform);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnClickItemVote()
    {
        Instantiate(ItemLike, ParentItemLike.transform);
    }

    /// <summary>
    /// Shows one ranking panel in two stages. When isShowEffectStar is set, stage one adds this
    /// game's score to the total and uploads it if a game id is set. It then shows 1, 2 or 3 stars
    /// with a voice clip for scores below 30, from 30 to below 70, and 70 or more; example: 45
    /// gives two stars 0.8 s apart. The leaderboard request starts next, and stage two fills names
    /// and avatars from its result.
    /// </summary>
    IEnumerator AddPanelRanking()
    {
        GameObject PanelXepHang = Instantiate(PanelXepHangPrefab, ParentUI.transform);
        if (HomeManager.instance.isShowEffectStar == true)
        {
            PanelXepHang.GetComponent<PanelXepHangLiveClass>().step1.SetActive(true);
            if(LiveClassController.GameIdLiveClass != 0)
            {
                scoreLiveClass = scoreLiveClass + LiveClassController.scroreLiveClass;
                // The upload sends the static game id, score and timeLiveClass as strings.
                // EndUpPoint only logs the outcome.
                StartCoroutine(APIRequest.instance.ApiUpPointLiveClass(HomeManager.profileid, HomeManager.token, LiveClassController.mIdTopicLiveClass,
                            LiveClassController.GameIdLiveClass.ToString(), LiveClassController.scroreLiveClass.ToString(), LiveClassController.timeLiveClass.ToString(), EndUpPoint));
                if(!HomeManager.instance.isBuildAndroidNative_IOS)
                    UsingFirebaseAnalytic.instance.UpPointLiveClass(LiveClassController.scroreLiveClass.ToString());
            }

            //kiem tra diem
            if (LiveClassController.scroreLiveClass < 30)
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[0];
                SoundManager.instance.fxSource.clip = GoodJob;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }
            else if (30 <= LiveClassController.scroreLiveClass && LiveClassController.scroreLiveClass < 70)
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[1];
                SoundManager.instance.fxSource.clip = Perfect;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[1].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[2];
                SoundManager.instance.fxSource.clip = Excelient;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[1].transform.GetChild(0).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[2].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        //Ranking game
        Coroutine rankingRequest = StartCoroutine(APIRequest.instance.ApiGetRankingGameLiveClass(LiveClassController.mIdTopicLiveClass, LiveClassController.GameIdLiveClass.ToString(), CallbackApiGetRankingLiveClass));

        // After 3 s, the first stage and every game child are hidden before the leaderboard
        // appears.
        yield return new WaitForSeconds(3f);
        PanelXepHang.GetComponent<PanelXepHangLiveClass>().step1.SetActive(false);
        foreach (Transform child in listGameObject.transform)
        {
            child.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);
        // The leaderboard shows once its request has ended, at the earliest about 3.5 s after it
        // started.
        yield return rankingRequest;
        PanelXepHang.GetComponent<PanelXepHangLiveClass>().step2.SetActive(true);
      
        // Entries fill panel slots by index, so the response must not hold more entries than the
        // panel has avatar and name slots. A null image leaves that avatar unchanged.
        for (int i = 0; i < APIRequest.instance.rankingLiveClass.data.Count; i++)
        {
            if(APIRequest.instance.rankingLiveClass.data[i].image != null)
            {
                HomeManager.instance.LoadImage(APIRequest.instance.rankingLiveClass.data[i].image, PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata[i]);
            }
            PanelXepHang.GetComponent<PanelXepHangLiveClass>().listTextName[i].text = APIRequest.instance.rankingLiveClass.data[i].name;
        }
        yield return new WaitForSeconds(2f);
        //TopScoreLiveClass
        for (int i = 0; i < PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata.Length; i++)
        {
            ListImgTopScore[i].GetComponent<Image>().sprite = PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata[i].GetComponent<Image>().sprite;
        }
        TopScore.SetActive(true);
        // Cleared so that a ranking after a game without EduMiniGame shows no stars and sends no
        // upload.
        HomeManager.instance.isShowEffectStar = false;
    }

    /// <summary>
    /// Both outcomes only log the server message.
    /// </summary>
    void EndUpPoint(bool result, string message)
    {
        if (result == true)
        {
            Debug.Log(message);
        }
        else
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// On success, each ranked user's image is also downloaded to a path made by appending the
    /// image string to persistentDataPath.
    /// </summary>
    void CallbackApiGetRankingLiveClass(bool callback)
    {
        if (callback)
        {
            for (int i = 0; i < APIRequest.instance.rankingLiveClass.data.Count; i++)
            {
                HomeManager.instance.downloadImage(APIRequest.instance.rankingLiveClass.data[i].image, Application.persistentDataPath + APIRequest.instance.rankingLiveClass.data[i].image, null);
            }
        }
    }

    /// <summary>
    /// Cancels the startup await and stops every repeating and pending Invoke on this component,
    /// including a scheduled stall check.
    /// </summary>
    private void OnDestroy()
    {
        UseCancellationTokenSource();
        CancelInvoke();
    }

    private void OnApplicationQuit()
    {
        UseCancellationTokenSource();
    }

    /// <summary>
    /// Cancels and disposes once. When quit is followed by destroy, the flag set by the first call
    /// makes the second call skip.
    /// </summary>
    void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
    
    /// <summary>
    /// Builds the first player and waits for PrepareTimeCountdown, which can take up to about 32 s
    /// across both URLs; the await is cancelled if this object is destroyed. On success the video
    /// seeks to the server's playingTime and plays. On failure the server error popup shows and
    /// isVideoReady stays false, so the schedule never runs.
    /// </summary>
    private async UniTaskVoid StartGameLiveClass()
    {
        btnPause.SetActive(false);
        // Clearing reactInfo makes the first poll in GetReactInfo start from the numReact count
        // shown here.
        APIRequest.instance.reactInfo = null;
        numberOfFlower = APIRequest.instance.dataGameLiveClass.data.info.numReact;
        textNumberOfFlower.text = numberOfFlower.ToString();
        if(!HomeManager.instance.isBuildAndroidNative_IOS)
        {
            HomeManager.instance.LoadImage(APIRequest.instance.userInfo.users[0].avatar, AvataUser);
        }
        else
        {
            HomeManager.instance.LoadImage(LiveClassController.mLinkAvatar, AvataUser);
        }
    
        if(!LiveClassController.mIsReplay)
        {
            ImgLive.SetActive(true);
        }

        mLoadingIcon.SetActive(true);
        mShadowBGVid.SetActive(true);

        VideoLiveClass = Instantiate(Video, VideoLiveClassParent.transform);
       
        // Child 2 shows the topic image as a cover until playback starts.
        HomeManager.instance.LoadImage(APIRequest.instance.dataGameLiveClass.data.info.imagePath, VideoLiveClass.transform.GetChild(2).gameObject);
        vp = VideoLiveClass.transform.GetChild(0).GetComponent<VideoPlayer>();
        vp.loopPointReached += EndVideo;
        VideoLiveClass.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OnClickShowBackTitle);

        bool prepairVideoSuccess = await PrepareTimeCountdown().WithCancellation(_cancellationTokenSource.Token);
        if (prepairVideoSuccess)
        {
            maxTimeVideo = vp.length;
            vp.time = double.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime);

            vp.Play();
            mLoadingIcon.SetActive(false);
            mShadowBGVid.SetActive(false);                       
            VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
            isVideoReady = true;
        }
        else
        {
            isShowErrorConnectServerWhenStart = true;
            mPopupFakeServerError.SetActive(true);
        }

        VideoLiveClass.transform.GetChild(0).GetComponent<RawImage>().enabled = true;

        // The schedule is built after isVideoReady is set but in the same synchronous run, so the
        // one-second tick never sees a ready video with empty lists. Game data is read by child
        // index, so data.games needs at least as many entries as listGameObject has children.
        for (int i = 0; i < listGameObject.transform.childCount; i++)
        {
            listAppearanceTime.Add(APIRequest.instance.dataGameLiveClass.data.games[i].appearanceTime);
            listGame.Add(listGameObject.transform.GetChild(i).gameObject);
            listRankingTime.Add(APIRequest.instance.dataGameLiveClass.data.games[i].rankingTime);

            // A game whose appearance or ranking second is before the start position is dropped by
            // removing index 0. Example: with playingTime 100 and appearance times 30, 90 and 150
            // in that order, the first two are each removed right after being added, which leaves
            // the third at index 0.
            if (APIRequest.instance.dataGameLiveClass.data.games[i].appearanceTime < int.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime) ||
                APIRequest.instance.dataGameLiveClass.data.games[i].rankingTime < int.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime))
            {
                listAppearanceTime.RemoveAt(0);                
                listRankingTime.RemoveAt(0);
                listGame.RemoveAt(0);
            }
        }
        OnClickShowBackTitle();
    }

    /// <summary>
    /// Pausing the player freezes its clock, which the stall check in Update then treats as a
    /// stall.
    /// </summary>
    void FakeVideoStuck()
    {
        vp.Pause();
    }

    /// <summary>
    /// Each call reports a stall and counts a reload. The first two calls in a row reload, first
    /// from videoPath and then from videoPath2; the third shows the error popup and stops the
    /// player. A successful prepare resets the count, so a later stall gets two fresh attempts.
    /// </summary>
    void OnVideoStucked()
    {
        if (mNumOfTryReloadWhilePlaying == 4 || popupErrorInternet.activeSelf)
        {
            //already had 4 times reported issue, so just skip report
            return;
        }
        UsingFirebaseAnalytic.instance.LiveClassVideoStuck();
        mNumOfTryReloadWhilePlaying++;
        if (mNumOfTryReloadWhilePlaying <= 2)
        {
            StartCoroutine(DetectVideoStuck());
        }
        else
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoDie();
            mPopupFakeServerError.SetActive(true);
            mLoadingIcon.SetActive(false);
            mLoadingTxt.SetActive(false);
            vp.Stop();
            // fake show Popup errors network to notify
        }
    }

    /// <summary>
    /// Replaces the player and waits a number of seconds read from remote config. If
    /// OnVideoPrepared has not set isVideoReady by then, the attempt is reported as failed and
    /// OnVideoStucked runs again; otherwise it is reported as a success.
    /// </summary>
    IEnumerator DetectVideoStuck()
    {
        mIsTryingReloadVid = true;
        Debug.Log("=== Video stucked, trying to creat new once");
        // The stalled player stays until a reload prepares; a reload that did not prepare is
        // dropped for the next one.
        if (!oldLiveClassObj)
        {
            oldLiveClassObj = VideoLiveClass;
        }
        else
        {
            Destroy(VideoLiveClass);
        }
        // Clearing readiness and the clock readings halts the schedule and the clock text until
        // the new player prepares.
        isVideoReady = false;
        mCheckVidTimer = 0;
        mPreviousVidTime = 0;
        VideoLiveClass = Instantiate(Video, VideoLiveClassParent.transform);
        VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
        vp = VideoLiveClass.transform.GetChild(0).GetComponent<VideoPlayer>();

        if (mNumOfTryReloadWhilePlaying == 1)
        {
            vp.url = (APIRequest.instance.dataGameLiveClass.data.info.videoPath);
        }
        else
        {
            vp.url = (APIRequest.instance.dataGameLiveClass.data.info.videoPath2);
        }

        // Starts from the video time saved when the stall was first seen. OnVideoPrepared later
        // moves it forward by the wall-clock time lost.
        vp.time = mCurrentVideoTime;
        vp.loopPointReached += EndVideo;
        VideoLiveClass.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OnClickShowBackTitle);
        maxTimeVideo = vp.length;
        
        if (!LiveClassController.mIsReplay)
        {
            ImgLive.SetActive(true);
        }

        // Play starts preparation, and prepareCompleted marks the reload as done.
        vp.prepareCompleted += OnVideoPrepared;
        vp.Play();

        VideoLiveClass.transform.GetChild(0).GetComponent<RawImage>().enabled = true;

        float limitRetryTime = (float) FirebaseRemoteConfig.GetValue("LiveClassLimitRetryTime").DoubleValue;
        yield return new WaitForSeconds(limitRetryTime);
        if(!isVideoReady)
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoStuckThenRetry(mNumOfTryReloadWhilePlaying, 0);
            vp.Stop();
            OnVideoStucked();
        }
        else
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoStuckThenRetry(mNumOfTryReloadWhilePlaying, 1);
        }
    }

    /// <summary>
    /// Drops the stalled player and cached assets, resets the reload count, then seeks forward by
    /// the real time since the stall was noticed. Example: a stall noticed at 120 s, with
    /// preparation ending 14 s later, resumes at 134 s.
    /// </summary>
    void OnVideoPrepared(VideoPlayer source)
    {
        Debug.Log("=== OnVideoPrepared Done");
        Destroy(oldLiveClassObj);
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
        VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
        isVideoReady = true;
        mIsTryingReloadVid = false;
        mNumOfTryReloadWhilePlaying = 0;

        TimeSpan timeDifference = DateTime.Now - mTimeVideoStuck;
        double offsetTime = timeDifference.TotalSeconds;
        double newTime = mCurrentVideoTime + offsetTime;
        vp.time = (float)newTime;

        mLoadingIcon.SetActive(false);
        mLoadingTxt.SetActive(false);
    }

    /// <summary>
    /// Clearing isVideoReady stops the schedule, the clock text and the stall check before the
    /// final panel appears.
    /// </summary>
    void EndVideo(UnityEngine.Video.VideoPlayer vp)
    {
        Debug.Log("Video End");
        isVideoReady = false;
        StartCoroutine(AddPanelFinalLiveClass());
    }

    /// <summary>
    /// Polls isPrepared once per second while the counter runs from 15 down to 0, so each URL gets
    /// up to 16 checks, about 16 s. A miss on videoPath stops the player and tries videoPath2 the
    /// same way. Returns whether the player ended prepared; a logged counter of -1 means that URL
    /// never prepared.
    /// </summary>
    private async UniTask<bool> PrepareTimeCountdown()
    {
        vp.url = (APIRequest.instance.dataGameLiveClass.data.info.videoPath);
        vp.Prepare();
        int triesLeft1st = 15;
        while (triesLeft1st >= 0)
        {
            if (vp.isPrepared == true)
            {
                break;
            }
            await UniTask.Delay(TimeSpan.FromSeconds(1));
            triesLeft1st--;
        }
        Debug.Log("===triesLeft1st val: " + triesLeft1st);
        if (vp.isPrepared == false)
        {
            vp.Stop();
            vp.url = (APIRequest.instance.dataGameLiveClass.data.info.videoPath2);
            vp.Prepare();
            int triesLeft2nd = 15;
            while (triesLeft2nd >= 0)
            {
                if (vp.isPrepared == true)
                {
                    break;
                }
                await UniTask.Delay(TimeSpan.FromSeconds(1));
                triesLeft2nd--;
            }
            Debug.Log("===triesLeft2nd val: " + triesLeft2nd);
        }

        if (vp.isPrepared == true)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The average divides the total by every game child, including games dropped at start because
    /// they were already past. Example: a total of 150 over 3 children gives 50, the middle cup.
    /// After 8 s the native build quits the app; otherwise the Game scene unloads.
    /// </summary>
    IEnumerator AddPanelFinalLiveClass()
    {
        var aveScoreLiveClass = scoreLiveClass / (listGameObject.transform.childCount);

        yield return new WaitForSeconds(1f);
        GameObject panelFinal = Instantiate(PanelFinalLiveClass, ParentUI.transform);
        if (aveScoreLiveClass < 30f)
        {
            panelFinal.GetComponent<PanelFinalLiveClass>().listCupFinal[0].SetActive(true);
        }
        else if (30f <=aveScoreLiveClass && aveScoreLiveClass < 70f)
        {
            panelFinal.GetComponent<PanelFinalLiveClass>().listCupFinal[1].SetActive(true);
        }
        else
        {
            panelFinal.GetComponent<PanelFinalLiveClass>().listCupFinal[2].SetActive(true);
        }
      
        yield return new WaitForSeconds(8f);
        if(HomeManager.instance.isBuildAndroidNative_IOS)
        {
            Application.Quit();
        }
        else
        {
            SceneManager.UnloadSceneAsync("Game").completed += UnloadSceneGameCompleted;
        }
    }

    /// <summary>
    /// Finds LiveClassController, a type separate from this class, among the children of the
    /// PopupRoot-tagged object, inactive ones included, and sets its banner flag.
    /// </summary>
    private void UnloadSceneGameCompleted(AsyncOperation operation) 
    {
        var popupRoot = GameObject.FindGameObjectWithTag("PopupRoot");
        var liveClassController = popupRoot.GetComponentInChildren<LiveClassController>(true);
        if (liveClassController) 
        {
            liveClassController._IsShowBannerUpgradeVIPUser = true;
        }
    }

    /// <summary>
    /// Called at start and by the video's overlay button.
    /// </summary>
    void OnClickShowBackTitle()
    {
        StartCoroutine(DelayTime());
    }

    /// <summary>
    /// Shows the topic name for 3 s. Each call starts its own coroutine.
    /// </summary>
    IEnumerator DelayTime()
    {
        TitlePause.SetActive(true);
        TextTitleLiveClass.text = APIRequest.instance.dataGameLiveClass.data.info.name;
        yield return new WaitForSeconds(3f);
        TitlePause.SetActive(false);
    }
    /// <summary>
    /// Polled every 10 s. Once a reply exists, its number is sent back; before any reply, a request
    /// goes out only while the flower count still equals the starting numReact.
    /// </summary>
    void GetReactInfo()
    {
        if (APIRequest.instance.reactInfo != null)
        {
            StartCoroutine(APIRequest.instance.ApiGetReactInfo(LiveClassController.mIdTopicLiveClass,
                        APIRequest.instance.reactInfo.data.number.ToString(), CallbackReactInfo));
        }
        else
        {
            if (numberOfFlower == APIRequest.instance.dataGameLiveClass.data.info.numReact)
            {
                StartCoroutine(APIRequest.instance.ApiGetReactInfo(LiveClassController.mIdTopicLiveClass,
                    numberOfFlower.ToString(), CallbackReactInfo));
            }
        }
          
    }

    void CallbackReactInfo(bool callback)
    {
        if(callback)
        {
            StartCoroutine(DelayTimeReactInfo());
        }
    }

    /// <summary>
    /// Spawns one like item for each name in the reply, 0.4 s apart, and raises the flower counter
    /// by one for each. An empty list does nothing.
    /// </summary>
    IEnumerator DelayTimeReactInfo()
    {
        if (APIRequest.instance.reactInfo.data.list.Count > 0)
        {
            for (int i = 0; i < APIRequest.instance.reactInfo.data.list.Count; i++)
            {
                Instantiate(ItemLike, ParentItemLike.transform).transform.GetChild(1).GetComponent<Text>().text = APIRequest.instance.reactInfo.data.list[i];
                yield return new WaitForSeconds(0.4f);
                numberOfFlower++;
                textNumberOfFlower.text = numberOfFlower.ToString();
            }
        }
      

    }
    /// <summary>
    /// Formats seconds as zero-padded minutes and seconds; minutes are not wrapped into hours.
    /// Example: 75.8 gives 01:15 and 3725 gives 62:05.
    /// </summary>
    string GetTimeMoveStr(double time)
    {
        int i = (int)(time / 60);
        int j = (int)(time % 60);
        string minute;
        string second;

        if (i < 10)
        {
            minute = "0" + i.ToString();
        }
        else
        {
            minute = i.ToString();
        }

        if (j < 10)
        {
            second = "0" + j.ToString();
        }
        else
        {
            second = j.ToString();
        }
        return minute + ":" + second;
    }

    /// <summary>
    /// Asks for confirmation. On leaving, the game step resets and the Game scene unloads, or the
    /// native build quits the app.
    /// </summary>
    public void OnClickBackLiveClass()
    {
        if(!HomeManager.instance.isBuildAndroidNative_IOS)
        {
            PopupManager.PopUpDialog("Hoàn thành bài học",
            "Con hãy hoàn thành bài học Live Class và có cơ hội nhận món quà tuyệt vời nhé!",
            "", "Rời đi", "Đã hiểu", PopupManager.DialogType.YesNoDialog, this.gameObject.transform, new PopupManager.dialogAnswer(() =>
            {
                mStepGameIndex = 0;
                UsingFirebaseAnalytic.instance.ClickBackLessonFromLiveClass();
                SceneManager.UnloadSceneAsync("Game").completed += UnloadSceneGameCompleted;
            }), null, null);
        }
        else
        {
            PopupManager.PopUpDialog("Hoàn thành bài học",
            "Con hãy hoàn thành bài học Live Class và có cơ hội nhận món quà tuyệt vời nhé!",
            "", "Rời đi", "Đã hiểu", PopupManager.DialogType.YesNoDialog, this.gameObject.transform, new PopupManager.dialogAnswer(() =>
            {
                Application.Quit();
            }), null, null);
        }
    }

    /// <summary>
    /// Sets both sliders to 1 and tweens them to 0 over maxTimeVideo seconds, ending when the first
    /// tween completes.
    /// </summary>
    IEnumerator WaittingProgress()
    {
        Debug.Log("MaxTime" + maxTimeVideo);
        Progress.SetActive(true);
        Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;

        tweenCountDown[0] = Progress.transform.GetChild(0).GetComponent<Slider>().DOValue(0, (float)maxTimeVideo);
        tweenCountDown[1] = Progress.transform.GetChild(1).GetComponent<Slider>().DOValue(0, (float)maxTimeVideo);
        yield return tweenCountDown[0].WaitForCompletion();
    }
}
