/// <summary>
/// One item of an answer: an image, its voice, and whether it is a right ("step") item.
/// </summary>
public class Node
{
    public string file_path;
    public string voice_path;
    public bool value;
}
