/*
 * Builds the sticker board for one topic and restores and saves where the user has dragged each
 * sticker. On Start it creates one item per sticker of the topic whose id matches `id` and reveals
 * the stickers whose lessons the profile lists as finished. It then asks the API for the saved
 * positions and places each sticker from them, or from its default position. The back button sends
 * the current positions back under the same setting and topic before closing the panel and
 * re-entering the parent PanelSticker. The sticker list, profile and saved settings are all read
 * from the shared APIRequest instance, which must already hold them when Start runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelStickerDetail : MonoBehaviour
{
    public GameObject ListItemStickerParent;
    public GameObject StickerDetailPrefab;
    /// <summary>
    /// Topic id: it selects which topic's stickers Start builds and is the key under which
    /// positions are saved and loaded, so it must be set before Start runs.
    /// </summary>
    public int id;

    void Start()
    {
        // Every topic with a matching id is expanded, so a repeated topic id would add its
        // stickers twice.
        for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
        {
            if ( APIRequest.instance.dataListStickerTopic[i].id == id)
            {
                
                for (int j = 0; j < APIRequest.instance.dataListStickerTopic[i].stickers.Count; j++)
                {
                    // Each sticker becomes one child of ListItemStickerParent, and the later steps
                    // walk these children by index and read ItemSticker from each.
                    GameObject stickerDetail = Instantiate(StickerDetailPrefab, ListItemStickerParent.transform);
                    stickerDetail.GetComponent<ItemSticker>().urlImg =
                        APIRequest.instance.dataListStickerTopic[i].stickers[j].filePath;
                    stickerDetail.GetComponent<ItemSticker>().urlAudio = APIRequest.instance.dataListStickerTopic[i].stickers[j].voicePath;
                    stickerDetail.GetComponent<ItemSticker>().idLesson = APIRequest.instance.dataListStickerTopic[i].stickers[j].lessonId;
                    stickerDetail.GetComponent<ItemSticker>().id = APIRequest.instance.dataListStickerTopic[i].stickers[j].id;
                    stickerDetail.GetComponent<ItemSticker>().topicId = APIRequest.instance.dataListStickerTopic[i].stickers[j].topicId;
                    // defaultPos is a text "x,y" that CallbackApiGetPosSticker splits on the
                    // comma; for example "120,-40" places the sticker at (120, -40).
                    stickerDetail.GetComponent<ItemSticker>().postionSticker = APIRequest.instance.dataListStickerTopic[i].stickers[j].defaultPos;
                }
                
            }
        }

        // Unlocking runs first and then starts the position request, so stickers are revealed
        // before their saved positions arrive.
        UnlockSticker();
    }

    public void OnClickBack()
    {
        
        
        // Maps sticker id to [x, y, 0] from each child's anchored position, including children
        // still hidden.
        Dictionary<int, float[]> dicPosSticker = new Dictionary<int, float[]>();
        dicPosSticker.Clear();
        for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
        {
            
            float[] arrayPos = new float[3]
            {
                ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x,
                ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y,
                0
            };
            // When two children share an id, only the first child's position is kept.
            if (dicPosSticker.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id) == false)
            {
                dicPosSticker.Add(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id, arrayPos);
            }

        }
        Debug.Log(JsonConvert.SerializeObject(dicPosSticker));
        // Newtonsoft writes the int keys as strings, for example {"12":[100.0,-50.0,0.0]}, which
        // matches the id.ToString() lookups when the positions are read back.
        string jsonPosSticker = JsonConvert.SerializeObject(dicPosSticker);
        // With no children there is nothing to save, so the panel closes at once without a
        // request.
        if (dicPosSticker.Count > 0)
        {
            StartCoroutine(APIRequest.instance.ApiUpdateUserSetting(HomeManager.profileid, HomeManager.token,
                "SETTING_STICKER_POSITION", this.id.ToString(), jsonPosSticker
                , CallbackApiUpdateUserSetting));
        }
        else
        {
            // Destroy only takes effect at the end of the frame, so the parent can still be
            // reached on the next line.
            Destroy(this.gameObject);
            gameObject.transform.parent.gameObject.GetComponent<PanelSticker>().OnEnter();
        }
    }

    void GetPosSticker()
    {
        StartCoroutine(APIRequest.instance.ApiGetUserSetting(HomeManager.profileid, HomeManager.token,
            "SETTING_STICKER_POSITION", this.id.ToString()
            , CallbackApiGetPosSticker));
    }

    /// <summary>
    /// On a failed request (false) nothing moves and the stickers keep their prefab positions;
    /// resultCode "1" uses saved positions, while any other result code uses every sticker's
    /// default position.
    /// </summary>
    private void CallbackApiGetPosSticker(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataGetUserSeting.resultCode == "1")
            {
                for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
                {
                    if (APIRequest.instance.dataGetUserSeting.data.ContainsKey(
                            ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()))
                    {
                        // A saved position is used only if |x| <= 600 and |y| <= 300; for example
                        // (700, 10) is rejected and the sticker falls back to its default.
                        if (Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[
                            ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0]) <= 600 &&
                            Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[
                                ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id
                                    .ToString()][1]) <= 300)
                        {
                            ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                                new Vector2(
                                    APIRequest.instance.dataGetUserSeting.data[
                                        ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id
                                            .ToString()][0],
                                    APIRequest.instance.dataGetUserSeting.data[
                                        ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id
                                            .ToString()][1]);
                        }
                        else
                        {
                            // A sticker with no default position is left where it is.
                            if (ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>()
                                    .postionSticker == null) continue;
                            string[] positionSticker = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker
                                .Split(',');
                            ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                                new Vector2(float.Parse(positionSticker[0]), float.Parse(positionSticker[1]));

                        }
                    }
                    else
                    {
                        if (ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>()
                                .postionSticker == null) continue;
                        string[] positionSticker = ListItemStickerParent.transform.GetChild(i)
                            .GetComponent<ItemSticker>().postionSticker
                            .Split(',');
                        ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(float.Parse(positionSticker[0]), float.Parse(positionSticker[1]));
                    }
                }

            }else for (int i = 0; i < ListItemStickerParent.transform.childCount; i++) {
                    // The result code was not "1", so every sticker with a default position is
                    // placed from it.
                    if (ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker == null) continue;
                    string[] positionSticker = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker
                        .Split(',');
                    ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(float.Parse(positionSticker[0]), float.Parse(positionSticker[1]));
            }
        }

    }

    /// <summary>
    /// The success flag is not checked, so the panel closes whether or not the save succeeded.
    /// </summary>
    public void CallbackApiUpdateUserSetting(bool callback)
    {
        Destroy(this.gameObject);
        gameObject.transform.parent.gameObject.GetComponent<PanelSticker>().OnEnter();
    }

    void UnlockSticker()
    {
        // For each home level listed in the profile's levelInfos, each finished lesson id is
        // compared with every sticker's lesson id, and matches are switched on.
        for (int i = 0; i < APIRequest.instance.dataHome.data.Count; i++)
        {
            // Without profile data no sticker is unlocked from the profile, and only the
            // just-finished lesson below can reveal one.
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(APIRequest.instance.dataHome.data[i]
                        .id.ToString()))
                {
                    for (int j = 0; j < APIRequest.instance.profileUser.data.levelInfos[
                             APIRequest.instance.dataHome.data[i].id.ToString()].lessonFinished.Count; j++)
                    {
                        for (int k = 0; k < ListItemStickerParent.transform.childCount; k++)
                        {
                            // Lesson ids are compared as strings, so the int idLesson is converted
                            // with ToString before the match.
                            if (APIRequest.instance.profileUser.data.levelInfos[APIRequest.instance.dataHome.data[i]
                                    .id.ToString()].lessonFinished[j] ==
                                ListItemStickerParent.transform.GetChild(k).GetComponent<ItemSticker>().idLesson
                                .ToString())
                            {
                                // Stickers are only switched on here, never off, so a sticker
                                // whose lesson is not finished keeps the active state its prefab
                                // gives it.
                                ListItemStickerParent.transform.GetChild(k).gameObject.SetActive(true);

                            }
                        }
                    }
                }
            }
        }

        // The sticker of the lesson just finished is revealed whether or not the profile lists it
        // yet, and loops between its scale and 0.8 every 0.5 s without end.
        for (int k = 0; k < ListItemStickerParent.transform.childCount; k++)
        {
            if (HomeManager.instance.IdlessonFinished == ListItemStickerParent.transform.GetChild(k)
                    .GetComponent<ItemSticker>().idLesson.ToString())
            {
                ListItemStickerParent.transform.GetChild(k).gameObject.SetActive(true);
                ListItemStickerParent.transform.GetChild(k).transform.DOScale(new Vector3(0.8f, 0.8f, 1f), 0.5f)
                    .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
        }

        // The position request starts only after both unlock passes, and its callback repositions
        // every child, shown or hidden.
        GetPosSticker();
    }
}
