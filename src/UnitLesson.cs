/// <summary>
/// One lesson of the roadmap. index is its position in the level (0 first), which the lesson caps
/// compare; type 4 is a video call; sticker is the server path of the reward sticker of its topic.
/// </summary>
public class UnitLesson
{
    public int id;
    public string name;
    public string description;
    public int type;
    public int index;
    public string sticker;
    public int topicId;
    public string lessonCode;
}
