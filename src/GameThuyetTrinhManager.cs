/*
 * Runs an activity for one gameID. Start loads that game's Data from APIRequest.instance.dicData,
 * shows the back button's first child, hides the pause button and calls FillData. Question 0 is
 * the prompt: its text is shown and its clip is played. Every later question becomes a thumbnail
 * button that stops the prompt audio and opens a video with that question's URL. Images and clips
 * come from GameDataPool by matching a resource name to a question id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameThuyetTrinhManager : MonoBehaviour
{
    [HideInInspector]
    public int gameID;
    Data data;
    public Text textQuestion;

    public GameObject ImgVideoPrefab;

    public GameObject ParentImagesContent;

    public GameObject VideoPrefab;


    GameObject btnPause;
    GameObject btnBack;
    void Awake()
    {
        Debug.Log(gameID);
    }
    void Start()
    {
        // gameID must be set after Instantiate and before the first frame, since Awake has already
        // run by then and only logs the prefab's value.
        data = APIRequest.instance.dicData[gameID.ToString()];

        btnBack = GameObject.FindGameObjectWithTag("BtnBackActivity");
        if (btnBack != null)
        {
            btnBack.transform.GetChild(0).gameObject.SetActive(true);
        }


        btnPause = GameObject.FindGameObjectWithTag("BtnPause");
        if(btnPause != null)
        {
                btnPause.SetActive(false);
        }
    
        FillData();

    }

    void FillData()
    {
        textQuestion.text = data.questions[0].text;
        int step = data.questions[0].id;

        gameObject.GetComponent<AudioSource>().clip = SetQuestionAudioClip(step);
        gameObject.GetComponent<AudioSource>().Play();

        // The loop starts at 1 because question 0 is the prompt handled above, so a game with one
        // question gets no thumbnails.
        for (int i = 1; i < data.questions.Count; i++)
        {
            int questionId = data.questions[i].id;
            // urlVideo is declared inside the loop body, so each listener's closure keeps its own
            // question's URL rather than the last one.
            string urlVideo = data.questions[i].video;

            GameObject imgVideo = Instantiate(ImgVideoPrefab,ParentImagesContent.transform);
            imgVideo.GetComponent<Image>().sprite = SetSpriteQuestionDirect(questionId);
            imgVideo.GetComponent<Button>().onClick.AddListener(()=>{
                OnClickImgVideo(urlVideo);
            });
        }        
    }

    public void OnClickImgVideo(string url)
    {
        gameObject.GetComponent<AudioSource>().Stop();
        GameObject obj = Instantiate(VideoPrefab,gameObject.transform);
        obj.GetComponent<VideoGameTT>().url = url;
    }
    // Get audio clip
    AudioClip SetQuestionAudioClip(int step)
    {
        List<Audio_Details> listAudioClips;
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out listAudioClips))
        {
            for (int i = 0; i < listAudioClips.Count; i++)
            {
                if (listAudioClips[i].resourceName.Equals(step.ToString()))
                {
                    return listAudioClips[i].audio;
                }
            }
        }
        return null;
    }


    Sprite SetSpriteQuestionDirect(int step)
    {
        List<Sprite_Details> listSprite;
        // A negative id skips the lookup, and a missing "quesImg" key or name match also yields
        // null, leaving the thumbnail without a sprite.
        if (step >= 0 && GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("quesImg", out listSprite))
        {
            for (int i = 0; i < listSprite.Count; i++)
            {
                if (listSprite[i].resourceName == step.ToString())
                {
                    return listSprite[i].sprite;
                }
            }
        }
        return null;
    }

    public void OnClickVoice()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
}
