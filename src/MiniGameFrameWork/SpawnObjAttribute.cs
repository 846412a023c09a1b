/*
 * Instantiates the prefabs in a list in turn, as children of the object named MiniGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class SpawnObjAttribute 
    {
        public List<GameObject> mListSpawnedObjPref;
        private int mTriggerIndex = 0;
        
        public void DoAction()
        {            
            mTriggerIndex = Mathf.Clamp(mTriggerIndex,0,mListSpawnedObjPref.Count - 1);
            // The index moves on before it is used. With three prefabs, the calls spawn index 1,
            // then 2, then 0.
            mTriggerIndex ++;
            
            if(mTriggerIndex >= mListSpawnedObjPref.Count)
            {
                mTriggerIndex = 0;
            }
            GameObject objPref = mListSpawnedObjPref[mTriggerIndex];

            GameObject obj = GameObject.Find("MiniGame").gameObject;
            GameObject.Instantiate(objPref,obj.transform);            
        }
    }
}
