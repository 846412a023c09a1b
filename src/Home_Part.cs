/*
 * Drives one part button on the lesson roadmap. Start and OnEnable mark the part complete and
 * light one to three stars from its score, which comes from the profile's levelInfos and from
 * HomeManager.dicTotalPart, keyed "level_unit_lesson_part". A click goes OnclickPart → LoadBaiHoc,
 * which lets VIP users and completed parts straight through, limits other parts with a daily count
 * kept in PlayerPrefs, and then calls Go. Go checks speech-recognition authorization, except for
 * part code L1U01B01P01, then writes the chosen part into HomeManager's shared state and starts
 * CallApiListGame.
 */
using System;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using KKSpeech;

public class Home_Part : MonoBehaviour
{
    public Text Name;
    public Text textNumber;
    public Image imgPart;
    public Image BgPart;
    public Image imgLevel;
    /// <summary>
    /// Part id; it is the last segment of keyPart and the key into the profile's partPoints, and it
    /// is copied into HomeManager.idPart when the part is opened.
    /// </summary>
    public int idPart;

    public GameObject PanelPopUpPanelThongBao;
    public GameObject GachNgang;
    public GameObject Star;
    public GameObject PartVisible;
    public GameObject BgStar;
    /// <summary>
    /// Set only from dicTotalPart; when the dictionary has no entry for this part it keeps its
    /// serialized value.
    /// </summary>
    public float scorePart;
    /// <summary>
    /// Rebuilt on every Start and OnEnable from HomeManager's static ids, so it follows whichever
    /// level, unit and lesson is selected at that moment.
    /// </summary>
    private string keyPart;
    /// <summary>
    /// Its active state is the completion flag that LoadBaiHoc reads: when it is active, the daily
    /// limit is skipped and isStartPartNew becomes false.
    /// </summary>
    public GameObject ImgComplete;
    /// <summary>
    /// Go destroys this object once the part starts loading; a destroyed Unity object compares
    /// equal to null, so later loads skip the Destroy.
    /// </summary>
    public GameObject banTayHuongDan;
    /// <summary>
    /// Compared with HomeManager.part_Code to detect a replay of the same part, and with
    /// L1U01B01P01 to skip the authorization check.
    /// </summary>
    public string partCode;
    public GameObject MuiTen;
    public Button btnPart;
    public int mTypeLesson;

