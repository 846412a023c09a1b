/*
 * Downloads one exercise's game data and its media. GetApiJsonString posts to the game-JSON
 * endpoint with the exercise id in a header, deserializes the reply into dataGame and counts the
 * media URLs into totalFiles. AddKey then starts one download coroutine per URL. Every download
 * callback, successful or not, increments Counter, so Counter reaching TotalFiles means all
 * downloads have ended. Images go into allSprite under "bg", "step" plus the answer index, and
 * "question"; clips go into allAudioClip under "audio".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine.SceneManagement;

public class GetJsonGame : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently woken instance.
    /// </summary>
    public static GetJsonGame instance;

    public DataGame dataGame;
    private int counter;
    public int Counter
    {
        get { return counter; }
        set { counter = value; }
    }

    private int totalFiles;
    public int TotalFiles
    {
        get { return totalFiles; }
        set { totalFiles = value; }
    }

    public GameObject Loadding;

    /// <summary>
    /// These lists fill in download completion order, not source order. Each sprite or clip carries
    /// its source index as its name instead.
    /// </summary>
    public Dictionary<string, List<Sprite>> allSprite = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<AudioClip>> allAudioClip = new Dictionary<string, List<AudioClip>>();

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void GetApiJsonString(int exerciseid)
    {
        StartCoroutine(GetJsonString(exerciseid));

    }

    /// <summary>
    /// A network or HTTP error is only logged: dataGame, totalFiles and the dictionaries stay
    /// untouched and no downloads start.
    /// </summary>
    IEnumerator GetJsonString(int exerciseid)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_JSON_GAME, form))
        {
            www.SetRequestHeader("exerciseid", exerciseid.ToString());

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                dataGame = new DataGame();

                string _jsonConvert = www.downloadHandler.text;

                dataGame = JsonConvert.DeserializeObject<DataGame>(_jsonConvert);
                // CountingTotalFiles must count exactly the URLs that AddKey downloads, or Counter
                // will never match totalFiles.
                CountingTotalFiles();
                Debug.Log("totalFiles = " + totalFiles);
                AddKey();
                // On a first run Counter is still 0 here, because each callback runs only after
                // its request's yield resumes on a later frame.
                Debug.Log("counter = " + counter);


            }
        }
    }

    /// <summary>
    /// This overload serves the background image, and its sprite keeps the default name.
    /// </summary>
    IEnumerator DownloadAssetsFromURL(string url, System.Action<Sprite, bool> callback)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        // Passing false makes the downloaded texture non-readable from scripts.
        DownloadHandlerTexture texD = new DownloadHandlerTexture(false);

        uwr.downloadHandler = texD;


        yield return uwr.SendWebRequest();

        // A failed download calls back with false, so it still counts as finished.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Texture2D texture = texD.texture;
            // The sprite covers the whole texture, with its pivot at the centre (0.5, 0.5).
            Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2f);
            callback.Invoke(spr, true);
        }
        else
        {
            callback.Invoke(null, false);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// Same as the overload above, but the sprite is named after index so the consumer can map it
    /// back to its answer resource or question.
    /// </summary>
    IEnumerator DownloadAssetsFromURL(string url, int index, System.Action<Sprite, bool> callback)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        DownloadHandlerTexture texD = new DownloadHandlerTexture(false);

        uwr.downloadHandler = texD;

        yield return uwr.SendWebRequest();

        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Texture2D texture = texD.texture;
            Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2f);
            spr.name = index.ToString();

            callback.Invoke(spr, true);
        }
        else
        {
            callback.Invoke(null, false);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// For example, a background image, two questions that each have an image and a voice, and one
    /// answer with three resources of which two have a file_path give totalFiles = 1 + 4 + 2 = 7.
    /// </summary>
    void CountingTotalFiles()
    {
        // The video is not downloaded here, so it is not counted.
        if (!string.IsNullOrEmpty(dataGame.data.image))
        {
            totalFiles++;
        }

        for (int i = 0; i < dataGame.data.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].image))
            {
                totalFiles++;
            }
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].voice))
            {
                totalFiles++;
            }
        }

        for (int i = 0; i < dataGame.data.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.data.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.data.answers[i].resource[j].file_path))
                {
                    totalFiles++;
                }
            }
        }
    }



    void AddKey()
    {
        // The "bg" download starts only for an image that was counted; Dictionary.Add throws on a
        // key that already exists, so calling this again on the same instance fails.
        if (!string.IsNullOrEmpty(dataGame.data.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.data.image), (res, isSuccess) =>
            {
                List<Sprite> _list = new List<Sprite>();
                _list.Add(res);
                allSprite.Add("bg", _list);

                ++Counter;
            }));
        }

        for (int i = 0; i < dataGame.data.answers.Count; i++)
        {
            List<Sprite> listSprite = new List<Sprite>();
            // Every answer gets its "step" key even when it has no files, so consumers find an
            // empty list rather than a missing key.
            allSprite.Add("step" + i, listSprite);

            for (int j = 0; j < dataGame.data.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.data.answers[i].resource[j].file_path))
                {
                    // listSprite is declared inside the outer loop, so each callback adds to its
                    // own answer's list. A failed download adds nothing but still raises Counter.
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.data.answers[i].resource[j].file_path), j, (res, isSuccess) =>
                    {
                        if (isSuccess)
                        {
                            listSprite.Add(res);
                        }
                        ++Counter;
                    }));
                }
            }
        }



        List<Sprite> listQues = new List<Sprite>();
        // The "question" key, like "audio" below, is added even when no question has an image or
        // voice.
        allSprite.Add("question", listQues);

        for (int i = 0; i < dataGame.data.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].image))
            {
                StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.data.questions[i].image), i, (res, isSuccess) =>
                {
                    if (isSuccess)
                    {
                        listQues.Add(res);
                    }
                    ++Counter;
                }));
            }
        }

        List<AudioClip> listAudio = new List<AudioClip>();
        allAudioClip.Add("audio", listAudio);

        for (int i = 0; i < dataGame.data.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.data.questions[i].voice))
            {
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(dataGame.data.questions[i].voice), i, (res, isSuccess) =>
                {
                    if (isSuccess)
                    {
                        listAudio.Add(res);
                    }
                    ++Counter;
                }));
            }
        }
    }

    IEnumerator DownloadAudioClipFromURL(string url, int index, System.Action<AudioClip, bool> callback)
    {
        // AudioType.MPEG has Unity decode each voice file as MPEG audio. The using block disposes
        // the request on both the failure and success paths.
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
        {
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                callback.Invoke(null, false);
                // yield break ends the coroutine after the failure callback, so GetContent is
                // never called on a failed request.
                yield break;
            }

            AudioClip audioClip = DownloadHandlerAudioClip.GetContent(uwr);
            audioClip.name = index.ToString();
            callback.Invoke(audioClip, true);

        }
    }
}
