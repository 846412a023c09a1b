/// <summary>
/// One downloaded video; url_Video is the local file a VideoPlayer plays.
/// </summary>
public class Video_Details
{
    public string resourceName;
    public string url_Video;
    public bool isDownloadDone;
}
