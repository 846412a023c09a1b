/*
 * Drives a registration form that serves either as a popup opened through RegisterPanelCtrl or as
 * the inline form at the panel's bottom (mIsPopup false). OnRegister checks three fields, shows a
 * warning for each empty one, and starts APIRequest's buy-package coroutine. That coroutine
 * reports back through CallBackBuyPackage, which opens the success popup and marks the panel as
 * registered. Each step is reported to the analytics wrapper with the tracking line and A/B key.
 * Every frame, Update refreshes a countdown to midnight and lifts the form while a field has
 * focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class RegisterPopupCtrl : MonoBehaviour {

    public InputField mInputName;
    public InputField mInputPhone;
    public InputField mInputAddress;
    string mAB_Key;
    /// <summary>
    /// Set by OnEnter for the popup, or by SetTrackingLine for the inline form.
    /// </summary>
    string mTrackingLine = "";
    /// <summary>
    /// Set only in OnEnter, so the inline form has no parent until CallBackBuyPackage looks one up.
    /// </summary>
    private RegisterPanelCtrl mParentPanle;

    /// <summary>
    /// Its children are the warnings in a fixed order: 0 for name, 1 for phone, 2 for address.
    /// OnRegister indexes them that way.
    /// </summary>
    public GameObject mErrorText;
    public GameObject mCountDownTxt;

    public GameObject mSucessPopup;

    /// <summary>
    /// Selects where the success popup returns: mParentPanle for the popup, mStaticRegisterPanel
    /// for the inline form.
    /// </summary>
    public bool mIsPopup;

    public RegisterPanelCtrl mStaticRegisterPanel;
    // Use this for initialization
    void Start () {
        string phone = APIRequest.instance.userInfo.info.phone;
        mInputPhone.text = phone;

        int numOfWarn = mErrorText.transform.childCount;
        for (int i = 0; i < numOfWarn; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        mInputFieldsInSection = new List<InputField>();
        mInputFieldsInSection.Add(mInputName);
        mInputFieldsInSection.Add(mInputPhone);
        mInputFieldsInSection.Add(mInputAddress);
    }

    public void SetTrackingLine(string line)
    {
        mTrackingLine = line;
    }

    public void SetABTest(string ab)
    {
        mAB_Key = ab;
    }

	/// <summary>
	/// Logs the opening before showing the form, then clears old warnings and entries. The phone
	/// field is refilled from the stored user info instead of being blanked.
	/// </summary>
	public void OnEnter(RegisterPanelCtrl parrent, string abKey, string fromWhich)
    {
        mTrackingLine = fromWhich;
        UsingFirebaseAnalytic.instance.OpenRegisterPopup(fromWhich, abKey);
        mParentPanle = parrent;
        mAB_Key = abKey;
        this.gameObject.SetActive(true);
        int numOfWarn = mErrorText.transform.childCount;
        for (int i = 0; i < numOfWarn; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        string phone = APIRequest.instance.userInfo.info.phone;
        mInputPhone.text = phone;
        mInputName.text = "";
        mInputAddress.text = "";
    }
    /// <summary>
    /// mIsFocused becomes true once any field gains focus, and mNumOfTry counts failed validations.
    /// OnClose reports both and then resets them, so each opening is reported on its own.
    /// </summary>
    bool mIsFocused = false;
    int mNumOfTry = 0;
    public void OnClose()
    {
        UsingFirebaseAnalytic.instance.CloseRegisterPopup(mTrackingLine, mAB_Key, mIsFocused, mNumOfTry);
        // Resumes the parent panel's video; this needs mParentPanle, which only OnEnter sets.
        mParentPanle.OnEnter();
        this.gameObject.SetActive(false);
        mIsFocused = false;
        mNumOfTry = 0;
    }
    public void OnRegister()
    {
        int numOfWarn = mErrorText.transform.childCount;
        for (int i = 0; i < numOfWarn; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        string name = mInputName.text;
        string phone = mInputPhone.text;
        string address = mInputAddress.text;
        // All three fields are checked before returning, so every missing field shows its warning
        // at once. Only an exactly empty string fails; whitespace passes.
        bool check = true;
        if(name == "")
        {
            mErrorText.transform.GetChild(0).gameObject.SetActive(true);
            check = false;
        }
        if (phone == "")
        {
            mErrorText.transform.GetChild(1).gameObject.SetActive(true);
            check = false;
        }
        if (address == "")
        {
            mErrorText.transform.GetChild(2).gameObject.SetActive(true);
            check = false;
        }
        if (check)
        {
            // When nothing is stored, -1 and an empty token are sent as they are.
            int uid = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            // The third analytics argument is 1 for a request that passed validation and 0 for one
            // that failed.
            UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 1);
            StartCoroutine(APIRequest.instance.ApiBuyPackage(name, phone, address, "1", "1", uid.ToString(), token, "","","","", CallBackBuyPackage));
        }
        else
        {
            UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 0);
            mNumOfTry++;

        }
    }
    /// <summary>
    /// The bool reports whether the request completed, and resultCode 1 means success. The
    /// RegisterResult codes are 0 for success, 1 for a rejected result and 2 for a failed request.
    /// </summary>
    private void CallBackBuyPackage(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                Debug.Log("BUY SUCSESS");
                if(mParentPanle == null)
                {
                    // Falls back to the RegisterPanelCtrl on the parent transform when the form
                    // was never opened through OnEnter.
                    mParentPanle = this.gameObject.transform.parent.gameObject.GetComponent<RegisterPanelCtrl>();
                }
                // The popup hides itself and resets its counters. The inline form stays visible
                // and reports to mStaticRegisterPanel instead.
                if (mIsPopup)
                {
                    this.gameObject.SetActive(false);
                    mIsFocused = false;
                    mNumOfTry = 0;
                    mSucessPopup.GetComponent<RegisterSuccessCtrl>().OnEnter(mParentPanle);
                    mParentPanle.OnUserRegistered();
                }
                else
                {
                    mSucessPopup.GetComponent<RegisterSuccessCtrl>().OnEnter(mStaticRegisterPanel);
                    mStaticRegisterPanel.OnUserRegistered();
                }
                UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 0);
            }
            else
            {
                UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 1);
                // Shows an OK dialog whose close action does nothing, so the form stays as it is
                // for another try.
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () =>
                {

                }, null, null);
            }

        }
        else
        {
            UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 2);
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () =>
            {

            }, null, null);
        }
    }

    // Update is called once per frame
    void Update () {
        DateTime now = DateTime.Now;
        // At 10:15:30 this shows 00:13:44:29, the time left until midnight.
        int h = 23 - now.Hour;
        int m = 59 - now.Minute;
        int s = 59 - now.Second;
        mCountDownTxt.GetComponent<TextMeshProUGUI>().text = "00:" + h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");

        bool anyFieldFocused = false;
        float limitMove = 0;
        // The checks run in order and later ones overwrite limitMove, so if several fields
        // reported focus, the address value of 680 would win.
        if (mInputName.isFocused)
        {
            anyFieldFocused = true;
            limitMove = 800;
        }
        if (mInputPhone.isFocused)
        {
            anyFieldFocused = true;
            limitMove = 750;
        }
        if (mInputAddress.isFocused)
        {
            anyFieldFocused = true;
            limitMove = 680;
        }
        if (anyFieldFocused)
        {
            mIsFocused = true;
            float keyBoardHeight = GetKeyboardHeight();
            // The lift is the keyboard height minus the field's limit, clamped so it is never
            // negative, then scaled from a 750-wide reference to the screen width. Example: a
            // height of 1000 with the address focused gives 320, and on a 1080-wide screen 320 ×
            // 1.44 = 460.8.
            float move = keyBoardHeight - limitMove;
            move = Mathf.Clamp(move, 0, move);
            move *= Screen.width / 750f;
            Debug.Log("virtual keyboard hight: " + keyBoardHeight);
            var position = mMainObj.GetComponent<RectTransform>().anchoredPosition;
            position.y = move;
            mMainObj.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            // With no field focused, the form snaps back to its anchored origin.
            mMainObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
    }

    public GameObject mMainObj;

    public int GetKeyboardHeight()
    {
        return 0;
    }

    List<InputField> mInputFieldsInSection;

}
