/// <summary>
/// Reply of the request for one live class.
/// </summary>
public class DataGameLiveClass
{
    public GameLiveClassData data;
}
