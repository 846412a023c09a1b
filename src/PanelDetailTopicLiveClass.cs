/*
 * Shows the details of a live-class topic. Start finds the parent LiveClassController and wires
 * the join button to JoinClass(false) and the replay button to JoinClass(true). Both forward to
 * the controller. A "mid_autumn" theme swaps in the themed background sprite; any other theme
 * keeps the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelDetailTopicLiveClass : MonoBehaviour
{
    LiveClassController liveClassController;
    public GameObject Title;
    public GameObject Description;
    public GameObject PhatTrucTiep;
    public GameObject PhatLai;
    public GameObject ImgLine1;
    public GameObject ImgLine2;
    public GameObject TextLine1;
    public GameObject TextLine2;
    public Sprite SpriteLive;
    public Sprite SpriteTime;
    public GameObject TextTimeLine1;
    public GameObject TextTimeline2;
    public GameObject BtnThamGiaLiveClass;
    public GameObject BtnTime;
    public GameObject BtnXemLai;
    public GameObject btnChuaDenGio;
    public GameObject BgImgContent;
    public GameObject ImageLive;
    public Image mBg;
    public Sprite mMidAutumnBg;
    private void Start()
    {
        // JoinClass depends on this lookup, so the buttons only work once Start has run under a
        // LiveClassController.
        liveClassController = GetComponentInParent<LiveClassController>();
        BtnThamGiaLiveClass.GetComponent<Button>().onClick.AddListener(() =>
        {
            JoinClass(false);
        });
        BtnXemLai.GetComponent<Button>().onClick.AddListener(() =>
        {
            JoinClass(true);
        });

        var theme = HomeManager.GetThemeEvent();
        if (!string.IsNullOrEmpty(theme))
        {
            if (theme == "mid_autumn")
            {
                mBg.sprite = mMidAutumnBg;
            }
        }
    }

    public void OnClickBack()
    {
        // Destroy is deferred to the end of the frame, so the two calls below still run.
        Destroy(gameObject);
        HomeManager.instance.ClearAllDataGames();
        SoundManager.instance.PauseIsPlayMusicBackGround(false);

    }

    public void JoinClass(bool isReplay)
    {
        liveClassController.OnClickLiveClass(isReplay);
    }


}