    /// <summary>
    /// Applies the profile's points first and the local dicTotalPart second, so when both hold this
    /// part the local value decides the stars. Unity calls OnEnable before Start on first
    /// activation, so the dictionary pass runs twice then.
    /// </summary>
    void Start()
    {
        if (APIRequest.instance.profileUser.data != null)
        {
            // The level's partPoints is read only after ContainsKey on the level has succeeded, so
            // a missing level does not throw.
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(HomeManager.idLevel.ToString())
                && APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints.ContainsKey(idPart.ToString()))
            {
                ImgComplete.SetActive(true);
                Star.transform.GetChild(1).gameObject.SetActive(true);
                PartVisible.SetActive(false);
                gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
                // Star bands: 30 or less gives one star, above 30 and below 80 gives two, and 80
                // or more gives three; for example 30 → one, 50 → two, 80 → three. This branch
                // only switches stars on, never off.
                if (APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] <=
                    30f)
                {
                    Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                }
                else if (APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()]
                             .partPoints[idPart.ToString()] > 30f
                         && APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()]
                             .partPoints[idPart.ToString()] < 80f)
                {
                    Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
                }
            }
        }

        // Example: idLevel 1, idUnit 2, idLesson 3 and idPart 4 give "1_2_3_4".
        keyPart = HomeManager.idLevel.ToString() + "_" + HomeManager.idUnit.ToString() + "_" + HomeManager.idLesson.ToString() + "_" +
                  idPart.ToString();
        if (HomeManager.instance.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            // Same bands as above, but unused stars are also switched off, so a lower local score
            // overrides extra stars lit by the profile pass. float.Parse follows the current
            // culture and throws on text that is not a number.
            if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) <= 30f)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) > 30f
                     && float.Parse(HomeManager.instance.dicTotalPart[keyPart]) < 80f)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            scorePart = float.Parse(HomeManager.instance.dicTotalPart[keyPart]);
        }
    }

    /// <summary>
    /// Repeats only the dictionary pass, not the profile pass, so a reactivated part object shows
    /// scores added to dicTotalPart since it was last enabled.
    /// </summary>
    private void OnEnable()
    {
        keyPart = HomeManager.idLevel.ToString() + "_" + HomeManager.idUnit.ToString() + "_" + HomeManager.idLesson.ToString() + "_" +
                  idPart.ToString();
        if (HomeManager.instance.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) <= 30f)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) > 30f
                     && float.Parse(HomeManager.instance.dicTotalPart[keyPart]) < 80f)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            scorePart = float.Parse(HomeManager.instance.dicTotalPart[keyPart]);
        }
    }

    /// <summary>
    /// Callback for a fetched speech-recognition authorization status; it acts only on Denied while
    /// the CheckQuyen preference is 2.
    /// </summary>
    public void OnAuthorizationStatusFetched(AuthorizationStatus status)
    {
        if (status == AuthorizationStatus.Denied)
        {
            if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
            {
                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);

                // The popup is parented under HomeManager.PanelPart; both its buttons (children 2
                // and 3 of its first child) only destroy it, so no part is loaded from here.
                GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro,
                    HomeManager.instance.PanelPart.transform);
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);
                });
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);
                });
            }
        }
    }

    /// <summary>
    /// Opens the Android settings page of this app's own package through an
    /// APPLICATION_DETAILS_SETTINGS intent on a package: URI; each using block releases its Java
    /// reference.
    /// </summary>
    private void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            string packageName = currentActivity.Call<string>("getPackageName");
            using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
            using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
            using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
            {
                intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                // 0x10000000 is Android's Intent.FLAG_ACTIVITY_NEW_TASK.
                intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                currentActivity.Call("startActivity", intentObject);
            }
        }
    }

    public void OnclickPart()
    {
        // The timestamp is taken at the click, before any limit check, popup or loading.
        AgeCalculator.begin = System.DateTime.Now;
        LoadBaiHoc();
    }

    private void LoadBaiHoc()
    {
        // Frees memory and clears Unity's asset bundle cache first, whichever branch follows.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
        // VIP users (vipDay above 0) skip the daily limit; isStartPartNew only records whether the
        // part was still unfinished.
        if (HomeManager.vipDay > 0)
        {
            if (ImgComplete.activeSelf == true)
            {
                HomeManager.instance.isStartPartNew = false;
            }
            else
            {
                HomeManager.instance.isStartPartNew = true;
            }

            VaoHoc();
        }
        else
        {
            // A completed part is replayed through Go directly, bypassing the daily limit.
            if (ImgComplete.activeSelf == true)
            {
                HomeManager.instance.isStartPartNew = false;
                Go();
            }
            else
            {
                HomeManager.instance.isStartPartNew = true;
                // An empty TimeUnlockPart means no limit window is open, so the part opens.
                if (PlayerPrefs.GetString("TimeUnlockPart", "") != "")
                {
                    DateTime timeUnlock = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockPart", ""));
                    // The stored time is subtracted from today's midnight, not from the current
                    // time. A stored time of yesterday 10:00 gives 14 hours, Days 0, so the window
                    // still holds; only a time at least a full day before today's midnight ends
                    // it. Convert.ToDateTime throws if the stored text cannot be parsed.
                    TimeSpan timeSpan = DateTime.Now.Date - timeUnlock;
                    if ( timeSpan.Days < 1)
                    {
                        // Inside the window, counts 0 and 1 open the part; 2 or more show the
                        // free-user popup, or HomeManager.ShowPopupForUserFreeThai when the
                        // current language is Thai.
                        if (PlayerPrefs.GetInt("IndexPartMax", 0) < 2)
                        {
                            VaoHoc();
                        }
                        else
                        {
                            if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                            {
                                Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                            }
                            else
                            {
                                HomeManager.instance.ShowPopupForUserFreeThai();
                            }
                        }
                    }
                    else
                    {
                        // An expired window clears both keys before entering, so the count starts
                        // again from 0.
                        PlayerPrefs.SetString("TimeUnlockPart","");
                        PlayerPrefs.SetInt("IndexPartMax", 0);
                        VaoHoc();
                    }
                    
                }
                else
                {
                    VaoHoc();
                }
            }
     
        }
    }
    /// <summary>
    /// Uses the same VIP and daily-window check as LoadBaiHoc, but without the completion check,
    /// the isStartPartNew update or the memory cleanup.
    /// </summary>
    public void AutoNextPart()
    {
        if (HomeManager.vipDay > 0)
        {
            Go();
        }
        else
        {
            if (PlayerPrefs.GetString("TimeUnlockPart", "") != "")
            {
                DateTime timeUnlock = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockPart", ""));
                TimeSpan timeSpan = DateTime.Now.Date - timeUnlock;
                if (timeSpan.Days < 1)
                {
                    // Here only a count of exactly 2 blocks; any other count inside the window
                    // continues.
                    if (PlayerPrefs.GetInt("IndexPartMax", 0) == 2)
                    {
                        if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                        {
                            Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                        }
                        else
                        {
                            HomeManager.instance.ShowPopupForUserFreeThai();
                        }
                    }
                    else
                    {
                        Go();
                    }
                }
                else
                {
                    PlayerPrefs.SetString("TimeUnlockPart","");
                    PlayerPrefs.SetInt("IndexPartMax", 0);
                    Go();
                } 
                
            }
            else
            {
                Go();
            }
        }
    }

    /// <summary>
    /// LoadBaiHoc's limited paths enter through here; it only forwards to Go.
    /// </summary>
    public void VaoHoc()
    {
        Go();
    }

    /// <summary>
    /// Every load path below repeats the same steps in the same order. The reloadOrLearnAgain
    /// comparison must run before part_Code is overwritten, or it would always match.
    /// </summary>
    void Go()
    {
        AudioListener.volume = 1;
        SoundManager.instance.StopFxAndMusic();
        // This part code loads with no authorization check, and it is the only path that pauses
        // background music.
        if (partCode == "L1U01B01P01")
        {
            if (partCode == HomeManager.instance.part_Code)
            {
                AuditLoadGamePart.reloadOrLearnAgain = true;
            }

            SoundManager.instance.PlayFxSound("roadmap_onclick");
            SoundManager.instance.PauseIsPlayMusicBackGround(true);
            HomeManager.idPart = idPart;
            HomeManager.instance.part_Code = partCode;
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();
            UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
            HomeManager.instance.isClickPart = true;
            // Records this button's position among its siblings for HomeManager.
            HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
            HomeManager.instance.Loadding1.SetActive(true);
            // Forget runs the UniTask without awaiting it, so Go returns while the game list is
            // still being fetched; CallbackListGame receives the result.
            HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();

            if (banTayHuongDan != null)
            {
                Destroy(banTayHuongDan);
            }
        }
        else
        {
            // For every other part code the recognizer's status decides, and any status but Denied
            // loads at once.
            AuthorizationStatus authorizationStatus = SpeechRecognizer.GetAuthorizationStatus();
            if (authorizationStatus == AuthorizationStatus.Denied)
            {
                // With Denied, the popup appears only when CheckQuyen is 2; its first button
                // closes it and then loads the part.
                if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
                {
                    Debug.Log("nguoi dung tu choi quyen truy cap");
                    GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro,
                        HomeManager.instance.PanelPart.transform);
                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                    _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The first button closes the popup and continues loading the part.
                        Destroy(_popup);
                        if (partCode == HomeManager.instance.part_Code)
                        {
                            AuditLoadGamePart.reloadOrLearnAgain = true;
                        }

                        SoundManager.instance.PlayFxSound("roadmap_onclick");
                        HomeManager.idPart = idPart;
                        HomeManager.instance.part_Code = partCode;
                        Resources.UnloadUnusedAssets();
                        Caching.ClearCache();
                        UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
                        HomeManager.instance.isClickPart = true;
                        HomeManager.instance.indexPart = this.gameObject.transform.GetSiblingIndex();
                        HomeManager.instance.Loadding1.SetActive(true);
                        HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();
                        if (banTayHuongDan != null)
                        {
                            Destroy(banTayHuongDan);
                        }
                    });
                    // The second button only closes the popup; the part is not loaded.
                    _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Destroy(_popup);
                    });
                }
            }
            else
            {
                if (partCode == HomeManager.instance.part_Code)
                {
                    AuditLoadGamePart.reloadOrLearnAgain = true;
                }

                SoundManager.instance.PlayFxSound("roadmap_onclick");
                HomeManager.idPart = idPart;
                HomeManager.instance.part_Code = partCode;
                Resources.UnloadUnusedAssets();
                Caching.ClearCache();
                UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
                HomeManager.instance.isClickPart = true;
                HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
                HomeManager.instance.Loadding1.SetActive(true);
                HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();
                if (banTayHuongDan != null)
                {
                    Destroy(banTayHuongDan);
                }
            }
        }
    }

    /// <summary>
    /// Handler for a locked part: shows the notice popup under HomeManager and stops any playing
    /// effect before the lock sound.
    /// </summary>
    public void OnClickBtnPartVisible()
    {
        Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
    }
}
