/*
 * Shows the account header (name, id, VIP days) and opens the panels reached from it: registration
 * or purchase, activation code, profile, settings and notifications. Awake stores the static
 * instance and finds the parent icon controller. Start uses that controller with HomeManager and
 * APIRequest state, so APIRequest.instance.userInfo must already be loaded when Start runs. Most
 * button handlers instantiate a prefab as a child of this panel. OnClickDangKyMua chooses the
 * purchase panel by language, review mode and a fixed key, and logs analytics for it. Escape goes
 * back only while the panel's child count is 9.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System;
using Lean.Localization;
using UnityEngine.UI;

public class PanelAccountDetail : MonoBehaviour
{
    [Header("Component")]
    public Image avatar;
    public TMP_Text nameText;
    public TMP_Text idText;
    public TMP_Text daysVipText;
    [Header("Prefab")]
    public GameObject PanelDangKyMuaPrefab;
    public GameObject mRegisterPanelPref_01;
    public GameObject mRegisterPanelPref_02;
    public GameObject PanelDangKyMuaPrefabIsReview;
    public GameObject NhapMaKichHoatPrefab;
    public GameObject KetQuaHocTapPrefab;
    public GameObject profilePrefab;
    public GameObject userConfigPrefab;
    public GameObject notifyPanelPrefab;
    public GameObject btnNhapMaKichHoat;
    public GameObject btnThongTinNguoiHoc;

    /// <summary>
    /// Assigned in Awake, so it refers to whichever PanelAccountDetail woke most recently.
    /// </summary>
    public static PanelAccountDetail instance;
    public GameObject BtnNotify;
    public GameObject btnActiveCode;
    private PanelUnitIconsController iconsController;
    public GameObject ButtonDangKyMua;
    public GameObject K1;

    void Awake()
    {
        instance = this;
        // GetComponentInParent searches this object first and then its parents. Start uses
        // iconsController without a null check, so this panel must sit under a
        // PanelUnitIconsController.
        iconsController = GetComponentInParent<PanelUnitIconsController>();
    }
    void Start()
    {

        var userInfo = APIRequest.instance.userInfo.info;

        // The VIP icon uses HomeManager.vipDay, while the text below shows days_vip from
        // APIRequest; the two values come from different sources.
        if (HomeManager.vipDay > 0 )
        {
            iconsController.ShowHideIconVip(true);
        }

        if (APIRequest.instance.notifyCounter > 0)
        {
            iconsController.ShowNewNotify(true);
        }
        
        Initialize(userInfo.full_name,userInfo.id.ToString(),APIRequest.instance.userInfo.info.days_vip.ToString());

        // The notification and activation-code buttons are toggled together: both show only for
        // Vietnamese or Thai outside review mode, and both hide otherwise.
        if(IsShowActiveCodeByLanguage() == false || HomeManager.instance.isReview)
        {
            BtnNotify.SetActive(false);
            btnActiveCode.SetActive(false);
        }
        else
        {
            BtnNotify.SetActive(true);
            btnActiveCode.SetActive(true);
        }

        // Added once per instance in Start. It always passes isBackHome false and the channel
        // "HomeScreen".
        ButtonDangKyMua.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickDangKyMua(false, "HomeScreen");
        });

    }

    public bool IsShowActiveCodeByLanguage()
    {
        // Exact, case-sensitive match against the language names configured in LeanLocalization.
        return LeanLocalization.CurrentLanguage.Equals("Vietnamese") || LeanLocalization.CurrentLanguage.Equals("Thai");
    }

    void Update()
    {

        // Every panel opened from here is instantiated under this transform, which raises the
        // child count. Going back on Escape therefore needs the count to be exactly 9, so pressing
        // Escape while a child panel is open does nothing here.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(gameObject.transform.childCount);

            if(gameObject.transform.childCount == 9)
            {
                HomeManager.instance.OnClickBackInfoParent();
            }
            
        }

    }

    public void Initialize(string _name,string _id, string _daysVip)
    {
        // A null or empty name shows the translated parentsName text instead.
        if(!string.IsNullOrEmpty(_name))
        {
            nameText.text = _name;
        }
        else
        {
            nameText.text = LeanLocalization.GetTranslationText("settings/parentsName");
        }
        idText.text = _id;
        // Example: _daysVip "30" becomes "30" followed by a space and the translated VIPdays text.
        daysVipText.text = _daysVip + " " + LeanLocalization.GetTranslationText("user/VIPdays");
    }

    /// <summary>
    /// isBackHome is stored on HomeManager whenever a panel is opened, and chanel is passed to the
    /// analytics calls. BeginCheckoutStep_1 runs at the end for every language, even when no panel
    /// opens.
    /// </summary>
    public void OnClickDangKyMua(bool isBackHome, string chanel)
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                // English and Portuguese follow the same path: the review prefab opens, isBackHome
                // is set and the IAP event is logged.
                Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                HomeManager.instance.isBackHome = isBackHome;
                UsingFirebaseAnalytic.instance.IAP(chanel);
                break;
            case "Thai":
                // For Thai, only an OK dialog with an empty close callback appears; no panel opens
                // and isBackHome is left unchanged.
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                        LeanLocalization.GetTranslationText("feature/unavailable"),
                        LeanLocalization.GetTranslationText("common/close"), "", "",
                        PopupManager.DialogType.OkDialog,
                        null, () =>
                        {
                        }, null, null);
                break;
            case "Portuguese":
                Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                HomeManager.instance.isBackHome = isBackHome;
                UsingFirebaseAnalytic.instance.IAP(chanel);
                break;
            case "Vietnamese":
            // Any language not listed above falls through to the Vietnamese path.
            default:
                // In review mode the same review prefab opens as for English.
                if (HomeManager.instance.isReview)
                {
                    Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                    HomeManager.instance.isBackHome = isBackHome;
                    UsingFirebaseAnalytic.instance.IAP(chanel);
                }
                else
                {
                    // The key selects the resource prefab, price and analytics event. With this
                    // value the register_Op_1_890 branch runs: PanelRegister_Option_1_Resource
                    // loads, its price is set to 890 and OpenRegisterFlow is logged. An unmatched
                    // key takes the final else, which behaves like "default".
                    string key = "register_Op_1_890";
                    GameObject obj = null;
                    var panelType  = "default";
                    // The two webview branches load the same resource. They differ only in the
                    // SetABTest flag (false or true) and the analytics event (COD or COD_AB).
                    if (key.Equals("default"))
                    {
                        obj = Instantiate(Resources.Load<GameObject>("PanelGoiCuocUniWebViewNew_Resource"), gameObject.transform);
                        UsingFirebaseAnalytic.instance.COD(chanel);
                        var ps = obj.GetComponent<PanelGoiCuocUniWebView>();
                        if (ps)
                        {
                            ps.SetABTest(false);
                        }
                        panelType = "default";
                    }
                    else if (key.Equals("default_AB_Btn"))
                    {
                        obj = Instantiate(Resources.Load<GameObject>("PanelGoiCuocUniWebViewNew_Resource"), gameObject.transform);
                        var ps = obj.GetComponent<PanelGoiCuocUniWebView>();
                        if (ps)
                        {
                            ps.SetABTest(true);
                        }
                        panelType = "default_AB_Btn";
                        UsingFirebaseAnalytic.instance.COD_AB(chanel);
                    }
                    else if (key.Equals("register_Op_1"))
                    {
                        obj = Instantiate(Resources.Load<GameObject>("PanelRegister_Option_1_Resource"), gameObject.transform);
                        panelType = "register_Op_1";
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(panelType);
                    }
                    else if (key.Equals("register_Op_1_890"))
                    {
                        obj = Instantiate(Resources.Load<GameObject>("PanelRegister_Option_1_Resource"), gameObject.transform);
                        panelType = "register_Op_1_890";
                        
                        RegisterPanelCtrl ps = obj.GetComponent<RegisterPanelCtrl>();

                        // The price is set only if the loaded prefab has a RegisterPanelCtrl.
                        if (ps != null)
                        {
                            ps.SetPriceABTest(890);
                        }
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(panelType);
                    }
                    else if (key.Equals("register_Op_2"))
                    {
                        obj = Instantiate(Resources.Load<GameObject>("PanelRegister_Option_2_Resource"), gameObject.transform);

                        panelType = "register_Op_2";
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(panelType);
                    }
                    else if (key.Equals("register_Op_2_890"))
                    {
                        
                        obj = Instantiate(Resources.Load<GameObject>("PanelRegister_Option_2_Resource"), gameObject.transform);
                        panelType = "register_Op_2_890";
                        
                        RegisterPanelCtrl ps = obj.GetComponent<RegisterPanelCtrl>();

                        if (ps != null)
                        {
                            ps.SetPriceABTest(890);
                        }
                        
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(panelType);
                    }
                    else
                    {
                        obj = Instantiate(Resources.Load<GameObject>("PanelGoiCuocUniWebViewNew_Resource"), gameObject.transform);
                        UsingFirebaseAnalytic.instance.COD(chanel);
                        var ps = obj.GetComponent<PanelGoiCuocUniWebView>();
                        if (ps)
                        {
                            ps.SetABTest(false);
                        }
                        panelType = "default";
                    }

                    // This runs for whichever panel was created. Init receives panelType, for
                    // example "register_Op_1_890", but only when the root has a RegisterPanelCtrl.
                    RegisterPanelCtrl
                        registerCtrl = obj.GetComponent<RegisterPanelCtrl>();
                    
                    if (registerCtrl != null)
                    {
                        registerCtrl.Init(panelType);
                    }
                    
                    // Set only on this non-review path after the panel exists, the same way as in
                    // the other languages' branches.
                    HomeManager.instance.isBackHome = isBackHome;
                    
                }
                break;
        }

        UsingFirebaseAnalytic.instance.BeginCheckoutStep_1();
    }

    public void OnclikNhapMaKichHoat()
    {
        Instantiate(NhapMaKichHoatPrefab, gameObject.transform);
    }
    
    public void OnClickKetQuaHocTap()
    {
        HomeManager.instance.OpenLearningOutcomeStatements();
    }

    public void OnClickShowProfile()
    {
        Instantiate(profilePrefab, gameObject.transform);
    }

    public void OnClickUserConfig()
    {
        Instantiate(userConfigPrefab, gameObject.transform);
    }

    public void ShowDirectUserConfig()
    {
        GameObject obj = Instantiate(userConfigPrefab, gameObject.transform);
        // GetComponent returns null if the prefab root lacks UserConfigForm, and ShowUserInfo
        // would then throw.
        obj.GetComponent<UserConfigForm>().ShowUserInfo();
    }

    public void OnClickGiaoVienPhuDao()
    {
        // Only Vietnamese reaches the teacher connection; every other language gets the
        // unavailable dialog.
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            HomeManager.instance.KetNoiGiaoVien();
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                    LeanLocalization.GetTranslationText("feature/unavailable"),
                    LeanLocalization.GetTranslationText("common/close"), "", "",
                    PopupManager.DialogType.OkDialog,
                    null, () =>
                    {
                    }, null, null);
        }

    }

    public void OnClickNotifyBtn()
    {
        Instantiate(notifyPanelPrefab, gameObject.transform);
    }

    public void OnClickCauHoiThuongGap()
    {
        HomeManager.instance.CauHoiThuongGap();
    }
}
