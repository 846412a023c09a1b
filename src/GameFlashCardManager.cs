/*
 * Shows the game's questions as flash cards in a ScrollSnap, one card per question, and moves
 * between them. FillData builds each card from the question id, with the sprite from the "quesImg"
 * pool and the clip from the "audio" pool. Update moves to the next card every five seconds while
 * isNextQuestion is set. OnClickNext and OnClickPrev change the page and play the new card's clip
 * half a second later. Awake reads gameID to find the data, so gameID must hold the right id by
 * then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
public class GameFlashCardManager : MonoBehaviour
{
    /// <summary>
    /// Cards in question order. currentIndex points into this list, starting at 0 for the first
    /// card.
    /// </summary>
    List<GameObject> listImageContent = new List<GameObject>();
    [HideInInspector]
    public int gameID;
    Data data;
    public GameObject imageContentPrefab;
    public GameObject ParentImagesContent;
    public GameObject btnPrev;
    GameObject btnPause;
    GameObject btnBack;
    /// <summary>
    /// Seconds since the last page change. It only counts while isNextQuestion is set, and every
    /// page change sets it back to 0.
    /// </summary>
    float timer;
    /// <summary>
    /// Whether the cards move on by themselves. It goes false on reaching the last card and true
    /// again when the cards wrap to the start or the user goes back.
    /// </summary>
    bool isNextQuestion;
    int currentIndex;
    private void Awake()
    {
        Debug.Log(gameID);
        timer = 0;
        data = APIRequest.instance.dicData[gameID.ToString()];
    }
    void Start()
    {
        btnBack = GameObject.FindGameObjectWithTag("BtnBackActivity");
        if (btnBack != null)
        {
            // The first child of the back button is switched on for this game.
            btnBack.transform.GetChild(0).gameObject.SetActive(true);
        }
        btnPause = GameObject.FindGameObjectWithTag("BtnPause");
        if (btnPause != null)
        {
            btnPause.SetActive(false);
        }
        // Auto-advance is on from the start, so the first move comes five seconds after Start.
        isNextQuestion = true;
        FillData();
    }

    private void Update()
    {
        if (isNextQuestion)
        {
            timer += Time.deltaTime;
            // For example, after about 5.02 s with no click, the next card is shown. The timer is
            // reset both here and inside ShowNextCard.
            if (timer>5f)
            {
                OnClickNext();
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Expects at least one question, since it then shows listImageContent[0] and plays its clip.
    /// Each card's child 0 must carry both an Image and an AudioSource.
    /// </summary>
    void FillData()
    {
        for (int i = 0; i < data.questions.Count; i++)
        {
            int id = data.questions[i].id;
            GameObject card = Instantiate(imageContentPrefab, ParentImagesContent.transform);
            card.transform.GetChild(0).GetComponent<Image>().sprite = SetSpriteQuestionDirect(id);
            // SetNativeSize sizes the image to the sprite it just got. With a null sprite (no
            // match found), the image shows no picture.
            card.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
            card.transform.GetChild(0).GetComponent<AudioSource>().clip = SetQuestionAudioClip(id);
            listImageContent.Add(card);
        }
        listImageContent[0].SetActive(true);
        listImageContent[0].transform.GetChild(0).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Goes through the "quesImg" sprites and returns the first whose resourceName equals the id as
    /// text, e.g. id 12 matches "12". It returns null for a negative id, a missing "quesImg" key or
    /// no match.
    /// </summary>
    Sprite SetSpriteQuestionDirect(int step)
    {
        if (step >= 0)
        {
            List<Sprite_Details> _SpriteQues;
            if (GameDataPool.resources[gameID.ToString()].allSprite.TryGetValue("quesImg", out _SpriteQues))
            {
                for (int j = 0; j < _SpriteQues.Count; j++)
                {
                    if (_SpriteQues[j].resourceName == step.ToString())
                    {
                        return _SpriteQues[j].sprite;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as the sprite one, over the "audio" clips. There is no check for negative ids
    /// here; a missing key or no match gives null.
    /// </summary>
    AudioClip SetQuestionAudioClip(int step)
    {
        List<Audio_Details> audio_Details;
        if (GameDataPool.resources[gameID.ToString()].allAudio.TryGetValue("audio", out audio_Details))
        {
            for (int i = 0; i < audio_Details.Count; i++)
            {
                if (audio_Details[i].resourceName.Equals(step.ToString()))
                {
                    return audio_Details[i].audio;
                }
            }
        }
        return null;
    }

    public void OnClickNext()
    {
        StartCoroutine(ShowNextCard());
    }
    /// <summary>
    /// Moves forward one card. On reaching the last card, auto-advance stops. Going past the end
    /// wraps to card 0, turns auto-advance back on and disables Prev. For example, with 3 cards and
    /// currentIndex 2, the index becomes 3, which is not below 3, so the page changes back to 0.
    /// </summary>
    IEnumerator ShowNextCard()
    {
        timer = 0;
        currentIndex++;
        if (currentIndex < listImageContent.Count)
        {
            btnPrev.GetComponent<Button>().interactable = true;
            if (currentIndex == listImageContent.Count - 1)
            {
                isNextQuestion = false;
            }
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().NextScreen();
            // The clip of the new card starts half a second after the page change is asked for.
            yield return new WaitForSeconds(0.5f);
            listImageContent[currentIndex].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }
        else
        {
            isNextQuestion = true;
            currentIndex = 0;
            btnPrev.GetComponent<Button>().interactable = false;
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().ChangePage(0);
            yield return new WaitForSeconds(0.5f);
            listImageContent[currentIndex].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }               
    }

    public void OnClickPrev()
    {
        StartCoroutine(ShowPreviousCard());
    }

    /// <summary>
    /// Going back always turns auto-advance back on. At card 0 no page moves, but Prev is still
    /// disabled.
    /// </summary>
    IEnumerator ShowPreviousCard()
    {
        timer = 0;
        isNextQuestion = true;
        if (currentIndex > 0)
        {
            currentIndex--;
            ParentImagesContent.transform.parent.GetComponent<ScrollSnap>().PreviousScreen();
            yield return new WaitForSeconds(0.5f);
            listImageContent[currentIndex].transform.GetChild(0).GetComponent<AudioSource>().Play();
        }

        // This is checked after the step back, so going from card 1 to card 0 disables Prev in the
        // same call.
        if (currentIndex == 0)
        {
            btnPrev.GetComponent<Button>().interactable = false;
        }
    }

}
