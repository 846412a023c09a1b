using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Singleton of the Home scene: loads the account and the roadmap of the chosen level from the
/// server, builds the level list, the unit cards and their lesson buttons, opens a lesson's parts
/// and a part's games (the Game scene is loaded over Home), and takes the part's end: scores,
/// upload, the next part or the lesson's sticker reward. It also opens the Home panels (sticker
/// book, parent account and its screens, live classes) and loads and caches server images.
/// </summary>
public class HomeManager : MonoBehaviour
{
    public static HomeManager instance;

    public static int idLevel;
    public static int idUnit;
    public static int idLesson;
    public static int idPart;
    public static int idStep;
    public static int indexMoveBackPart;
    public static int mTypeLesson;
    public static int level;
    public static int vipDay;
    public static bool checkParentGate;
    public static string userId = "-1";
    public static string deviceId = "";
    public static string token = "";
    public static string profileid = "";

    private const string KeyTotalLesson = "DicTotalLesson";
    private const string KeyTotalPart = "DicTotalPart";

    [Header("Panels")]
    public GameObject Loadding1;
    public GameObject canvas2;
    public GameObject PanelHome;
    public GameObject PanelUnit;
    public GameObject PanelPart;
    public GameObject PanelSticker;
    public GameObject BtnLiveClass;
    public GameObject popupJoinLiveClassNow;
    public GameObject PanelInfoParent;
    public GameObject PanelLevelDetail;
    public GameObject PanelLearningOutcome;
    public GameObject PanelKetNoiGiaoVien;
    public GameObject PanelCauHoiThuongGap;

    [Header("Prefabs")]
    public GameObject PanelPopUpPanelThongBao;
    public GameObject PanelPopUpUserFree;
    public GameObject PanelPopUpUserFreeThai;
    public GameObject popupQuyenTruyCapMicro;
    public GameObject PanelAddSticker;
    public GameObject levelPrefab;
    public GameObject itemLevelPrefab;
    public GameObject unitPrefab;
    public GameObject lessonSlotPrefab;
    public GameObject lessonPrefab;
    public GameObject partPrefab;

    [Header("Content parents")]
    public Transform levelParent;
    public Transform itemLevelParent;
    public Transform unitParent;
    public Transform partParent;

    [Header("Settings")]
    public string textUnLockUnitHocTrongTuan;
    public bool isReview;
    public bool isBuildAndroidNative_IOS;
    public bool mIsWin7_Build;

    [Header("Runtime")]
    public bool isBackHome;
    public bool isShowEffectStar;
    public bool isStartPartNew;
    public bool isClickPart;
    public int indexPart;
    public int idTopic;
    public string urlSticker;
    public string part_Code;
    public string IdlessonFinished;
    public DateTime timeStartStep;
    public List<GameObject> listLesson = new List<GameObject>();
    public Dictionary<string, string> dicTotalLesson = new Dictionary<string, string>();
    public Dictionary<string, string> dicTotalPart = new Dictionary<string, string>();

    private readonly List<Home_Part> partButtons = new List<Home_Part>();

    void Awake()
    {
        instance = this;
        dicTotalLesson = LoadScores(KeyTotalLesson);
        dicTotalPart = LoadScores(KeyTotalPart);
    }

    void Start()
    {
        userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        deviceId = SystemInfo.deviceUniqueIdentifier;
        // VIP days come only from the server's user info; until it answers the user is not VIP.
        vipDay = 0;
        StartCoroutine(LoadHome());
    }

    /// <summary>
    /// The active seasonal theme from the server config key THEME_EVENT ("mid_autumn"), or null.
    /// </summary>
    public static string GetThemeEvent()
    {
        if (APIRequest.instance == null || APIRequest.instance.dataConfig == null
            || APIRequest.instance.dataConfig.data == null || APIRequest.instance.dataConfig.data.configs == null)
        {
            return null;
        }

        foreach (NodeConfig config in APIRequest.instance.dataConfig.data.configs)
        {
            if (config != null && config.key == "THEME_EVENT")
            {
                return config.value;
            }
        }

        return null;
    }

    /// <summary>
    /// True when the server's user info gave VIP days.
    /// </summary>
    public bool checkVipDay
    {
        get { return vipDay > 0; }
    }

    /// <summary>
    /// Setting _StartUpPoint to true ends the current part (see FinishPart); nothing reads it.
    /// </summary>
    public bool _StartUpPoint
    {
        set
        {
            if (value)
            {
                FinishPart();
            }
        }
    }

