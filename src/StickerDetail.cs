/*
 * Opens a sticker's detail view by instantiating StikerDetailPrefab under HomeManager's sticker
 * panel and copying this object's sprite into it. OnClickShowStickerDetail also downloads the
 * sticker's audio as MPEG from LocalPathUtils.domain plus urlAudio and plays it on audioSource.
 * OnclickStickerVisible plays a fixed sound effect instead. A static field holds the latest
 * spawned LapLanhAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

public class StickerDetail : MonoBehaviour
{

    public GameObject Image;

    public GameObject StikerDetailPrefab;
    public string urlAudio;
    public string urlImg;
    public AudioSource audioSource;
    public GameObject LapLanhAnimation;
    /// <summary>
    /// Shared by every instance: SinhLaplanh overwrites it, so DestroyLaplanh removes only the most
    /// recent spawn.
    /// </summary>
    public static GameObject aniLapLanh;
    public int id;
    bool check;

    void OnEnable()
    {
        if (audioSource != null)
        {
            // Clears the clip on every enable, so a reused sticker does not replay the previous
            // clip.
            audioSource.clip = null;
        }
    }

    public void OnClickShowStickerDetail()
    {
        GameObject obj = Instantiate(StikerDetailPrefab, HomeManager.instance.PanelSticker.transform);

        obj.GetComponent<ItemSticker>().Image.GetComponent<Image>().sprite = this.gameObject.GetComponent<Image>().sprite;
        // Hides the first child of the copied image in this detail view.
        obj.GetComponent<ItemSticker>().Image.transform.GetChild(0).gameObject.SetActive(false);

        if (urlAudio != "")
        {
            StartCoroutine(LoadAudioClip(LocalPathUtils.domain + urlAudio));
        }
    }

    /// <summary>
    /// A failed request is only logged. The using block disposes the request after the clip is
    /// read, and audioSource must be assigned for playback.
    /// </summary>
    IEnumerator LoadAudioClip(string urlClip)
    {
        using (var www = UnityWebRequestMultimedia.GetAudioClip(urlClip, AudioType.MPEG))
        {
            yield return www.Send();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);
                audioSource.clip = myClip;
                audioSource.Play();
            }
        }
    }

    private void LoadImageSticker(string urlImg)
    {
        string pathNew = Application.persistentDataPath + urlImg;
        if (File.Exists(pathNew))
        {
            byte[] bytes = File.ReadAllBytes(pathNew);
            // The 8x8 size is a placeholder that LoadImage replaces with the decoded image's size.
            Texture2D texture = new Texture2D(8, 8);
            texture.LoadImage(bytes);
            Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            GetComponent<Image>().sprite = sp;
            GetComponent<Button>().enabled = true;
        }
    }

    public void DestroyGameObject()
    {
        // Stops SoundManager's effect source first, so a sound started from this view does not
        // outlive it.
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }

    public void OnclickStickerVisible()
    {
        SoundManager.instance.StopfxSource();
        GameObject obj = Instantiate(StikerDetailPrefab, HomeManager.instance.PanelSticker.transform);

        obj.GetComponent<ItemSticker>().Image.GetComponent<Image>().sprite = this.gameObject.GetComponent<Image>().sprite;
        SoundManager.instance.PlayFxSound(SoundManager.instance.MO_STICKER);

    }

    public void SinhLaplanh()
    {
        aniLapLanh = Instantiate(LapLanhAnimation);

    }

    public void DestroyLaplanh()
    {
        Destroy(aniLapLanh);
    }

}
