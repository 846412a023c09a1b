/// <summary>
/// One question of an exercise; voice, image and video are server paths.
/// </summary>
public class Question
{
    public int id;
    public string voice;
    public string image;
    public string video;
    public string text;
}