    private IEnumerator LoadHome()
    {
        APIRequest api = APIRequest.instance;
        Loadding1.SetActive(true);

        bool ok = false;
        yield return api.ApiGetUserInfo(userId, token, r => ok = r);
        if (ok)
        {
            vipDay = api.userInfo.info.days_vip;
            profileid = api.userInfo.users[0].id.ToString();
            PlayerPrefs.SetString("Gender", api.userInfo.users[0].gender.ToString());
        }

        yield return api.ApiGetProfile(profileid, token, null);
        yield return api.ApiGetConfig(null);
        yield return api.ApiGetLevels(token, null);

        HomeLevel chosen = ChosenLevel();
        if (chosen != null)
        {
            idLevel = chosen.id;
            level = chosen.number > 0 ? chosen.number : api.dataHome.data.IndexOf(chosen) + 1;
        }
        else
        {
            idLevel = PlayerPrefs.GetInt("LevelId", 0);
            int number;
            level = int.TryParse(PlayerPrefs.GetString("TextLevel", ""), out number) ? number : 1;
        }

        bool unitsOk = false;
        yield return api.ApiGetUnits(idLevel, token, r => unitsOk = r);
        yield return api.ApiGetStickerTopics(token, null);
        yield return api.ApiGetTuDongAm(null);
        if (!PopupJoinLiveClassNow.interaction)
        {
            // The join-now popup shows while the first listed class is live (status 1).
            yield return api.ApiGetListInfoLiveClass(profileid,
                r => popupJoinLiveClassNow.SetActive(r && api.dataListInfoLiveClass.data.Count > 0 && api.dataListInfoLiveClass.data[0].status == 1));
        }

        BuildLevels();
        if (unitsOk)
        {
            BuildRoadmap();
        }
        else
        {
            ShowMessage("message/networkDisconnected");
        }

        Loadding1.SetActive(false);
    }

    /// <summary>
    /// The level saved by Home_Level.OnClickButtonLevel ("LevelId", else the number in "TextLevel"),
    /// or the first level.
    /// </summary>
    private HomeLevel ChosenLevel()
    {
        List<HomeLevel> levels = APIRequest.instance.dataHome.data;
        if (levels == null || levels.Count == 0)
        {
            return null;
        }

        int savedId = PlayerPrefs.GetInt("LevelId", -1);
        HomeLevel chosen = levels.Find(l => l != null && l.id == savedId);
        int number;
        if (chosen == null && int.TryParse(PlayerPrefs.GetString("TextLevel", ""), out number))
        {
            chosen = levels.Find(l => l != null && l.number == number);
        }

        return chosen ?? levels.Find(l => l != null);
    }

    private void BuildLevels()
    {
        if (levelPrefab == null || levelParent == null)
        {
            return;
        }

        foreach (HomeLevel item in APIRequest.instance.dataHome.data)
        {
            if (item == null)
            {
                continue;
            }

            Home_Level homeLevel = Instantiate(levelPrefab, levelParent).GetComponent<Home_Level>();
            homeLevel.id = item.id;
            homeLevel.levelId = item.number;
            SetText(homeLevel.txtNameLevel, item.name);
            SetText(homeLevel.numberVoca, item.vocabulary.ToString());
            SetText(homeLevel.numberSten, item.sentence.ToString());
            SetText(homeLevel.numberVocaInDetail, item.vocabulary.ToString());
            SetText(homeLevel.numberStenInDetail, item.sentence.ToString());
        }
    }

