/*
 * On click, plays a sound, creates a detail panel under HomeManager's sticker panel, gives it
 * idTopic, and asks HomeManager to load urlBgTopicDetail onto it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopicSticker : MonoBehaviour
{
    public Image imgTopic;
    public string urlBgTopicDetail;
    public Text nameTopic;
    public int idTopic;
    public GameObject PanelStickerDetail;
    public void OnClickTopic()
    {
        SoundManager.instance.PlayFxSound("roadmap_onclick");
        GameObject detailPanel = Instantiate(PanelStickerDetail, HomeManager.instance.PanelSticker.transform);

        detailPanel.GetComponent<PanelStickerDetail>().id = idTopic;
        HomeManager.instance.LoadImage(urlBgTopicDetail, detailPanel);
    }

}
