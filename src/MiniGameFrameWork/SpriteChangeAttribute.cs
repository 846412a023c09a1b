/*
 * Sets the sprite of the Image component on the object passed in to mTartgetSprite, and stores
 * that object in mGameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MiniGameFrameWork
{            
    [System.Serializable]
    public class SpriteChangeAttribute 
    {
        public Sprite mTartgetSprite;
        private GameObject mGameObject;
        public void DoAction(GameObject obj)
        {
            obj.GetComponent<Image>().sprite = mTartgetSprite;
            mGameObject = obj;        
        }
    }
}
