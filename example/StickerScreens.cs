using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the sticker book inside the Home scene: the book's button on the roadmap, the topic
/// list (PanelSticker with TopicSticker rows), a topic's page (PanelStickerDetail with its
/// draggable ItemSticker prefab and back button), the enlarged sticker (StickerDetail), the
/// reward sticker (Sticker1) of the gift panel and the child's characters (StickerUnit).
/// </summary>
public static class StickerScreens
{
    public static void Build(HomeManager home)
    {
        GameObject book = home.PanelSticker;
        Ui.Button("BtnSticker", home.PanelHome.transform, home, "OnClickButtonSticker", true);

        PanelSticker panel = book.AddComponent<PanelSticker>();
        panel.topicParent = Ui.Node("Topics", book.transform);
        panel.topicPrefab = TopicPrefab(DetailPrefab());
        Ui.Button("BtnBack", book.transform, panel, "OnClickBack");
        Characters(book.transform);

        home.PanelAddSticker.GetComponent<PanelAddSticker>().StickerPrefab = RewardStickerPrefab();
    }

    /// <summary>A topic row: its cover and name; a tap opens the topic's page.</summary>
    private static GameObject TopicPrefab(GameObject detail)
    {
        GameObject row = Ui.Prefab("TopicSticker");
        TopicSticker topic = row.AddComponent<TopicSticker>();
        topic.imgTopic = Ui.Image("Image", row.transform);
        topic.nameTopic = Ui.Text("Name", row.transform);
        topic.urlBgTopicDetail = "";
        topic.PanelStickerDetail = detail;
        row.AddComponent<Image>().sprite = Ui.Blank("TopicSticker");
        Ui.Wire(row.AddComponent<Button>(), topic, "OnClickTopic");
        return row;
    }

    /// <summary>A topic's page: its background on the root, the stickers and the back button.</summary>
    private static GameObject DetailPrefab()
    {
        GameObject page = Ui.Prefab("PanelStickerDetail");
        page.AddComponent<Image>().sprite = Ui.Blank("PanelStickerDetail");
        PanelStickerDetail detail = page.AddComponent<PanelStickerDetail>();
        detail.ListItemStickerParent = Ui.Node("Stickers", page.transform);
        detail.StickerDetailPrefab = ItemStickerPrefab();
        Ui.Button("BtnBack", page.transform, detail, "OnClickBack");
        return page;
    }

    /// <summary>
    /// A sticker on the page: hidden until its lesson is finished, its picture shown once loaded;
    /// the finger drags it, a touch plays its sound and a tap opens the enlarged view.
    /// </summary>
    private static GameObject ItemStickerPrefab()
    {
        GameObject effect = Ui.Prefab("StickerEffect");
        GameObject sticker = Ui.Prefab("ItemSticker");
        sticker.SetActive(false);
        Image image = sticker.AddComponent<Image>();
        image.sprite = Ui.Blank("ItemSticker");
        image.enabled = false;
        ItemSticker item = sticker.AddComponent<ItemSticker>();
        item.Image = sticker;
        item.audioSource = sticker.AddComponent<AudioSource>();
        item.effect = effect;
        item.urlImg = "";
        item.urlAudio = "";
        StickerDetail detail = sticker.AddComponent<StickerDetail>();
        detail.StikerDetailPrefab = EnlargedPrefab(effect);
        detail.urlAudio = "";
        Ui.Wire(sticker.AddComponent<Button>(), detail, "OnclickStickerVisible");
        return sticker;
    }

    /// <summary>
    /// The enlarged sticker: its picture (with a frame as child 0), a tap on it sparkles, the close
    /// button takes the sparkle and the view away.
    /// </summary>
    private static GameObject EnlargedPrefab(GameObject effect)
    {
        GameObject view = Ui.Prefab("StickerDetail");
        ItemSticker item = view.AddComponent<ItemSticker>();
        StickerDetail detail = view.AddComponent<StickerDetail>();
        item.effect = effect;
        item.urlImg = "";
        item.urlAudio = "";
        detail.urlAudio = "";
        detail.LapLanhAnimation = Ui.Prefab("LapLanh");
        item.Image = Ui.Button("Image", view.transform, detail, "SinhLaplanh").gameObject;
        Ui.Image("Frame", item.Image.transform);
        Button close = Ui.Button("BtnClose", view.transform, detail, "DestroyLaplanh");
        Ui.Wire(close, detail, "DestroyGameObject");
        return view;
    }

    /// <summary>The gift panel's sticker: its picture is the lesson's sticker; child 0 is the glow shown once it is out.</summary>
    private static GameObject RewardStickerPrefab()
    {
        GameObject sticker = Ui.Prefab("Sticker1");
        sticker.AddComponent<Image>().sprite = Ui.Blank("Sticker1");
        sticker.AddComponent<Button>();
        sticker.AddComponent<Sticker1>().urlImg = "";
        Ui.Image("Glow", sticker.transform, false);
        return sticker;
    }

    /// <summary>The child's two characters at the top of the book, drawn as a girl or a boy.</summary>
    private static void Characters(Transform book)
    {
        StickerUnit unit = Ui.Add<StickerUnit>("StickerUnit", book);
        unit.Title = Ui.Text("Title", unit.transform, "Bộ sticker của con");
        unit.listCharacter = new GameObject[2];
        unit.listGirl = new Sprite[2];
        unit.listBoy = new Sprite[2];
        for (int i = 0; i < 2; i++)
        {
            unit.listCharacter[i] = Ui.Image("Character" + i, unit.transform).gameObject;
            unit.listGirl[i] = Ui.Blank("girl" + i);
            unit.listBoy[i] = Ui.Blank("boy" + i);
        }
    }
}
