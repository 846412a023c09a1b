using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controller of the VideoCall scene. The lesson screen sets the static parameters just before
/// loading it; isShowCam is read once here and reset for the next call.
/// </summary>
public class VideoLorrorixCall : MonoBehaviour
{
    public static int idLevel;
    public static int idUnit;
    public static int idLesson;
    public static bool isShowCam;

    /// <summary>
    /// The learner's own camera view, shown only when the camera was allowed.
    /// </summary>
    public GameObject cameraView;

    void Start()
    {
        if (cameraView != null)
        {
            cameraView.SetActive(isShowCam);
        }
        isShowCam = false;
    }

    /// <summary>
    /// The end-call button: back to Home.
    /// </summary>
    public void OnClickEndCall()
    {
        SceneManager.LoadScene("Home");
    }
}
