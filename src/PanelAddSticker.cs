/*
 * Plays a gift-box animation that reveals a sticker, then flies the sticker to a button and
 * closes. Start runs PlayGiftReveal, which records the finished lesson id and creates the sticker
 * from HomeManager's URL. It then shakes and opens the box with DOTween and timed waits, and
 * leaves the sticker bobbing until it is tapped. A tap runs FlyStickerToButton, which stops the
 * bobbing, shrinks the sticker onto btnSticker, scales the panel out, tells HomeManager, and
 * destroys the panel. Start also swaps the background for the mid_autumn theme.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;

public class PanelAddSticker : MonoBehaviour
{
    public GameObject Nap;
    public GameObject HopQua;
    public GameObject StickerPrefab;
    public GameObject HopParrent;
    /// <summary>
    /// Created in PlayGiftReveal. ReplayGiftReveal and FlyStickerToButton both dereference it, so
    /// it must exist before either runs.
    /// </summary>
    GameObject pSticker;
    public GameObject btnSticker;
    public Sprite[] listGirl;
    public Sprite[] listBoy;
    public GameObject GroupChon1;
    public GameObject ImageFake;
    public GameObject ChosseGril;
    public GameObject ChosseBoy;
    public Image mBg;
    public Sprite mMidAutumBg;
    public Color mDefaultBgColor;

    void Start()
    {
        StartCoroutine(PlayGiftReveal());

        string eventName = HomeManager.GetThemeEvent();
        // Only the mid_autumn theme changes the background. The color is set to white so the
        // sprite is not tinted; any other theme keeps the Inspector values.
        if (!string.IsNullOrEmpty(eventName) && eventName == "mid_autumn")
        {
            mBg.sprite = mMidAutumBg;
            mBg.color = Color.white;
        }
        
    }
    IEnumerator PlayGiftReveal()
    {
        // Copies the static lesson id, as a string, into the instance field before the reveal
        // starts.
        HomeManager.instance.IdlessonFinished = HomeManager.idLesson.ToString();
        HopQua.SetActive(true);
        btnSticker.SetActive(true);
        pSticker = Instantiate(StickerPrefab, HopParrent.transform);
        // Set right after Instantiate, before the sticker's Start runs, so Sticker1 already has
        // the URL when it starts.
        pSticker.GetComponent<Sticker1>().urlImg = HomeManager.instance.urlSticker;
        SoundManager.instance.PlayFxSound("zoom_in_sfx");
        // The scale reaches 1 in 1s; the 1.5s wait lets the bounce settle before the shake.
        HopQua.transform.DOScale(1, 1).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(1.5f);
        // Needs an AudioSource on this object. Its volume drops to 0.3 during the opening and
        // returns to 1 once the sticker has risen.
        gameObject.GetComponent<AudioSource>().volume = 0.3f;
        SoundManager.instance.PlayFxSound("open_gift");
        // Five 0.1s turns alternate between +5 and -5 degrees, then a sixth returns to 0; each is
        // awaited, giving a 0.6s shake.
        HopQua.transform.DORotate(new Vector3(0, 0, 5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, -5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, 5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, -5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, 5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
        yield return new WaitForSeconds(0.5f);
        // The lid moves to world y 10 and is hidden one second later.
        Nap.transform.DOMoveY(10, 0.5f);
        yield return new WaitForSeconds(1);
        Nap.SetActive(false);
        // The rise to y 1.5 takes 1.5s and the wait is 2s, so the bobbing loop starts from 1.5.
        pSticker.transform.DOMoveY(1.5f, 1.5f);
        yield return new WaitForSeconds(2);
        gameObject.GetComponent<AudioSource>().volume = 1;
        // Endless yoyo between 1.5 and 1.6; it stays until killed in FlyStickerToButton.
        pSticker.transform.DOMoveY(1.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        // The handler is added only now, so taps during the animation do nothing.
        pSticker.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickSticker();
        });
        // The first child shows while the sticker can be tapped; FlyStickerToButton hides it
        // again.
        pSticker.transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Same reveal as PlayGiftReveal without the setup; it needs pSticker to exist already.
    /// </summary>
    IEnumerator ReplayGiftReveal()
    {
        HopQua.transform.DOScale(1, 1).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(1.5f);
        gameObject.GetComponent<AudioSource>().volume = 0.3f;
        SoundManager.instance.PlayFxSound("open_gift");
        HopQua.transform.DORotate(new Vector3(0, 0, 5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, -5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, 5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, -5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, 5), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
        yield return new WaitForSeconds(0.5f);
        Nap.transform.DOMoveY(10, 0.5f);
        yield return new WaitForSeconds(1);
        Nap.SetActive(false);
        pSticker.transform.DOMoveY(1.5f, 1.5f);
        yield return new WaitForSeconds(2);
        gameObject.GetComponent<AudioSource>().volume = 1;
        pSticker.transform.DOMoveY(1.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        pSticker.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickSticker();
        });
        pSticker.transform.GetChild(0).gameObject.SetActive(true);

    }
    /// <summary>
    /// Logs only the result; message is ignored.
    /// </summary>
    public void Callbackgender(bool isSuccess, string message)
    {
        if (isSuccess)
        {
            Debug.Log("UPDATE THANH CONG GENDER");
        }
        else
        {
            Debug.Log("UPDATE KHONG THANH CONG GENDER");
        }
    }

    public void OnClickSticker()
    {
        StartCoroutine(FlyStickerToButton());
    }

    IEnumerator FlyStickerToButton()
    {
        // Killing by transform stops the endless yoyo. Otherwise that loop would keep changing y
        // while DOMove runs.
        DOTween.Kill(pSticker.transform);

        pSticker.transform.GetChild(0).gameObject.SetActive(false);
        pSticker.transform.DOMove(btnSticker.transform.position, 1);
        // Incremental loops add 180 degrees every 0.1s with no end; the spin stops only when the
        // object is destroyed.
        pSticker.transform.DORotate(new Vector3(0, 0, 180), 0.1f).SetLoops(-1, LoopType.Incremental);
        pSticker.transform.DOScale(0, 1);
        // This wait covers the 1s move and scale; the next wait matches the 0.5s panel scale-out.
        yield return new WaitForSeconds(1.5f);
        transform.gameObject.transform.DOScale(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        HomeManager.instance.OnClickButtonSticker(false);
        Destroy(gameObject);
    }
}
