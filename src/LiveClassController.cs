/*
 * Drives a live-class list screen: it fetches the class list through APIRequest, builds one row
 * per entry, and opens a detail panel for a chosen row. From that panel it requests the class and
 * loads the Game scene on top of Home. Each load seeds a server clock from the response, and a
 * coroutine advances it every second. Update counts down to the next session of the one remembered
 * not-yet-started row, and the detail panel compares times against that clock. A list load must
 * come before any detail panel or class request, since the clock, the remembered row and the
 * chosen id all come from it. Row images come from a cache under the persistent data folder, or
 * are downloaded and saved there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO; 
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class LiveClassController : MonoBehaviour
{
    public GameObject TopicLiveClassParent;
    public GameObject ItemListLiveClassPrefab;
    public GameObject PanelDetailTopicLiveClassPrefab;
    public GameObject BgNotLiveClass;
    public GameObject popupUnlockVIPNow;
    public GameObject bannerUpgradeVIPNow;
    public AudioClip[] anouncementVoice;
    /// <summary>
    /// Seconds until the remembered row's next start. CalculatorTimeCountDown sets it, Update
    /// lowers it, and the back button resets it to 0. Because it is static, it outlives any one
    /// instance of this component and any reload of Home.
    /// </summary>
    [HideInInspector] public static float secondsCountDownLiveClass = 0;
    [HideInInspector] public static float scroreLiveClass;
    [HideInInspector] public static float timeLiveClass;
    [HideInInspector] public static int GameIdLiveClass;
    /// <summary>
    /// Id of the row whose detail panel was last opened. Update uses it to match the counting row,
    /// and OnClickLiveClass sends it in the class request.
    /// </summary>
    [HideInInspector] public static string mIdTopicLiveClass;
    [HideInInspector] public static string mLinkAvatar;
    [HideInInspector] public static bool mIsReplay;
    /// <summary>
    /// The most recently opened detail panel. A new instance is made on every open, and
    /// CallbackGetLiveClass destroys the one held here.
    /// </summary>
    private GameObject mPanelDetailTopicLiveClass;
    /// <summary>
    /// The last row built with DisableStatus in the latest load. If several rows are disabled, the
    /// last one overwrites the others, so only it gets the countdown and live switch in Update.
    /// </summary>
    private GameObject mItemListLiveClass;
    /// <summary>
    /// Server time that every detail-panel difference is measured against. It only moves while
    /// UpdateTimeServer runs.
    /// </summary>
    DateTime current_time_server;
    private Coroutine mUpdateTimeServer;
    private bool _isGetNewListLiveClass;
    private static bool _isShowBannerUpgradeVIPUser;
    
    /// <summary>
    /// These values are compared against the status field of each list entry and of each row.
    /// </summary>
    private const int DisableStatus = 0;
    private const int LivingStatus = 1;
    private const int ReplayAvailableStatus = 2;
    private const int ReplayUnavailableStatus = 3;
    
    /// <summary>
    /// Set by OnClickListInfoLiveClass. A value of 1 makes the list callback open the first row's
    /// detail right after building it; any other value does not.
    /// </summary>
    private int typeFollow = -1;

    [Header("BG Mid AUTUM")]
    public GameObject PanelPopUpPanelThongBao;
    public CanvasScaler canvas2;
    public Image mBgImage;
    public Sprite mMidAutumBg;
    public Text mTitleTxt;

    public void Start()
    {
        var theme = HomeManager.GetThemeEvent();
        if (!string.IsNullOrEmpty(theme) && theme == "mid_autumn")
        {
            mBgImage.sprite = mMidAutumBg;
            mTitleTxt.color = Color.white;
        }
    }
    
    /// <summary>
    /// Assigning true reloads the list with type 0 and clears the flag at once, so the getter reads
    /// false afterwards. Assigning false does nothing else.
    /// </summary>
    public bool _IsGetNewListLiveClass {
        get { return _isGetNewListLiveClass; }
        set { _isGetNewListLiveClass = value;
            if (_isGetNewListLiveClass)
            {
                _isGetNewListLiveClass = false;
                OnClickListInfoLiveClass(0);
            }
        }
    }
    
    /// <summary>
    /// Works as a one-shot trigger like the property above, but on a static field, so every
    /// instance shares the flag.
    /// </summary>
    public bool _IsShowBannerUpgradeVIPUser
    {
        get { return _isShowBannerUpgradeVIPUser; }
        set
        {
            _isShowBannerUpgradeVIPUser = value;
            if (_isShowBannerUpgradeVIPUser)
            {
                _isShowBannerUpgradeVIPUser = false;
                CheckConditionShowBannerUpgradeVIPUser();
            }
        }
    }

    void Update ()
    {
	    if (gameObject.activeSelf)
	    {
		    // It keeps ticking while at least one second is left.
		    if (secondsCountDownLiveClass >= 1)
		    {
			    secondsCountDownLiveClass -= Time.deltaTime;
			    // The row's live icon shows a mm:ss countdown only in the last 600 seconds; for
			    // example, 125.4 s shows "02:05". Before that, the row keeps the look it was built
			    // with.
			    if (secondsCountDownLiveClass <= 600)
			    {
				    if (mItemListLiveClass != null)
				    {
					    mItemListLiveClass.GetComponent<ItemTopicLiveClass>().IconLive.SetActive(true);
					    mItemListLiveClass.GetComponent<ItemTopicLiveClass>().IconLive.transform.GetChild(0).GetComponent<Text>().text = DisplayTime(secondsCountDownLiveClass);
				    }
				    // Only the open detail of the counting row follows its countdown.
				    if (mPanelDetailTopicLiveClass != null && mItemListLiveClass != null && mIdTopicLiveClass == mItemListLiveClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass)
				    {
					    if (mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().btnChuaDenGio.activeSelf)
					    {
						    mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().btnChuaDenGio.SetActive(false);
					    }
					    if (!mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnTime.activeSelf)
					    {
						    mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnTime.SetActive(true);
					    }
				    }
			    }
		    }
		    else
		    {
			    // Once under one second, the remembered row is switched to live status. The join
			    // button appears on the open panel when it is that row's. This branch runs every
			    // frame, including when no countdown was ever set.
			    if (mItemListLiveClass != null)
			    {
				    mItemListLiveClass.GetComponent<ItemTopicLiveClass>().status = LivingStatus;
				    if (mPanelDetailTopicLiveClass != null && mIdTopicLiveClass == mItemListLiveClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass)
				    {
					    mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnThamGiaLiveClass.SetActive(true);
				    }
				    mItemListLiveClass.GetComponent<ItemTopicLiveClass>().IconLive.transform.GetChild(0).GetComponent<Text>().text = "LIVE";
			    }
		    }
	    }
    }

    /// <summary>
    /// Skipped in the native build. Elsewhere, on resume while this panel is active and Game is not
    /// loaded, Home is reloaded, which rebuilds the screen; the static fields keep their values.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
	    if (HomeManager.instance.isBuildAndroidNative_IOS) return;
	    
	    if (pause) {
		    Debug.Log("PAUSE");
	    } else {
		    Debug.Log("CONTINUE");
		    
		    if (gameObject.activeSelf)
		    {
			    if (!SceneManager.GetSceneByName("Game").isLoaded)
			    {
				    SceneManager.LoadScene("Home");
			    }
		    }
	    }
    }
    
    /// <summary>
    /// Shows the loading overlay and this panel, and hides PanelUnit. It then requests the list for
    /// the first user id, and CallbackGetListInfoLiveClass handles the result. The setter above
    /// passes 0, so no detail opens by itself.
    /// </summary>
    public void OnClickListInfoLiveClass(int type) {
	    HomeManager.instance.Loadding1.SetActive(true);
	    gameObject.SetActive(true);
	    HomeManager.instance.PanelUnit.SetActive(false);
	    UsingFirebaseAnalytic.instance.ListTopicLiveClass();
	    typeFollow = type;
	    StartCoroutine(APIRequest.instance.ApiGetListInfoLiveClass(APIRequest.instance.userInfo.users[0].id.ToString(), CallbackGetListInfoLiveClass));
    }

    /// <summary>
    /// Popups are hidden on both outcomes. On failure, the screen goes back to PanelUnit and a
    /// localized network message pops up.
    /// </summary>
    void CallbackGetListInfoLiveClass(bool callback) {
	    PopupManager.HideAll();
	    if (callback) {
		    HomeManager.instance.Loadding1.SetActive(false);
		    if (HomeManager.instance.BtnLiveClass.activeSelf)
		    {
			    HomeManager.instance.BtnLiveClass.SetActive(false);
		    }
		    
		    if (TopicLiveClassParent.transform.childCount > 0)
		    {
			    foreach (Transform child in TopicLiveClassParent.transform)
			    {
				    Destroy(child.gameObject);
			    }
		    }

		    if (APIRequest.instance.dataListInfoLiveClass.data.Count > 0) {
			    // The server clock is taken from the first entry only. From then on,
			    // UpdateTimeServer advances it, and the device clock is never used. A reload
			    // replaces the ticker of the previous load.
			    current_time_server = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[0].current_time);
			    if (mUpdateTimeServer != null)
			    {
				    StopCoroutine(mUpdateTimeServer);
			    }
			    mUpdateTimeServer = StartCoroutine(UpdateTimeServer());
			    BgNotLiveClass.SetActive(false);
			    
			    for (int i = 0; i < APIRequest.instance.dataListInfoLiveClass.data.Count; i++)
			    {
				    GameObject pItemListLiveClass =  Instantiate(ItemListLiveClassPrefab, TopicLiveClassParent.transform);
				    ItemTopicLiveClass pItemTopicLive = pItemListLiveClass.GetComponent<ItemTopicLiveClass>();
				    // pItemListLiveClass is declared inside the loop body, so each lambda captures
				    // its own row, and each button opens the detail for that row.
				    pItemListLiveClass.GetComponent<Button>().onClick.AddListener(() => ShowPanelTopicDetailLiveClass(pItemListLiveClass));
				    pItemTopicLive.textTitle.text = APIRequest.instance.dataListInfoLiveClass.data[i].name;
				    pItemTopicLive.description = APIRequest.instance.dataListInfoLiveClass.data[i].description;
				    pItemTopicLive.status = APIRequest.instance.dataListInfoLiveClass.data[i].status;
				    pItemTopicLive.liveIndex = APIRequest.instance.dataListInfoLiveClass.data[i].live_index;
				    pItemTopicLive.idTopicLiveClass = APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString();
				    pItemTopicLive.timeStart1 = APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st;
				    pItemTopicLive.timeStart2 = APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd;
				    pItemTopicLive.timeEnd1 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_1st;
				    pItemTopicLive.timeEnd2 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_2nd;
				    //Load Image Title
				    LoadImage(APIRequest.instance.dataListInfoLiveClass.data[i].imagePath, pItemTopicLive.ImgTitle);
				    
				    //Set Time Start and Time End
				    DateTime mTimeStart1 = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st);
				    // Convert.ToDateTime parses with the current culture. A malformed string
				    // throws, which ends the callback before the later rows are built.
				    DateTime mTimeStart2 = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd);
				    // Each status gets its own look: disabled rows get times, a countdown and a
				    // white background; live rows get times, a blue background and the live icon;
				    // rows with no replay get gift count and stars; rows with a replay get the
				    // notify group. Any other status adds nothing.
				    switch (pItemTopicLive.status)
				    {
					    case DisableStatus:
						    if (pItemTopicLive.liveIndex == 1)
						    {
							    // liveIndex picks which start the countdown targets. The server
							    // clock is turned into text and parsed back, so this relies on the
							    // culture round-tripping its own format. A liveIndex other than 1
							    // or 2 leaves the countdown unchanged.
							    CalculatorTimeCountDown(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st, current_time_server.ToString());
						    }
						    else if (pItemTopicLive.liveIndex == 2)
						    {
							    CalculatorTimeCountDown(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd, current_time_server.ToString());
						    }

						    pItemTopicLive.groupTime.SetActive(true);
						    // Children 2 and 3 of groupTime hold the two start times as HH:mm. The
						    // detail panel later copies these texts into its time lines.
						    pItemTopicLive.groupTime.transform.GetChild(2).GetComponent<Text>().text = mTimeStart1.ToString("HH:mm");
						    pItemTopicLive.groupTime.transform.GetChild(3).GetComponent<Text>().text = mTimeStart2.ToString("HH:mm");
						    pItemTopicLive.Bg.GetComponent<ProceduralImage>().color = new Color32(255, 255, 255, 255);
						    mItemListLiveClass = pItemListLiveClass;
						    break;
					    case LivingStatus:
						    pItemTopicLive.groupTime.SetActive(true);
						    pItemTopicLive.groupTime.transform.GetChild(2).GetComponent<Text>().text = mTimeStart1.ToString("HH:mm");
						    pItemTopicLive.groupTime.transform.GetChild(3).GetComponent<Text>().text = mTimeStart2.ToString("HH:mm");
						    pItemTopicLive.Bg.GetComponent<ProceduralImage>().color = new Color32(0, 196, 251, 255);
						    pItemTopicLive.IconLive.SetActive(true);
						    break;
					    case ReplayUnavailableStatus:
						    pItemTopicLive.groupScore.SetActive(true);
						    //Score Gift tren banner
						    pItemTopicLive.groupScore.transform.GetChild(0).GetComponent<Text>().text = APIRequest.instance.dataListInfoLiveClass.data[i].num_gift.ToString("N0").Replace(",", ".");
						    //Star tren banner
						    if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.liveClassInfo != null && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints.ContainsKey(APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()))
						    {
							    // Stars come from the user's average points for this id: below 30
							    // gives one, 30 up to under 70 gives two, and 70 and above gives
							    // three, so 45 gives two. With no profile data or no entry for the
							    // id, no star is lit.
							    if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] < 30)
							    {
								    pItemTopicLive.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
							    }
							    else if (30 <= APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] &&
							             APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] < 70)
							    {
								    pItemTopicLive.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
								    pItemTopicLive.listStar[1].transform.GetChild(0).gameObject.SetActive(true);
							    }
							    else
							    {
								    pItemTopicLive.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
								    pItemTopicLive.listStar[1].transform.GetChild(0).gameObject.SetActive(true);
								    pItemTopicLive.listStar[2].transform.GetChild(0).gameObject.SetActive(true);
							    }
						    }
						    break;
					    case ReplayAvailableStatus:
						    pItemTopicLive.groupNotify.SetActive(true);
						    break;
				    }

				    // Runs while building the first row, after its fields are set, so the detail
				    // panel can already read the row and the seeded clock.
				    if (i == 0 && typeFollow == 1)
				    {
					    ShowPanelTopicDetailLiveClass(pItemListLiveClass);
				    }
			    }
		    }
		    else {
			    // With an empty list, no clock is seeded and any earlier ticker keeps running.
			    BgNotLiveClass.SetActive(true);
		    }
	    }
	    else {
		    HomeManager.instance.Loadding1.SetActive(false);
    
		    HomeManager.instance.PanelUnit.SetActive(true);
		    gameObject.SetActive(false);
    
		    GameObject pobjPanelPopUpThongBao = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
		    pobjPanelPopUpThongBao.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
		    pobjPanelPopUpThongBao.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
	    }
    }

    /// <summary>
    /// The access check runs first, and a refusal only shows the VIP unlock popup. Otherwise the
    /// background music is paused, and the title, description and image are copied from the row
    /// into a new panel. The panel's time lines are then filled by status and liveIndex.
    /// </summary>
    public void ShowPanelTopicDetailLiveClass(GameObject pItemListClass) {
	    if (!CheckConditionOpenDetailLiveClass(pItemListClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass, pItemListClass.GetComponent<ItemTopicLiveClass>().status))
	    {
		    Instantiate(popupUnlockVIPNow, transform);
		    return;
	    }
	    SoundManager.instance.PauseIsPlayMusicBackGround(true);
	    HomeManager.instance.Loadding1.SetActive(true);
	    mPanelDetailTopicLiveClass = Instantiate(PanelDetailTopicLiveClassPrefab, transform);
	    PanelDetailTopicLiveClass pPanelDetailTopicLiveClass = mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>();
	    pPanelDetailTopicLiveClass.Title.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().textTitle.text;
	    pPanelDetailTopicLiveClass.Description.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().description;
	    pPanelDetailTopicLiveClass.BgImgContent.GetComponent<Image>().sprite = pItemListClass.GetComponent<ItemTopicLiveClass>().ImgTitle.GetComponent<ProceduralImage>().sprite;
	    mIdTopicLiveClass = pItemListClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass;
	    // Assigned only in the liveIndex 2 branch of the disabled case, and read only there.
	    TimeSpan differenceTimeStart2;
	    switch (pItemListClass.GetComponent<ItemTopicLiveClass>().status) {
		    case DisableStatus: {
			    if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 1)
			    {
				    pPanelDetailTopicLiveClass.PhatTrucTiep.SetActive(true);
				    TimeSpan differenceTimeStart1 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeStart1) - current_time_server;
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteTime;
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteTime;
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().SetNativeSize();
				    // For example, a start at 10:00:00 and a server time of 09:55:00 give 300 s,
				    // so this branch applies. A gap of exactly 600 s, or a start already reached,
				    // matches neither branch, and the lines keep the prefab's text.
				    if (differenceTimeStart1.TotalSeconds > 0 && differenceTimeStart1.TotalSeconds < 600)
				    {
					    //la lan 1
					    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().text = "Sắp diễn ra";
					    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
					    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
					    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
					    
					    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
					    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
					    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
					    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    }
				    else if (differenceTimeStart1.TotalSeconds > 600)
				    {
					    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().text = "Khung giờ thứ nhất";
					    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
					    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
					    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
					    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().text = "Khung giờ thứ hai";
					    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
					    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
					    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
					    
					    pPanelDetailTopicLiveClass.btnChuaDenGio.SetActive(true);
					    // anouncementVoice needs at least two clips: index 0 plays for the first
					    // slot and index 1 for the second.
					    pPanelDetailTopicLiveClass.btnChuaDenGio.GetComponent<AudioSource>().clip = anouncementVoice[0];
					    pPanelDetailTopicLiveClass.btnChuaDenGio.GetComponent<AudioSource>().Play();
				    }
			    }
			    else if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 2)
			    {
				    // With liveIndex 2, the first slot is shown as past and the second in red as
				    // upcoming. The button and voice are added only when more than 600 s remain.
				    differenceTimeStart2 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeStart2) - current_time_server;
				    pPanelDetailTopicLiveClass.PhatTrucTiep.SetActive(true);
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteTime;
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteTime;
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().text = "Đã diễn ra";
				    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
				    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().text = "Sắp diễn ra";
				    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
				    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
				    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
				    if (differenceTimeStart2.TotalSeconds > 600)
				    {
					    pPanelDetailTopicLiveClass.btnChuaDenGio.SetActive(true);
					    pPanelDetailTopicLiveClass.btnChuaDenGio.GetComponent<AudioSource>().clip = anouncementVoice[1];
					    pPanelDetailTopicLiveClass.btnChuaDenGio.GetComponent<AudioSource>().Play();
				    }
			    }
			    
			    break;
		    }
		    // In both slots the join button is hidden when less than 60 s remain before that
		    // slot's end. For example, an end at 11:00:00 and a server time of 10:59:30 give 30 s,
		    // so it is hidden.
		    case LivingStatus: {
			    pPanelDetailTopicLiveClass.ImageLive.SetActive(true);
			    if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 1)
			    {
				    pPanelDetailTopicLiveClass.PhatTrucTiep.SetActive(true);
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteLive;
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteTime;
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().text = "Đang phát trực tiếp";
				    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
				    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
				    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
				    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
				    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
				    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    TimeSpan subTimeEnd1 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeEnd1) - current_time_server;
				    if (subTimeEnd1.TotalSeconds < 60)
				    {
					    pPanelDetailTopicLiveClass.BtnThamGiaLiveClass.SetActive(false);
				    }
				    else
				    {
					    pPanelDetailTopicLiveClass.BtnThamGiaLiveClass.SetActive(true);
				    }
			    }
			    else if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 2)
			    {
				    pPanelDetailTopicLiveClass.PhatTrucTiep.SetActive(true);
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteTime;
				    pPanelDetailTopicLiveClass.ImgLine1.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().sprite = pPanelDetailTopicLiveClass.SpriteLive;
				    pPanelDetailTopicLiveClass.ImgLine2.GetComponent<Image>().SetNativeSize();
				    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().text = "Đã diễn ra";
				    pPanelDetailTopicLiveClass.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
				    pPanelDetailTopicLiveClass.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
				    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().text = "Đang phát trực tiếp";
				    pPanelDetailTopicLiveClass.TextLine2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
				    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
				    pPanelDetailTopicLiveClass.TextTimeline2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
				    TimeSpan subTimeEnd2 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeEnd2) - current_time_server;
				    if (subTimeEnd2.TotalSeconds < 60)
				    {
					    pPanelDetailTopicLiveClass.BtnThamGiaLiveClass.SetActive(false);
				    }
				    else
				    {
					    pPanelDetailTopicLiveClass.BtnThamGiaLiveClass.SetActive(true);
				    }
			    }

			    break;
		    }
		    // Both replay statuses show the same PhatLai group here.
		    case ReplayUnavailableStatus: {
			    pPanelDetailTopicLiveClass.PhatLai.SetActive(true);
			    break;
		    }
		    case ReplayAvailableStatus: {
			    pPanelDetailTopicLiveClass.PhatLai.SetActive(true);
			    break;
		    }
	    }
	    UsingFirebaseAnalytic.instance.LiveClassDetail(mIdTopicLiveClass);
	    HomeManager.instance.Loadding1.SetActive(false);
	    return;
    }

    /// <summary>
    /// Users with vipDay above 0 may open any row. Other users may open disabled and live rows, and
    /// only one replay row: the one with the smallest gap from its entry's current_time to its
    /// end_time_2nd, in hours. Any other status is refused.
    /// </summary>
    private bool CheckConditionOpenDetailLiveClass(string idLiveClass, int statusLiveClass)
    {
	    if (HomeManager.vipDay <= 0)
	    {
		    if (statusLiveClass == DisableStatus || statusLiveClass == LivingStatus)
		    {
			    return true;
		    }
		    else if (statusLiveClass == ReplayAvailableStatus || statusLiveClass == ReplayUnavailableStatus)
		    {
			    Dictionary<string, double> dictionaryCondition = new Dictionary<string, double>();
			    // Each entry uses its own current_time, not the ticking server clock. Entries
			    // missing either time are skipped, and if none are left, every replay row is
			    // refused.
			    for (int i = 0; i < APIRequest.instance.dataListInfoLiveClass.data.Count; i++)
			    {
				    int pStatus = APIRequest.instance.dataListInfoLiveClass.data[i].status;
				    if (pStatus == ReplayAvailableStatus || pStatus == ReplayUnavailableStatus)
				    {
					    int pIdTopicLiveClass = APIRequest.instance.dataListInfoLiveClass.data[i].id;
					    string pCurrentTimeServer = APIRequest.instance.dataListInfoLiveClass.data[i].current_time;
					    string pTimeEnd2 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_2nd;

					    if (!string.IsNullOrEmpty(pCurrentTimeServer) && !string.IsNullOrEmpty(pTimeEnd2))
					    {
						    DateTime timeNow = Convert.ToDateTime(pCurrentTimeServer);
						    DateTime timeReplayEnd = Convert.ToDateTime(pTimeEnd2);
						    TimeSpan subTimeReplayEndWithTimeNow = timeNow - timeReplayEnd;
						    double subHourReplayEndWithTimeNow = subTimeReplayEndWithTimeNow.TotalHours;
						    // Dictionary.Add throws if two replay entries share an id.
						    dictionaryCondition.Add(pIdTopicLiveClass.ToString(), subHourReplayEndWithTimeNow);
					    }
				    }
			    }

			    if (dictionaryCondition.Count > 0)
			    {
				    // A row that ended 2 h ago has value 2 and one that ended 26 h ago has 26, so
				    // only the first may open. OrderBy is stable, so on a tie the earlier entry in
				    // the list wins.
				    var findKeyMinTimeSubHour = dictionaryCondition.OrderBy(x => x.Value).First().Key;
				    if (findKeyMinTimeSubHour.Equals(idLiveClass))
				    {
					    return true;
				    }
			    }
		    }
		    return false;
	    }
	    return true;
    }

    /// <summary>
    /// Stores the mode in the static mIsReplay and requests the class for mIdTopicLiveClass, so a
    /// detail panel must have been opened before. The native build writes a debug line instead of
    /// the analytics event.
    /// </summary>
    public void OnClickLiveClass(bool isReplay) {
	    mIsReplay = isReplay;
	    HomeManager.instance.Loadding1.SetActive(true);
	    if (HomeManager.instance.isBuildAndroidNative_IOS) {
		    Debug.Log(isReplay + "\t" + mIdTopicLiveClass + "\t" + HomeManager.profileid);
	    }
	    else {
		    if (mIsReplay)
		    {
			    UsingFirebaseAnalytic.instance.PlayLiveClass("VOD");
		    }
		    else
		    {
			    UsingFirebaseAnalytic.instance.PlayLiveClass("LIVE");
		    }
	    }
	    
	    StartCoroutine(APIRequest.instance.ApiGetLiveClass(mIdTopicLiveClass, CallbackGetLiveClass));
    }
    
    /// <summary>
    /// The detail panel is destroyed on both outcomes. On success, Game loads additively while this
    /// screen's scene stays loaded, which is the case OnApplicationPause checks. Failure returns to
    /// PanelUnit with the network message.
    /// </summary>
    void CallbackGetLiveClass(bool callback) {
	    if (mPanelDetailTopicLiveClass)
	    {
		    Destroy(mPanelDetailTopicLiveClass);
	    }
	    if (callback) {
		    HomeManager.instance.Loadding1.SetActive(false);
		    HomeManager.instance.PanelHome.SetActive(false);
		    SceneManager.LoadScene("Game",LoadSceneMode.Additive);
	    }
	    else {
		    HomeManager.instance.Loadding1.SetActive(false);
    
		    HomeManager.instance.PanelUnit.SetActive(true);
		    gameObject.SetActive(false);
    
		    GameObject pobjPanelPopUpThongBao = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
		    pobjPanelPopUpThongBao.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
		    pobjPanelPopUpThongBao.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
	    }
    }

    /// <summary>
    /// PanelHome is shown first. Users without VIP days get the upgrade banner, and the others get
    /// a fresh list through the property setter.
    /// </summary>
    private void CheckConditionShowBannerUpgradeVIPUser()
    {
	    HomeManager.instance.PanelHome.SetActive(true);
	    if (HomeManager.vipDay <= 0)
	    {
		    Instantiate(bannerUpgradeVIPNow, transform);
	    }
	    else
	    {
		    _IsGetNewListLiveClass = true;
	    }
    }

    /// <summary>
    /// Adds one second per WaitForSeconds(1f), which runs on scaled time. Unity stops coroutines
    /// when this object is deactivated, so while the panel is hidden the clock stops until the next
    /// load starts it again.
    /// </summary>
    IEnumerator UpdateTimeServer() {
	    while (true) {
		    current_time_server = current_time_server.AddSeconds(1);
		    yield return new WaitForSeconds(1f);
	    }
    }
    
    /// <summary>
    /// A start of 20:00:00 with a current time of 19:50:30 gives 570 s, and Update then shows
    /// "09:30". A start already passed gives a negative value, so Update marks the row live on the
    /// next frame.
    /// </summary>
    void CalculatorTimeCountDown(string pTimeStart, string pTimeCureent) {
	    DateTime timeNow = Convert.ToDateTime(pTimeCureent);
	    secondsCountDownLiveClass = (float) (Convert.ToDateTime(pTimeStart) - timeNow).TotalSeconds;
    }

    public void OnClickBackPanelListLiveClass()
    {
	    // Cleared before Home reloads, so the next screen does not continue an old countdown.
	    secondsCountDownLiveClass = 0;
	    SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// The cache path is built from urlImg as given, before any domain is added. An image is read
    /// from the cache if the file exists, and downloaded otherwise.
    /// </summary>
    public void LoadImage(string urlImg, GameObject target) {
	    string pPath = Application.persistentDataPath + "/" + urlImg;
	    // The server path or address is appended to the data folder after a separator. Paths that
	    // resolve outside it, such as ones climbing with "..", are refused before any download or read.
	    if (!IsInsideFolder(pPath, Application.persistentDataPath))
	    {
		    Debug.LogWarning("Image path is outside the data folder: " + urlImg);
		    return;
	    }
	    if (!urlImg.Contains("https://"))
	    {
		    if (HomeManager.instance.isBuildAndroidNative_IOS)
		    {
			    urlImg = LocalPathUtils.domainSollabex + urlImg;
		    }
		    else
		    { 
			    urlImg = LocalPathUtils.domain + urlImg;
		    }
	    }
    
	    if (!File.Exists(pPath)) {
		    downloadImage(urlImg, pPath, target);
		    return;
	    }

	    if (target != null)
	    {
		    byte[] bytes = File.ReadAllBytes(pPath);
		    // LoadImage resizes the texture to the decoded image, so the 8x8 size is only a
		    // starting value. Cached images get a bottom-left pivot and one pixel per unit, unlike
		    // downloaded ones.
		    Texture2D tex = new Texture2D(8, 8);
		    tex.LoadImage(bytes);
		    Sprite sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero, 1);
		    target.GetComponent<Image>().sprite = sprite;
	    }
    }

    public void downloadImage(string url, string pathToSaveImage, GameObject target) {
	    WWW www = new WWW(url);
	    StartCoroutine(_downloadImage(www, pathToSaveImage, target));
    }

    /// <summary>
    /// The image is disabled while the download result is applied. On an error it stays disabled
    /// and no file is written.
    /// </summary>
    IEnumerator _downloadImage(WWW www, string savePath, GameObject target) {

	    yield return www;
    
	    // A row destroyed by a reload while downloading compares equal to null in Unity, so its
	    // image is skipped.
	    if (target != null)
	    {
		    target.GetComponent<Image>().enabled = false;
	    }

	    if (string.IsNullOrEmpty(www.error)) {
		    Debug.Log("Success");
		    bool saved = saveImage(savePath, www.bytes);
		    if (target != null)
		    {
			    // The bytes are re-read from disk; if saving failed, the downloaded bytes are used.
			    byte[] image = saved ? loadImage(savePath) : www.bytes;
			    Texture2D tex = new Texture2D(2, 2);
			    tex.LoadImage(image);
			    // Downloaded images get a centered pivot.
			    Sprite sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.one / 2);
			    target.GetComponent<Image>().sprite = sprite;
			    target.GetComponent<Image>().enabled = true;
		    }
	    } else {
		    Debug.Log("Error: " + www.error);
	    }
    }

    /// <summary>
    /// Both paths are resolved to full paths, and the base gets exactly one trailing separator, so
    /// a sibling such as "/data/app2" is not counted inside "/data/app". For example,
    /// "/data/app/../x.png" resolves to "/data/x.png" and returns false. The comparison is ordinal
    /// and case-sensitive. Any error while resolving, such as invalid path characters, also returns
    /// false.
    /// </summary>
    private static bool IsInsideFolder(string path, string baseFolder)
    {
	    try
	    {
		    string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		    string fullPath = Path.GetFullPath(path);
		    return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
	    }
	    catch (Exception)
	    {
		    return false;
	    }
    }

    /// <summary>
    /// Checks the path again, creates the missing folder, then writes the bytes. A refused path or
    /// a failed write returns false, and the caller then uses the downloaded bytes directly.
    /// </summary>
    bool saveImage(string path, byte[] imageBytes) {
	    if (!IsInsideFolder(path, Application.persistentDataPath))
	    {
		    Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
		    return false;
	    }
	    if (!Directory.Exists(Path.GetDirectoryName(path)))
	    {
		    Directory.CreateDirectory(Path.GetDirectoryName(path));
	    }

	    try
	    {
		    File.WriteAllBytes(path, imageBytes);
		    return true;
	    }
	    catch (Exception e)
	    {
		    Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
		    Debug.LogWarning("Error: " + e.Message);
		    return false;
	    }
    }

    /// <summary>
    /// Returns null when the folder or file is missing or the read fails; otherwise it returns the
    /// file's bytes.
    /// </summary>
    byte[] loadImage(string path)
    {
	    byte[] dataByte = null;

	    //Check if directory exists
	    if (!Directory.Exists(Path.GetDirectoryName(path)))
	    {
		    Debug.LogWarning("Directory does not exist");
		    return null;
	    }

	    //Check if a file exists
	    if (!File.Exists(path))
	    {
		    Debug.Log("File does not exist");
		    return null;
	    }

	    try
	    {
		    dataByte = File.ReadAllBytes(path);
		    Debug.Log("Loaded Data from: " + path.Replace("/", "\\"));
	    }
	    catch (Exception e)
	    {
		    Debug.LogWarning("Failed To Load Data from: " + path.Replace("/", "\\"));
		    Debug.LogWarning("Error: " + e.Message);
	    }

	    return dataByte;
    }
    
    /// <summary>
    /// Whole minutes and whole seconds, each padded to two digits. 605.7 gives "10:05", and 6000
    /// gives "100:00", since minutes are not capped.
    /// </summary>
    public string DisplayTime(float timeToDisplay) {
	    float minutes = Mathf.FloorToInt(timeToDisplay / 60);
	    float seconds = Mathf.FloorToInt(timeToDisplay % 60);
	    return string.Format("{0:00}:{1:00}", minutes, seconds);	
    }
}
