/// <summary>
/// One sticker: image and sound server paths, the lesson that earns it, and its default place "x,y"
/// (or null).
/// </summary>
public class StickerItem
{
    public int id;
    public int topicId;
    public int lessonId;
    public string filePath;
    public string voicePath;
    public string defaultPos;
}
