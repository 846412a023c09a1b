using UnityEngine;

/// <summary>
/// Step component of platforms 8 and 11 (speaking). The part player sets gameId and ISpeakLoai1
/// right after Instantiate (the prefab is saved inactive). The game itself, which plays its
/// exercise from APIRequest.dicData and GameDataPool, is not in this code.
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
}
