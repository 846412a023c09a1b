using System.Collections.Generic;

/// <summary>
/// One page of the sticker book: its cover, its page background and its stickers.
/// </summary>
public class StickerTopic
{
    public int id;
    public string name;
    public string imagePath;
    public string backgroundPath;
    public List<StickerItem> stickers = new List<StickerItem>();
}
