using System.Collections.Generic;

/// <summary>
/// Loaded resources of one exercise, by resource key ("bg", "step" + answer id, "select" + id,
/// "audio", "quesImg", "videoBg", "video", ...). A bundle game has only mBundleDataPath.
/// </summary>
public class ResourceGame
{
    public Dictionary<string, List<Sprite_Details>> allSprite;
    public Dictionary<string, List<Audio_Details>> allAudio;
    public Dictionary<string, List<Video_Details>> allVideo;

    /// <summary>
    /// Local file of the exercise's AssetBundle; null or empty when it is not a bundle game.
    /// </summary>
    public string mBundleDataPath;
}
