using UnityEngine;

/// <summary>
/// Step component of platforms 8 and 11 (speaking). The part player sets gameId and ISpeakLoai1
/// right after Instantiate (the prefab is saved inactive); when the step first shows it reads its
/// exercise and downloaded resources. The game played on them comes with the prefab.
/// </summary>
public class GameSpeechController : MonoBehaviour
{
    [HideInInspector]
    public int gameId;
    /// <summary>
    /// True for platform 8, false for platform 11.
    /// </summary>
    [HideInInspector]
    public bool ISpeakLoai1;
    [HideInInspector]
    public Data data;
    [HideInInspector]
    public ResourceGame resources;

    void Start()
    {
        data = APIRequest.instance.dicData[gameId.ToString()];
        resources = GameDataPool.resources[gameId.ToString()];
    }
}
