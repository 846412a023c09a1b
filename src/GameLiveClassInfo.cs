/// <summary>
/// Video of a live class; playingTime is the position already reached, whole seconds as text.
/// </summary>
public class GameLiveClassInfo
{
    public string name;
    public string imagePath;
    public string videoPath;
    public string videoPath2;
    public string playingTime;
    public int numReact;
}
