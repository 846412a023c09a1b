/*
 * Sets the text of the TextMeshProUGUI component on the object passed in to mTextChangeTo, and
 * stores that object in mGameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class TextChangeAttribute 
    {
        public string mTextChangeTo;
        private GameObject mGameObject;

        public void DoAction(GameObject obj)
        {
            obj.GetComponent<TextMeshProUGUI>().text = mTextChangeTo;
            mGameObject = obj;        
        }
    }
}
