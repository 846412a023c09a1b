using UnityEngine;

/// <summary>
/// Step component of platform 6 (writing a letter; Resources prefab GameVietChuNew_Resource). The
/// part player sets gameId right after Instantiate (the prefab is saved inactive). The game itself,
/// which plays its exercise from APIRequest.dicData and GameDataPool, is not in this code.
/// </summary>
public class NumberController : MonoBehaviour
{
    [HideInInspector]
    public int gameId;
}
