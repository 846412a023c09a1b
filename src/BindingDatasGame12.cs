using UnityEngine;

/// <summary>
/// Step component of platform 12 (reading). The part player sets gameID right after Instantiate
/// (the prefab is saved inactive). The game itself, which plays its exercise from
/// APIRequest.dicData and GameDataPool, is not in this code.
/// </summary>
public class BindingDatasGame12 : MonoBehaviour
{
    [HideInInspector]
    public int gameID;
}
