using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading panel of the Game scene. While the part's files download it shows DataGameMapper's
/// progress; once the current part's resources are done (also when they were done before the
/// scene opened) it asks the part player to build the steps, exactly once. The part player then
/// destroys panelLoading and this component.
/// </summary>
public class LoadingPanelController : MonoBehaviour
{
    public bool isStartGetResourcesGame;
    public GameObject panelLoading;
    /// <summary>
    /// Optional progress bar (0 to 1) and percentage text inside panelLoading.
    /// </summary>
    public Slider sliderProgress;
    public Text textProgress;

    private bool isGamesRequested;

    void Start()
    {
        panelLoading.SetActive(true);
    }

    void Update()
    {
        if (isGamesRequested)
        {
            return;
        }

        if (isStartGetResourcesGame)
        {
            ShowProgress();
        }

        PartResourcesStatus part = LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == HomeManager.idPart);
        if (part != null && part.statusDoneResources)
        {
            // Set first, so a failure while building the steps does not repeat it every frame.
            isGamesRequested = true;
            FindObjectOfType<StatusManagerWhilePlayingGame>()._StartInstantiateGames = true;
        }
    }

    private void ShowProgress()
    {
        float progress = DataGameMapper.totalFileLoad > 0
            ? Mathf.Clamp((float)DataGameMapper.fileLoaded / DataGameMapper.totalFileLoad, 0f, 1f)
            : 0f;
        if (sliderProgress != null)
        {
            sliderProgress.value = progress;
        }

        if (textProgress != null)
        {
            textProgress.text = Mathf.FloorToInt(progress * 100f) + "%";
        }
    }
}
