/*
 * Drives one lesson entry: FillStar turns the score stored in HomeManager.instance.dicTotalLesson
 * into one to three stars, and the click handlers decide whether the lesson may open.
 * OnClickLesson checks the network and a config-driven lesson limit, then branches on VIP days,
 * the parent gate and a one-day trial wait, sending unfinished lessons to GioiHanViecHoc for a
 * further weekly gate. A lesson that opens either starts HomeManager's part-list request or, for
 * type 4, loads the VideoCall scene through ShowLoadingMain after CheckPermission. Shared state
 * travels through static fields on HomeManager and VideoLorrorixCall, which are set before each
 * request or scene load. Blocked clicks end in a popup instantiated from PanelPopUpPanelThongBao.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Lean.Localization;
using TowerGameEngine.FlowGame;
using TowerGameEngine.Service;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Home_Lesson : MonoBehaviour
{
    public Image imgLesson;
    public Text nameLesson;
    public Text DesLesson;
    public int idLesson;
    public int idLevel;
    public int idUnit;
    public int idTopic;
    /// <summary>
    /// Prefab instantiated for every popup this class shows; it must carry a
    /// PanelPopUpThongBaoUnLock component exposing popUp1, textPopUp1 and popUp2.
    /// </summary>
    public GameObject PanelPopUpPanelThongBao;
    public GameObject LockAndStar;
    public GameObject lockOrPhone;
    /// <summary>
    /// Its first three children are stars one to three, switched on by FillStar according to the
    /// score.
    /// </summary>
    public GameObject StarEnable;
    /// <summary>
    /// Built by FillStar as idLevel_idUnit_idLesson, e.g. level 1, unit 3, lesson 7 gives "1_3_7",
    /// matching the keys of HomeManager.instance.dicTotalLesson.
    /// </summary>
    public string keyLesson;
    /// <summary>
    /// Holds the parsed score only after FillStar found the key; otherwise it keeps its previous
    /// value.
    /// </summary>
    public float scoreLesson;
    /// <summary>
    /// Decides in OnClickLesson whether the lesson opens directly or goes through GioiHanViecHoc or
    /// the parent prompt.
    /// </summary>
    public Boolean isLessonCompleted;
    /// <summary>
    /// Optional; every use checks it for null before hiding it.
    /// </summary>
    public GameObject banTayHuongDan;
    public string lesson_code;
    /// <summary>
    /// Lesson kind: 2 and 3 sit one hierarchy level shallower than the rest, 4 opens the video call
    /// scene instead of the part list, and 0, 1 and unfinished 4 are subject to the weekly gate in
    /// GioiHanViecHoc.
    /// </summary>
    public int mTypeLesson;
    /// <summary>
    /// Position compared with the configured lesson limit and with 5 for the one-day trial wait.
    /// </summary>
    public int indexLesson;
    public string nameActivity;
    public string urlSticker;

    /// <summary>
    /// Hides the first child of this object's parent when that parent is the last child of its own
    /// parent; e.g. with four siblings, the parent at index 3 hides its child 0 and the parents at
    /// 0 to 2 show theirs.
    /// </summary>
    private void Start()
    {
        if (transform.parent.GetSiblingIndex() + 1 == transform.parent.parent.childCount)
        {
            transform.parent.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            transform.parent.GetChild(0).gameObject.SetActive(true);
        }
    }
    public void FillStar()
    {
        keyLesson = idLevel + "_" + idUnit + "_" + idLesson;
        // An absent key leaves the entry untouched, so lessons without a stored score keep their
        // current appearance and scoreLesson.
        if (HomeManager.instance.dicTotalLesson.ContainsKey(keyLesson))
        {
            if (banTayHuongDan != null)
            {
                banTayHuongDan.SetActive(false);
            }

            // A scored lesson shows child 0 of LockAndStar and hides child 1.
            LockAndStar.SetActive(true);
            LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
            LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
            nameLesson.color = new Color32(53, 74, 84, 255);
            DesLesson.color = new Color32(53, 74, 84, 255);


            // Score bands: up to 30 gives one star, above 30 and below 80 two, and 80 or more
            // three; e.g. 30 gives one, 30.5 two, 80 three. float.Parse throws if the stored
            // string isn't a number in the current culture.
            if (float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) <= 30)
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(false);
                StarEnable.transform.GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) > 30 &&
                     float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) < 80)
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                StarEnable.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                StarEnable.transform.GetChild(2).gameObject.SetActive(true);
            }

            scoreLesson = float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]);
        }

    }

    public void OnClickLesson()
    {
        // Offline clicks change no state and only show the disconnected message.
        if (CheckInternetConnection.CheckConnectionNow())
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            HomeManager.instance.urlSticker = urlSticker;

            HomeManager.instance.idTopic = idTopic;
            // indexMoveBackPart is the sibling index of an ancestor three levels up for types 2
            // and 3 and four levels up for the rest, so the entry's depth in the hierarchy must
            // match its type.
            if (mTypeLesson == 2 || mTypeLesson == 3)
            {
                HomeManager.indexMoveBackPart = gameObject.transform.parent.parent.parent.GetSiblingIndex();
            }
            else
            {
                HomeManager.indexMoveBackPart = gameObject.transform.parent.parent.parent.parent.GetSiblingIndex();
            }

            HomeManager.mTypeLesson = mTypeLesson;
            // A limit of -1 means the config isn't loaded or the level isn't 1 to 3, which
            // disables the lock below.
            int maxLessonToStudy = GetMaxLessonToStudy(HomeManager.level);
            int levelLockLesson = GetLevelLockLesson();

            // Example: limit 5, indexLesson 5, LEVEL_LOCK_LESSON 2 and level 1 lock the lesson; at
            // level 3 the last test fails (2 >= 3 is false) and the click continues.
            if (maxLessonToStudy != -1 && indexLesson >= maxLessonToStudy && levelLockLesson >= HomeManager.level)
            {
                GameObject obj = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
                obj.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
                obj.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/lockedMessage");
                HomeManager.instance.Loadding1.SetActive(false);
                return;
            }

            // Today's date at midnight, used only for the trial wait below.
            DateTime currentTime = DateTime.Now.Date;
            // Set before any branch opens the lesson, so every path below leaves HomeManager
            // pointing at this lesson.
            HomeManager.idLevel = idLevel;
            HomeManager.idLesson = idLesson;
            HomeManager.idUnit = idUnit;
            
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            
            // VIP users open completed lessons directly and send unfinished ones through
            // GioiHanViecHoc.
            if (HomeManager.vipDay > 0)
            {
                if (isLessonCompleted)
                {
                    if (banTayHuongDan != null)
                    {
                        banTayHuongDan.SetActive(false);
                    }

                    // Type 4 goes to the video call scene after CheckPermission; other types show
                    // the loading overlay and request the lesson's parts, with
                    // HomeManager.instance.CallbackListPart receiving the result.
                    if (mTypeLesson != 4)
                    {
                        HomeManager.instance.Loadding1.SetActive(true);
                        HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                    }
                    else
                    {
                        StartCoroutine(CheckPermission((int a) =>
                        {
                            // Any positive result proceeds and 1 also sets the camera flag; the
                            // VideoLorrorixCall ids are set before the load, which goes through
                            // ShowLoadingMain with VideoCall as the next scene.
                            if (a > 0)
                            {
                                VideoLorrorixCall.idLevel = idLevel;
                                VideoLorrorixCall.idUnit = idUnit;
                                VideoLorrorixCall.idLesson = idLesson;
                                if (a == 1)
                                {
                                    VideoLorrorixCall.isShowCam = true;
                                }

                                UsingFirebaseAnalytic.instance.BabilalaCallClick(0);
                                ShowLoadingController.nextScene = "VideoCall";
                                SceneManager.LoadScene("ShowLoadingMain");
                            }
                        }));
                    }
                }
                else
                {
                    GioiHanViecHoc();
                }
            }
            else
            {
                // Non-VIP users past the parent gate open completed lessons; unfinished ones pass
                // 10 to OnClickInfoParent.
                if (HomeManager.checkParentGate)
                {
                    if (isLessonCompleted)
                    {
                        if (banTayHuongDan != null)
                        {
                            banTayHuongDan.SetActive(false);
                        }

                        if (mTypeLesson != 4)
                        {
                            HomeManager.instance.Loadding1.SetActive(true);
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                        }
                        else
                        {
                            StartCoroutine(CheckPermission((int a) =>
                            {
                                if (a > 0)
                                {
                                    VideoLorrorixCall.idLevel = idLevel;
                                    VideoLorrorixCall.idUnit = idUnit;
                                    VideoLorrorixCall.idLesson = idLesson;
                                    if (a == 1)
                                    {
                                        VideoLorrorixCall.isShowCam = true;
                                    }
                                    UsingFirebaseAnalytic.instance.BabilalaCallClick(0);
                                    ShowLoadingController.nextScene = "VideoCall";
                                    SceneManager.LoadScene("ShowLoadingMain");
                                }
                            }));
                        }
                    }
                    else
                    {
                        HomeManager.instance.OnClickInfoParent(10);
                    }
                }

                else
                {
                    // An unfinished lesson at index 5 is held back for a day after the time stored
                    // under TimeUnlockUnitTraial; an empty value skips the wait.
                    if (indexLesson == 5 && !isLessonCompleted)
                    {
                        if (PlayerPrefs.GetString("TimeUnlockUnitTraial") != "")
                        {
                            var lastTime = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockUnitTraial"));
                            // currentTime is midnight today, so the gap runs from the stored time
                            // to the start of today; a time stored yesterday at 18:00 gives 6
                            // hours, Days 0, and the lesson stays locked.
                            TimeSpan time = currentTime - lastTime;

                            if (time.Days < 1)
                            {
                                // Non-Thai languages get popUp2 with its voice line; Thai gets
                                // HomeManager's own free-user popup.
                                if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                                {
                                    GameObject obj2 = Instantiate(PanelPopUpPanelThongBao,
                                        HomeManager.instance.canvas2.transform);
                                    obj2.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.SetActive(true);
                                    SoundManager.instance.StopfxSource();
                                    SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
                                }
                                else
                                {
                                    SoundManager.instance.StopfxSource();
                                    HomeManager.instance.ShowPopupForUserFreeThai();
                                }

                                return;
                            }

                            // Once a full day has passed the timestamp is cleared, so later clicks
                            // skip the wait.
                            PlayerPrefs.SetString("TimeUnlockUnitTraial", "");
                        }

                        if (isLessonCompleted)
                        {
                            if (banTayHuongDan != null)
                            {
                                banTayHuongDan.SetActive(false);
                            }

                            if (mTypeLesson != 4)
                            {
                                HomeManager.instance.Loadding1.SetActive(true);
                                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                            }
                            else
                            {
                                StartCoroutine(CheckPermission((int a) =>
                                {
                                    if (a > 0)
                                    {
                                        VideoLorrorixCall.idLevel = idLevel;
                                        VideoLorrorixCall.idUnit = idUnit;
                                        VideoLorrorixCall.idLesson = idLesson;
                                        if (a == 1)
                                        {
                                            VideoLorrorixCall.isShowCam = true;
                                        }
                                        UsingFirebaseAnalytic.instance.BabilalaCallClick(0);
                                        ShowLoadingController.nextScene = "VideoCall";
                                        SceneManager.LoadScene("ShowLoadingMain");
                                    }
                                }));
                            }
                        }
                        else
                        {
                            // After the wait the unfinished lesson goes through the same weekly
                            // gate as other lessons.
                            GioiHanViecHoc();
                        }
                    }
                    else
                    {
                        // All other lessons: completed ones open directly, unfinished ones go
                        // through GioiHanViecHoc.
                        if (isLessonCompleted)
                        {
                            if (banTayHuongDan != null)
                            {
                                banTayHuongDan.SetActive(false);
                            }

                            if (mTypeLesson != 4)
                            {
                                HomeManager.instance.Loadding1.SetActive(true);
                                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                            }
                            else
                            {
                                StartCoroutine(CheckPermission((int a) =>
                                {
                                    if (a > 0)
                                    {
                                        VideoLorrorixCall.idLevel = idLevel;
                                        VideoLorrorixCall.idUnit = idUnit;
                                        VideoLorrorixCall.idLesson = idLesson;

                                        if (a == 1)
                                        {
                                            VideoLorrorixCall.isShowCam = true;
                                        }

                                        UsingFirebaseAnalytic.instance.BabilalaCallClick(0);
                                        ShowLoadingController.nextScene = "VideoCall";
                                        SceneManager.LoadScene("ShowLoadingMain");
                                    }
                                }));
                            }
                        }
                        else
                        {
                            GioiHanViecHoc();
                        }
                    }
                }
            }
        }
        else
        {
            // Parented to canvas2, unlike the lock popup above, which uses HomeManager's own
            // transform.
            GameObject obj = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            obj.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            obj.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    /// <summary>
    /// Gate for unfinished lessons: it either shows the weekly limit popup and returns, or opens
    /// the lesson the same way OnClickLesson does.
    /// </summary>
    public void GioiHanViecHoc()
    {
        bool check = false;
        // For type 4, check becomes true only when every lesson of the unit except the last is in
        // the profile's lessonFinished list for this level; e.g. five lessons with the first four
        // finished give count 4 == 4. A one-lesson unit passes with count 0. The unit must exist
        // in dataUnit and the level key in levelInfos, or these lookups throw.
        if (mTypeLesson == 4)
        {
            Unit focusUnit =
                APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);
            int count = 0;
            for (int i = 0; i < focusUnit.lessons.Count - 1; i++)
            {
                if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished
                    .Exists(x => x.Equals(focusUnit.lessons[i].id.ToString())))
                {
                    count++;
                }
            }

            if (count == focusUnit.lessons.Count - 1)
            {
                check = true;
            }
        }

        // Defaults to 100 when the key is missing, so the gate applies only once a value below 5
        // is stored. Types 0 and 1 and unfinished type 4 are blocked; types 2 and 3 and a type 4
        // whose earlier lessons are all done pass.
        if (PlayerPrefs.GetInt("TongSoNgayUnLock", 100) < 5)
        {
            if (mTypeLesson == 0 || mTypeLesson == 1 || (mTypeLesson == 4 && !check))
            {
                GameObject obj = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
                obj.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
                obj.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                    HomeManager.instance.textUnLockUnitHocTrongTuan;
                SoundManager.instance.StopfxSource();
                SoundManager.instance.PlayFxSound(SoundManager.instance.HOC_NHANH_QUA);
                HomeManager.instance.Loadding1.SetActive(false);
                // The reminder is requested only when DemoSendNotify.instance is set;
                // SendNotifyStudyUnlock then checks its own flag.
                if (DemoSendNotify.instance != null)
                {
                    SendNotifyStudyUnlock();
                }

                return;
            }
        }

        // Past the gate the lesson opens as in OnClickLesson, setting the HomeManager ids again.
        SoundManager.instance.PlayFxSound("roadmap_onclick");

        HomeManager.idLevel = idLevel;
        HomeManager.idLesson = idLesson;
        HomeManager.idUnit = idUnit;

        if (mTypeLesson != 4)
        {
            HomeManager.instance.Loadding1.SetActive(true);
            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
        }
        else
        {
            StartCoroutine(CheckPermission((int a) =>
            {
                if (a > 0)
                {
                    VideoLorrorixCall.idLevel = idLevel;
                    VideoLorrorixCall.idUnit = idUnit;
                    VideoLorrorixCall.idLesson = idLesson;
                    if (a == 1)
                    {
                        VideoLorrorixCall.isShowCam = true;
                    }
                    UsingFirebaseAnalytic.instance.BabilalaCallClick(0);
                    ShowLoadingController.nextScene = "VideoCall";
                    SceneManager.LoadScene("ShowLoadingMain");
                }
            }));
        }
    }

    /// <summary>
    /// Waits one frame, then reports 2 to the callback; callers proceed on any value above 0 and
    /// set the camera flag only on 1.
    /// </summary>
    private IEnumerator CheckPermission(Action<int> action)
    {
        yield return null;
        action(2);
    }

    private void OpenSettings()
    {
    }

    /// <summary>
    /// Click on a locked lesson: with checkVipDay set the user gets popUp1 and the lock voice line;
    /// otherwise popUp2 in non-Thai languages or the Thai free-user popup.
    /// </summary>
    public void OnClickLessonUnLock()
    {
        if (HomeManager.instance.checkVipDay)
        {
            GameObject obj = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            obj.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
        }
        else
        {
            if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
            {
                GameObject obj = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
                obj.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.SetActive(true);
                SoundManager.instance.StopfxSource();
                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
            }
            else
            {
                SoundManager.instance.StopfxSource();
                HomeManager.instance.ShowPopupForUserFreeThai();
            }
        }
    }

    /// <summary>
    /// Requests the reminder only while the SendNotiStudyUnlock pref isn't 1; its default 0 lets
    /// the call through.
    /// </summary>
    private void SendNotifyStudyUnlock()
    {
        if (PlayerPrefs.GetInt("SendNotiStudyUnlock", 0) != 1)
        {
            DemoSendNotify.instance.SendStudyReminderAfterLock();
        }
    }

    /// <summary>
    /// Reads the limit for levels 1 to 3 from API_LESSON_LIMIT, API_LESSON_LIMIT_NEW and
    /// API_LESSON_LIMIT_LV3. Single throws if the key is missing or duplicated, and int.Parse if
    /// the value isn't an integer.
    /// </summary>
    private int GetMaxLessonToStudy(int level)
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            List<NodeConfig> configs = APIRequest.instance.dataConfig.data.configs;
            switch (level)
            {
                case 1:
                    return int.Parse(configs.Single(a => a.key.Equals("API_LESSON_LIMIT"))
                        .value);
                case 2:
                    return int.Parse(configs.Single(a => a.key.Equals("API_LESSON_LIMIT_NEW"))
                        .value);
                case 3:
                    return int.Parse(configs.Single(a => a.key.Equals("API_LESSON_LIMIT_LV3"))
                        .value);
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first LEVEL_LOCK_LESSON value, or 1 when config isn't loaded or the key is
    /// absent; with 1 the limit in OnClickLesson applies only at levels 1 and below.
    /// </summary>
    private int GetLevelLockLesson()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            List<NodeConfig> configs = APIRequest.instance.dataConfig.data.configs;
            foreach (var config in configs)
            {
                if (config.key.Equals("LEVEL_LOCK_LESSON"))
                {
                    return int.Parse(config.value);
                }
            }
        }

        return 1;
    }
}
