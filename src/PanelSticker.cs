using UnityEngine;

/// <summary>
/// The sticker book: one TopicSticker row per topic of APIRequest.dataListStickerTopic under
/// topicParent. A topic's detail panel opens over it and calls OnEnter when it closes.
/// </summary>
public class PanelSticker : MonoBehaviour
{
    public GameObject topicParent;
    public GameObject topicPrefab;

    void OnEnable()
    {
        OnEnter();
    }

    /// <summary>
    /// Builds the topic list again from the loaded topics.
    /// </summary>
    public void OnEnter()
    {
        // The panel may wake while the Home scene is still being built, before the topics exist.
        if (APIRequest.instance == null)
        {
            return;
        }
        foreach (Transform child in topicParent.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (StickerTopic topic in APIRequest.instance.dataListStickerTopic)
        {
            GameObject row = Instantiate(topicPrefab, topicParent.transform);
            TopicSticker item = row.GetComponent<TopicSticker>();
            item.idTopic = topic.id;
            item.urlBgTopicDetail = topic.backgroundPath;
            item.nameTopic.text = topic.name;
            if (!string.IsNullOrEmpty(topic.imagePath))
            {
                HomeManager.instance.LoadImage(topic.imagePath, item.imgTopic.gameObject);
            }
        }
    }

    /// <summary>
    /// The book's back button.
    /// </summary>
    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}
