using UnityEngine;

/// <summary>
/// Step component of platforms 7 (video) and 16 (karaoke). The part player sets gameId and
/// typeVideo right after Instantiate (the prefab is saved inactive). The game itself, which plays its
/// exercise from APIRequest.dicData and GameDataPool, is not in this code. The prefab root is tagged
/// "Video" with the VideoPlayer on child 0: the part player pauses and resumes it there.
/// </summary>
public class VideoGame : MonoBehaviour
{
    [HideInInspector]
    public int gameId;
    /// <summary>
    /// 1 for a video step (platform 7), 2 for karaoke (platform 16).
    /// </summary>
    [HideInInspector]
    public int typeVideo;
}
