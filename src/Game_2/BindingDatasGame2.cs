using UnityEngine;

namespace Game_2
{
    /// <summary>
    /// Step component of platform 2. The part player sets gameID right after Instantiate (the
    /// prefab is saved inactive). The game itself, which plays its exercise from APIRequest.dicData
    /// and GameDataPool, is not in this code.
    /// </summary>
    public class BindingDatasGame2 : MonoBehaviour
    {
        [HideInInspector]
        public int gameID;
    }
}
