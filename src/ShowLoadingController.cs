using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controller of the ShowLoadingMain scene: shows the loading screen for a frame, then loads
/// nextScene.
/// </summary>
public class ShowLoadingController : MonoBehaviour
{
    public static string nextScene;

    void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        yield return null;
        if (string.IsNullOrEmpty(nextScene))
        {
            Debug.LogError("ShowLoadingMain has no next scene");
            yield break;
        }
        SceneManager.LoadScene(nextScene);
    }
}
