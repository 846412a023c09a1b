using UnityEngine;

/// <summary>
/// One downloaded image; resourceName is a question id or an index in its list.
/// </summary>
public class Sprite_Details
{
    public string resourceName;
    public Sprite sprite;
    public bool isDownloadDone;
}
