using UnityEngine;

namespace Game_1_Demo
{
    /// <summary>
    /// Step component of platform 1. The part player sets gameID right after Instantiate (the
    /// prefab is saved inactive); when the step first shows it reads its exercise and downloaded
    /// resources. The game played on them comes with the prefab.
    /// </summary>
    public class BindingDatasGame1 : MonoBehaviour
    {
        [HideInInspector]
        public int gameID;
        [HideInInspector]
        public Data data;
        [HideInInspector]
        public ResourceGame resources;

        void Start()
        {
            data = APIRequest.instance.dicData[gameID.ToString()];
            resources = GameDataPool.resources[gameID.ToString()];
        }
    }
}
