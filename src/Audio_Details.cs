using UnityEngine;

/// <summary>
/// One downloaded sound: a decoded clip in audio, or (speech steps) the saved file in url_Audio.
/// </summary>
public class Audio_Details
{
    public string resourceName;
    public AudioClip audio;
    public string url_Audio;
    public bool isDownloadDone;
}