    /// <summary>
    /// One unit card per unit (its lessons go under its child "Lessons", or the card itself), each
    /// lesson in a slot of its own: Card/Lessons/Slot/LessonButton. The buttons are listed in
    /// listLesson in roadmap order, with one level-detail item each, and get their stars.
    /// </summary>
    private void BuildRoadmap()
    {
        listLesson.Clear();
        List<string> finished = FinishedLessons(idLevel);
        foreach (Unit unit in APIRequest.instance.dataUnit.data)
        {
            GameObject card = Instantiate(unitPrefab, unitParent);
            Home_Unit homeUnit = card.GetComponent<Home_Unit>();
            homeUnit.idUnit = unit.info.id.ToString();
            SetText(homeUnit.Name, unit.info.name);
            SetText(homeUnit.Des, unit.info.description);
            Transform lessons = card.transform.Find("Lessons") ?? card.transform;

            foreach (UnitLesson item in unit.lessons)
            {
                GameObject slot = Instantiate(lessonSlotPrefab, lessons);
                GameObject button = Instantiate(lessonPrefab, slot.transform);
                Home_Lesson lesson = button.GetComponent<Home_Lesson>();
                lesson.idLevel = idLevel;
                lesson.idUnit = unit.info.id;
                lesson.idLesson = item.id;
                lesson.idTopic = item.topicId;
                lesson.indexLesson = item.index;
                lesson.mTypeLesson = item.type;
                lesson.lesson_code = item.lessonCode;
                lesson.urlSticker = item.sticker;
                lesson.nameActivity = item.name;
                lesson.isLessonCompleted = finished.Contains(item.id.ToString());
                SetText(lesson.nameLesson, item.name);
                SetText(lesson.DesLesson, item.description);
                listLesson.Add(button);

                if (itemLevelPrefab != null && itemLevelParent != null)
                {
                    ItemLevel itemLevel = Instantiate(itemLevelPrefab, itemLevelParent).GetComponent<ItemLevel>();
                    SetText(itemLevel.textTitle, item.name);
                    SetText(itemLevel.textContent, item.description);
                }
            }
        }

        foreach (GameObject button in listLesson)
        {
            button.GetComponent<Home_Lesson>().FillStar();
        }
    }

