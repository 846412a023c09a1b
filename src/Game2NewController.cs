using UnityEngine;

/// <summary>
/// Step component of platform 13. The part player sets gameId right after Instantiate (the prefab
/// is saved inactive); when the step first shows it reads its exercise and downloaded resources.
/// The game played on them comes with the prefab.
/// </summary>
public class Game2NewController : MonoBehaviour
{
    [HideInInspector]
    public int gameId;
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
