/*
 * Waits mDelayTime seconds, then shows or hides the object passed in and calls the finish
 * callback. It toggles a TextMeshProUGUI component if there is one, otherwise an Image, and
 * otherwise the whole GameObject. The wait runs in a coroutine on the MonoBehaviour of the object
 * named MiniGame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameFrameWork
{
	[System.Serializable]
	public class VisibleAttribute 
	{
		private GameObject mGameObject;

		public bool mVisible;
		public float mDelayTime;

		public delegate void FinishCallback();
		public FinishCallback mFinishCallback;
		
		public void DoVisibleAction(GameObject obj,FinishCallback cb)
        {
            mGameObject = obj;
			mFinishCallback = cb;
            GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(Visible());
        }

        IEnumerator Visible()
        {
            
            yield return new WaitForSeconds(mDelayTime);
            // If the object was destroyed during the wait, nothing changes and the callback is not
            // called.
            if(mGameObject)
            {
				TextMeshProUGUI textMesh = mGameObject.GetComponent<TextMeshProUGUI>();
				if(textMesh !=null)
				{
					textMesh.enabled = mVisible;
				}
				else
				{
					Image image = mGameObject.GetComponent<Image>();
					if(image != null)
					{
						image.enabled = mVisible;
					}
					else
					{
						// SetActive affects the whole object, including its children, unlike the
						// component toggles above.
						mGameObject.SetActive(mVisible);
					}
				}
				
				if(mFinishCallback != null)
					mFinishCallback();
            }
            
        }
	}
}