    public void LoadSceneHome()
    {
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// A level-detail item opens the lesson at its index as the lesson's roadmap button would.
    /// </summary>
    public void OnClickLessonInLevelDetail(int lessonIndex)
    {
        if (lessonIndex < 0 || lessonIndex >= listLesson.Count)
        {
            return;
        }

        if (PanelLevelDetail != null)
        {
            PanelLevelDetail.SetActive(false);
        }

        listLesson[lessonIndex].GetComponent<Home_Lesson>().OnClickLesson();
    }

    /// <summary>
    /// Asks the server for the lesson's parts; callback runs in a later frame.
    /// </summary>
    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListPart(idLesson, token, callback));
    }

    /// <summary>
    /// Shows the lesson's part list, one Home_Part per part, and puts the parts in order into
    /// LessonAndPartIdentity (a part already known keeps its downloaded state).
    /// </summary>
    public void CallbackListPart(bool isSuccess)
    {
        Loadding1.SetActive(false);
        if (!isSuccess)
        {
            ShowMessage("message/networkDisconnected");
            return;
        }

        foreach (Home_Part old in partButtons)
        {
            if (old != null)
            {
                Destroy(old.gameObject);
            }
        }

        partButtons.Clear();
        // Built while the panel is hidden, so the buttons wake with their ids set.
        PanelPart.SetActive(false);
        Transform parent = partParent != null ? partParent : PanelPart.transform;
        List<PartResourcesStatus> parts = new List<PartResourcesStatus>();
        List<PartItem> items = APIRequest.instance.dataListPart.data;
        for (int i = 0; i < items.Count; i++)
        {
            PartItem item = items[i];
            Home_Part part = Instantiate(partPrefab, parent).GetComponent<Home_Part>();
            part.idPart = item.id;
            part.partCode = item.code;
            part.mTypeLesson = item.type;
            SetText(part.Name, item.name);
            SetText(part.textNumber, (item.number > 0 ? item.number : i + 1).ToString());
            partButtons.Add(part);

            PartResourcesStatus known = LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == item.id && !p.isLiveClass);
            parts.Add(known ?? new PartResourcesStatus { partIdentity = item.id });
        }

        LessonAndPartIdentity.partIdentity = parts;
        RefreshPartButtons(false);
        PanelPart.SetActive(true);
    }

    /// <summary>
    /// Parts open in order: the first part, a part with a score and the part after a scored one are
    /// open; the others keep their lock (PartVisible) and a disabled button (child 2).
    /// </summary>
    private void RefreshPartButtons(bool refreshStars)
    {
        for (int i = 0; i < partButtons.Count; i++)
        {
            Home_Part part = partButtons[i];
            if (part == null)
            {
                continue;
            }

            bool open = i == 0 || TryGetPartScore(part.idPart, out _)
                        || (partButtons[i - 1] != null && TryGetPartScore(partButtons[i - 1].idPart, out _));
            if (part.PartVisible != null)
            {
                part.PartVisible.SetActive(!open);
            }

            if (part.transform.childCount > 2 && part.transform.GetChild(2).GetComponent<Button>() != null)
            {
                part.transform.GetChild(2).GetComponent<Button>().interactable = open;
            }

            if (refreshStars && part.gameObject.activeSelf)
            {
                // Home_Part draws its local score in OnEnable.
                part.gameObject.SetActive(false);
                part.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Fetches the part's exercises (APIRequest.TaskGetListGame), then calls back.
    /// </summary>
    public async UniTask CallApiListGame(int idPart, Action<bool> callback)
    {
        APIRequest api = APIRequest.instance;
        bool ok = await api.TaskGetListGame(idPart, api.userInfo.users[0].gender.ToString(), PlayerPrefs.GetString("Sub_UnSub", "0"),
            Application.platform.ToString(), deviceId, userId);
        callback(ok);
    }

    /// <summary>
    /// Opens the part in the Game scene over Home; a new part of a free user counts toward the
    /// daily part limit. On failure the loading overlay goes and the network message shows.
    /// </summary>
    public void CallbackListGame(bool isSuccess)
    {
        if (!isSuccess)
        {
            Loadding1.SetActive(false);
            ShowMessage("message/networkDisconnected");
            return;
        }

        if (vipDay <= 0 && isStartPartNew)
        {
            CountNewPart();
        }

        isStartPartNew = false;
        PanelHome.SetActive(false);
        SceneManager.LoadScene("Game", LoadSceneMode.Additive);
    }

    /// <summary>
    /// The free user's daily part limit: the first new part of a day starts the window
    /// ("TimeUnlockPart" = today) and each new part raises "IndexPartMax"; Home_Part blocks at 2.
    /// </summary>
    private void CountNewPart()
    {
        string stamp = PlayerPrefs.GetString("TimeUnlockPart", "");
        DateTime day;
        if (stamp != "" && DateTime.TryParse(stamp, out day) && (DateTime.Now.Date - day).Days < 1)
        {
            PlayerPrefs.SetInt("IndexPartMax", PlayerPrefs.GetInt("IndexPartMax", 0) + 1);
        }
        else
        {
            PlayerPrefs.SetString("TimeUnlockPart", DateTime.Now.Date.ToString());
            PlayerPrefs.SetInt("IndexPartMax", 1);
        }
    }

    /// <summary>
    /// End of a part: uploads upPoint, keeps the part's score (mean of its steps' points) and, once
    /// every part of the lesson has a score, the lesson's (mean of its parts), then leaves the Game
    /// scene. A lesson finished by this part (or by its last part) shows the sticker reward;
    /// otherwise the next part follows through Home_Part.AutoNextPart, whose limits apply.
    /// </summary>
    private void FinishPart()
    {
        APIRequest api = APIRequest.instance;
        UpPoint points = api.upPoint;
        float partScore = 0;
        if (points != null && points.steps != null && points.steps.Count > 0)
        {
            foreach (StepInfo step in points.steps.Values)
            {
                partScore += step != null ? step.point : 0;
            }

            partScore /= points.steps.Count;
        }

        StartCoroutine(api.ApiUpPoint(profileid, token, idLevel, idUnit, idLesson, idPart, partScore, points,
            ok =>
            {
                if (!ok)
                {
                    Debug.LogWarning("The part's points were not accepted by the server");
                }
            }));

        bool wasFinished = IsLessonFinished(out _);
        dicTotalPart[idLevel + "_" + idUnit + "_" + idLesson + "_" + idPart] = partScore.ToString();
        SaveScores(KeyTotalPart, dicTotalPart);
        LevelInfo progress = ProfileLevel(idLevel);
        progress.partPoints[idPart.ToString()] = partScore;

        float lessonScore;
        bool finished = IsLessonFinished(out lessonScore);
        if (finished)
        {
            dicTotalLesson[idLevel + "_" + idUnit + "_" + idLesson] = lessonScore.ToString();
            SaveScores(KeyTotalLesson, dicTotalLesson);
            if (!progress.lessonFinished.Contains(idLesson.ToString()))
            {
                progress.lessonFinished.Add(idLesson.ToString());
            }

            foreach (GameObject button in listLesson)
            {
                Home_Lesson lesson = button != null ? button.GetComponent<Home_Lesson>() : null;
                if (lesson != null && lesson.idLesson == idLesson)
                {
                    lesson.isLessonCompleted = true;
                    lesson.FillStar();
                }
            }
        }

        int index = partButtons.FindIndex(p => p != null && p.idPart == idPart);
        Home_Part next = index >= 0 && index + 1 < partButtons.Count ? partButtons[index + 1] : null;
        bool reward = finished && (!wasFinished || next == null);
        StartCoroutine(ReturnHome(reward, reward ? null : next));
    }

    private IEnumerator ReturnHome(bool reward, Home_Part next)
    {
        if (SceneManager.GetSceneByName("Game").isLoaded)
        {
            AsyncOperation unload = SceneManager.UnloadSceneAsync("Game");
            if (unload != null)
            {
                yield return unload;
            }
        }

        PanelHome.SetActive(true);
        RefreshPartButtons(true);
        if (reward)
        {
            Instantiate(PanelAddSticker, canvas2.transform);
        }
        else if (next != null)
        {
            isStartPartNew = !TryGetPartScore(next.idPart, out _);
            next.AutoNextPart();
        }
    }

    /// <summary>
    /// True when every part of the current lesson's list has a score; score is then their mean.
    /// </summary>
    private bool IsLessonFinished(out float score)
    {
        score = 0;
        List<PartItem> parts = APIRequest.instance.dataListPart.data;
        if (parts == null || parts.Count == 0)
        {
            return false;
        }

        foreach (PartItem part in parts)
        {
            float partScore;
            if (!TryGetPartScore(part.id, out partScore))
            {
                return false;
            }

            score += partScore;
        }

        score /= parts.Count;
        return true;
    }

    /// <summary>
    /// The part's score kept here (dicTotalPart) or, failing that, in the server profile.
    /// </summary>
    private bool TryGetPartScore(int partId, out float score)
    {
        string value;
        if (dicTotalPart.TryGetValue(idLevel + "_" + idUnit + "_" + idLesson + "_" + partId, out value) && float.TryParse(value, out score))
        {
            return true;
        }

        LevelInfo info = KnownLevel(idLevel);
        if (info != null && info.partPoints != null && info.partPoints.TryGetValue(partId.ToString(), out score))
        {
            return true;
        }

        score = 0;
        return false;
    }

    /// <summary>
    /// The profile's entry for a level, made when missing, so the local copy follows what was played.
    /// </summary>
    private static LevelInfo ProfileLevel(int levelId)
    {
        ProfileUser profile = APIRequest.instance.profileUser;
        if (profile.data == null)
        {
            profile.data = new ProfileUserData();
        }

        LevelInfo info = KnownLevel(levelId);
        if (info == null)
        {
            info = new LevelInfo();
            profile.data.levelInfos[levelId.ToString()] = info;
        }

        return info;
    }

    private static List<string> FinishedLessons(int levelId)
    {
        LevelInfo info = KnownLevel(levelId);
        return info != null && info.lessonFinished != null ? info.lessonFinished : new List<string>();
    }

    /// <summary>
    /// The profile's entry for a level, or null.
    /// </summary>
    private static LevelInfo KnownLevel(int levelId)
    {
        ProfileUserData data = APIRequest.instance.profileUser.data;
        LevelInfo info;
        return data != null && data.levelInfos != null && data.levelInfos.TryGetValue(levelId.ToString(), out info) ? info : null;
    }

    /// <summary>
    /// The Game scene's pause, as its pause button does.
    /// </summary>
    public void OnClickPauseGame()
    {
        StatusManagerWhilePlayingGame game = FindObjectOfType<StatusManagerWhilePlayingGame>();
        if (game != null && game.buttonPause != null)
        {
            game.buttonPause.GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>
    /// Drops the exercises and downloaded resources of lessons and live classes.
    /// </summary>
    public void ClearAllDataGames()
    {
        APIRequest.instance.dicData.Clear();
        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }

        LessonAndPartIdentity.partIdentity.Clear();
    }

    /// <summary>
    /// The parent account screen; from is where it was opened from (10: a lesson behind the parent gate).
    /// </summary>
    public void OnClickInfoParent(int from)
    {
        PanelInfoParent.SetActive(true);
    }

    public void OnClickBackInfoParent()
    {
        isBackHome = false;
        PanelInfoParent.SetActive(false);
        PanelHome.SetActive(true);
        PanelUnit.SetActive(true);
        BtnLiveClass.SetActive(true);
    }

    /// <summary>
    /// Opens the parent account and its register offer, as its register button does; closing the
    /// offer also leaves the account screen.
    /// </summary>
    public void OnClickUnlockVIPUser()
    {
        OnClickInfoParent(0);
        PanelAccountDetail account = PanelInfoParent.GetComponentInChildren<PanelAccountDetail>(true);
        if (account != null)
        {
            account.OnClickDangKyMua(true, "UnlockVIP");
        }
    }

    public void ShowPopupForUserFreeThai()
    {
        Instantiate(PanelPopUpUserFreeThai, canvas2.transform);
    }

    /// <summary>
    /// Opens the sticker book; value is true for a tap on the book's button (with its sound).
    /// </summary>
    public void OnClickButtonSticker(bool value)
    {
        if (value)
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");
        }

        // Showing the book builds its topic list; a book already open is refreshed.
        bool wasOpen = PanelSticker.activeInHierarchy;
        PanelSticker.SetActive(true);
        global::PanelSticker book = PanelSticker.GetComponent<global::PanelSticker>();
        if (wasOpen && book != null)
        {
            book.OnEnter();
        }
    }

    public void OpenLearningOutcomeStatements()
    {
        PanelLearningOutcome.SetActive(true);
    }

    public void KetNoiGiaoVien()
    {
        PanelKetNoiGiaoVien.SetActive(true);
    }

    public void CauHoiThuongGap()
    {
        PanelCauHoiThuongGap.SetActive(true);
    }

    /// <summary>
    /// Opens the live-class list through the LiveClassController under the object tagged
    /// PopupRoot; type 1 also opens the first class's detail.
    /// </summary>
    public void OnClickListInfoLiveClass(int type)
    {
        GameObject root = GameObject.FindGameObjectWithTag("PopupRoot");
        LiveClassController liveClass = root != null ? root.GetComponentInChildren<LiveClassController>(true) : null;
        if (liveClass != null)
        {
            liveClass.OnClickListInfoLiveClass(type);
        }
    }

    /// <summary>
    /// Shows a server image on target's Image. The file is cached at persistentDataPath + "/" + url
    /// (paths outside that folder are refused); a server path gets the domain in front.
    /// </summary>
    public void LoadImage(string url, GameObject target)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        string path = Application.persistentDataPath + "/" + url;
        if (!IsInsideFolder(path, Application.persistentDataPath))
        {
            Debug.LogWarning("Image path is outside the data folder: " + url);
            return;
        }

        if (!File.Exists(path))
        {
            downloadImage(url, path, target);
            return;
        }

        SetSprite(target, File.ReadAllBytes(path));
    }

    /// <summary>
    /// Downloads an image into the cache file, and onto target's Image when target isn't null.
    /// </summary>
    public void downloadImage(string url, string pathToSaveImage, GameObject target)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        if (!url.StartsWith("https://") && !url.StartsWith("http://"))
        {
            url = (isBuildAndroidNative_IOS ? LocalPathUtils.domainSollabex : LocalPathUtils.domain) + url;
        }

        StartCoroutine(DownloadImage(url, pathToSaveImage, target));
    }

    private IEnumerator DownloadImage(string url, string path, GameObject target)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log("Image " + url + ": " + request.error);
            yield break;
        }

        byte[] bytes = request.downloadHandler.data;
        if (IsInsideFolder(path, Application.persistentDataPath))
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Failed to save " + path + ": " + e.Message);
            }
        }

        SetSprite(target, bytes);
    }

    private static void SetSprite(GameObject target, byte[] bytes)
    {
        if (target == null || target.GetComponent<Image>() == null)
        {
            return;
        }

        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        target.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
        target.GetComponent<Image>().enabled = true;
    }

    private static bool IsInsideFolder(string path, string folder)
    {
        try
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// A notice popup (popUp1) with the phrase of key.
    /// </summary>
    private void ShowMessage(string key)
    {
        GameObject popup = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
        popup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
        popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText(key);
    }

    private static Dictionary<string, string> LoadScores(string key)
    {
        try
        {
            Dictionary<string, string> scores = JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString(key, ""));
            return scores ?? new Dictionary<string, string>();
        }
        catch (JsonException)
        {
            return new Dictionary<string, string>();
        }
    }

    private static void SaveScores(string key, Dictionary<string, string> scores)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(scores));
    }

    private static void SetText(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    private static void SetText(TMPro.TMP_Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }
}
