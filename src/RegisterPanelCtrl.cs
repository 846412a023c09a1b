/*
 * Runs a scrolling registration panel with an embedded video, a price A/B variant and three popups
 * (register, detail, keep-user). Opening any popup first calls OnExit, which pauses the video and
 * shows its overlay children; popups call OnEnter when they close, which resumes it. Update drives
 * the auto-scroll that OnScrollToBottom starts, and pauses the video once the content scrolls
 * outside a configured band. OnQuit offers the keep-user popup once before a real quit, unless
 * OnUserRegistered has been called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class RegisterPanelCtrl : MonoBehaviour
{
    public GameObject mRegisterPopup;
    public GameObject mDetailPopup;
    public GameObject mKeepUserPopup;
    public GameObject mVideoPlayer;

    public GameObject mPos1Obj;
    public GameObject mPos6Obj;
    public GameObject mPopupImageObj;
    public GameObject mKeepUsetImageObj;
    public Sprite mPos1_Price_890;
    public Sprite mPopup_Price_890;
    public Sprite mKeepUser_890;
    /// <summary>
    /// Counts how often the keep-user popup has been shown; OnQuit only checks whether it is still
    /// zero.
    /// </summary>
    int mUserLeftCounter = 0;
    string mAB_Key;
    /// <summary>
    /// Only the value 890 swaps in the alternate sprites; any other value leaves the sprites
    /// assigned in the inspector.
    /// </summary>
    int mABTestPrice = 480;
    bool mIsRegistered = false;

    void Start()
    {
        mRegisterPopup.SetActive(false);
        mDetailPopup.SetActive(false);
        mKeepUserPopup.SetActive(false);
        // The field initializer sets mIsVideoPlaying to true, so it is overwritten here to match
        // whether Play is actually called. Otherwise the first OnClickVideo would toggle the wrong
        // way.
        mIsVideoPlaying = mIsAutoPlayVideo;
        if (mIsAutoPlayVideo)
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Play();
        }

        // Repeats the swap from SetPriceABTest, so the variant is applied whether the price is set
        // before or after Start.
        if (mABTestPrice == 890)
        {
            mPos1Obj.GetComponent<Image>().sprite = mPos1_Price_890;
            mPopupImageObj.GetComponent<Image>().sprite = mPopup_Price_890;
            mPos6Obj.GetComponent<Image>().sprite = mPopup_Price_890;
            mKeepUsetImageObj.GetComponent<Image>().sprite = mKeepUser_890;
        }
    }
    public void SetPriceABTest(int price)
    {
        mABTestPrice = price;
        if (mABTestPrice == 890)
        {
            mPos1Obj.GetComponent<Image>().sprite = mPos1_Price_890;
            mPopupImageObj.GetComponent<Image>().sprite = mPopup_Price_890;
            mPos6Obj.GetComponent<Image>().sprite = mPopup_Price_890;
            mKeepUsetImageObj.GetComponent<Image>().sprite = mKeepUser_890;
        }
    }
    /// <summary>
    /// The stored key is passed to every popup and read by Update during auto-scroll. Update calls
    /// Contains on it, so Init must run before OnScrollToBottom.
    /// </summary>
    public void Init(string abTestKey)
    {
        mAB_Key = abTestKey;
    }
    public GameObject mScrollRect;
    bool mIsVideoPlaying = true;
    public bool mIsAutoPlayVideo = false;
    public float mLimitUpVideo;
    public float mLimitDownVideo;
    /// <summary>
    /// The video player's children act as a paused overlay: they are hidden while it plays and
    /// shown while it is paused, the same rule OnEnter and OnExit follow.
    /// </summary>
    public void OnClickVideo()
    {
        mIsVideoPlaying = !mIsVideoPlaying;
        if (mIsVideoPlaying)
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Play();
            int numOfChild = mVideoPlayer.transform.childCount;
            for (int i = 0; i < numOfChild; i++)
            {
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Pause();
            int numOfChild = mVideoPlayer.transform.childCount;
            for (int i = 0; i < numOfChild; i++)
            {
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
    public void OnUserRegistered()
    {
        mIsRegistered = true;
    }
    public void OnShowRegisterPopup(string from = "null")
    {
        OnExit();
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(this,mAB_Key, from);
    }
    public void OnShowDetailPopup()
    {
        OnExit();
        mDetailPopup.GetComponent<DetailPopupCtrl>().OnEnter(this, mAB_Key);
    }
    public void OnShowKeepUserPopup()
    {
        OnExit();
        // The increment happens on every showing, so after the first one OnQuit goes straight to
        // ForceQuitPanel.
        mUserLeftCounter++;
        mKeepUserPopup.GetComponent<KeepUserPopupCtrl>().OnEnter(this, mAB_Key);
    }
    /// <summary>
    /// Example: an unregistered user quits once and sees the keep-user popup, which sets the
    /// counter to 1; a second quit destroys the panel. After OnUserRegistered, the first quit
    /// already destroys it.
    /// </summary>
    public void OnQuit()
    {
        if(mUserLeftCounter ==0 && !mIsRegistered)
        {            
            OnShowKeepUserPopup();
            return;
        }
        ForceQuitPanel();
    }
    /// <summary>
    /// The panel is destroyed in both branches; when HomeManager.instance.isBackHome is true,
    /// OnClickBackInfoParent runs first.
    /// </summary>
    public void ForceQuitPanel()
    {
        if (!HomeManager.instance.isBackHome)
            Destroy(this.gameObject);
        else
        {
            HomeManager.instance.OnClickBackInfoParent();
            Destroy(this.gameObject);
        }
    }


    #region inAndOut

    /// <summary>
    /// Called by the popups when they close. Setting the flag back to true lets Update's range
    /// check pause the video again.
    /// </summary>
    public void OnEnter()
    {
        mIsVideoPlaying = true;
        mVideoPlayer.GetComponent<VideoPlayer>().Play();
        int numOfChild = mVideoPlayer.transform.childCount;
        for (int i = 0; i < numOfChild; i++)
        {
            mVideoPlayer.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnExit()
    {
        mIsVideoPlaying = false;
        mVideoPlayer.GetComponent<VideoPlayer>().Pause();
        int numOfChild = mVideoPlayer.transform.childCount;
        for (int i = 0; i < numOfChild; i++)
        {
            mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
    #endregion

    public RegisterPopupCtrl mBottomForm;
    /// <summary>
    /// Prepares the inline form at the bottom with the tracking line and A/B key, and turns off
    /// manual vertical scrolling so the user cannot fight the auto-scroll. Update turns scrolling
    /// back on when it stops.
    /// </summary>
    public void OnScrollToBottom(string trackingLine = "null")
    {
        mBottomForm.SetTrackingLine(trackingLine);
        mBottomForm.SetABTest(mAB_Key);
        mScrollRect.GetComponent<MyScrollRect>().vertical = false;
        mIsActiveAutoScroll = true;
    }

    bool mIsActiveAutoScroll = false;
    public float mAutoScrollSpd;
    void Update()
    {
        if (mIsActiveAutoScroll)
        {
            // The stop height depends on the A/B key: 8615 for keys containing "Op_1", 7991
            // otherwise. Example: with mAutoScrollSpd 2000 at 50 frames per second, y rises 40 per
            // frame until it passes the limit, is clamped to it, and scrolling control returns to
            // the user.
            float topLimit = 7991;
            if(mAB_Key.Contains("Op_1"))
            {
                topLimit = 8615;
            }
            // The scrolled content is taken to be the first child of the scroll rect object.
            var contentPosition = mScrollRect.transform.GetChild(0).gameObject.GetComponent<RectTransform>().anchoredPosition;
            contentPosition.y += mAutoScrollSpd * Time.deltaTime;
            if (contentPosition.y > topLimit)
            {
                contentPosition.y = topLimit;
                mIsActiveAutoScroll = false;
                mScrollRect.GetComponent<MyScrollRect>().vertical = true;
            }
            mScrollRect.transform.GetChild(0).gameObject.GetComponent<RectTransform>().anchoredPosition = contentPosition;
        }
        if (mIsVideoPlaying)
        {
            var contentPosition = mScrollRect.transform.GetChild(0).gameObject.GetComponent<RectTransform>().anchoredPosition;
            // mLimitUpVideo must be the smaller bound. Example: with limits 0 and 1200, a content
            // y of 1500 pauses the video. It does not resume when the content scrolls back;
            // OnClickVideo or OnEnter must restart it.
            if (contentPosition.y < mLimitUpVideo || contentPosition.y > mLimitDownVideo)
            {
                mIsVideoPlaying = false;
                mVideoPlayer.GetComponent<VideoPlayer>().Pause();
                int numOfChild = mVideoPlayer.transform.childCount;
                for (int i = 0; i < numOfChild; i++)
                {
                    mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
    }

}
