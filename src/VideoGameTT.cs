using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Video overlay of the presentation step (GameThuyetTrinhManager.VideoPrefab). url, a server
/// video path, is set right after Instantiate; Start plays the copy saved at
/// LocalPathUtils.GetVideoInGameTT(url) on the VideoPlayer of this object or a child, and the
/// overlay closes itself when the video ends or cannot be played.
/// </summary>
public class VideoGameTT : MonoBehaviour
{
    public string url;

    void Start()
    {
        VideoPlayer player = GetComponentInChildren<VideoPlayer>(true);
        player.loopPointReached += OnVideoEnd;
        player.errorReceived += OnVideoError;
        player.prepareCompleted += OnVideoPrepared;
        player.url = LocalPathUtils.GetVideoInGameTT(url);
        player.Prepare();
    }

    private void OnVideoPrepared(VideoPlayer source)
    {
        source.Play();
    }

    private void OnVideoEnd(VideoPlayer source)
    {
        Destroy(gameObject);
    }

    private void OnVideoError(VideoPlayer source, string message)
    {
        Debug.LogError("Video " + url + ": " + message);
        Destroy(gameObject);
    }
}
