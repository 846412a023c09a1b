using UnityEngine;

/// <summary>
/// Step component of platform 3 (drag and drop). The part player sets gameId right after
/// Instantiate (the prefab is saved inactive). The game itself, which plays its exercise from
/// APIRequest.dicData and GameDataPool, is not in this code.
/// </summary>
public class GameKeoThaController : MonoBehaviour
{
    [HideInInspector]
    public int gameId;
}
