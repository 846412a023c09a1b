/*
 * Turns Target so its up axis points toward Static, either at once or over several frames through
 * a coroutine started on the MonoBehaviour of the object named MiniGame. DoLookAt records the
 * start and end directions in fields and sets a busy flag; DoSmoothTranslate interpolates between
 * them and clears the flag, so calls made while a rotation runs are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace MiniGameFrameWork
{
    
    [System.Serializable]
    public class LookAtAttribute 
    {
        [Tooltip("The object will be rotated")]
        public Transform Target;
        
        [Tooltip("The object will be looked at")]
        public Transform Static;
        public float TranslateSpeed = 0.5f;
        public bool IsSmooth = false;

        private bool _isTranslating = false;

        private Vector3 _targetDirection = Vector3.zero;
        private Vector3 _currentDirection = Vector3.zero;

        
        public void DoLookAt(GameObject obj)
        {
            if(_isTranslating)
                return;


            // Static is filled from obj only while it is null, so once set, later calls keep
            // aiming at that first object.
            if(Static == null)
                Static = obj.transform;
            

            if(!IsSmooth)
            {
                Target.up = Static.position - Target.position;
            }
            else
            {
                _isTranslating = true;
                _currentDirection = Target.up;
                _targetDirection = Static.position - Target.position;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoSmoothTranslate());
            }
        }

        IEnumerator DoSmoothTranslate()
        {
            float step = 0;
			
			// With TranslateSpeed 0.5, step passes 0.9 after about 1.8 seconds and the loop ends.
			while(step < 0.9f )
            {
                step += TranslateSpeed * Time.deltaTime;

				Target.up = Vector3.Lerp(_currentDirection,_targetDirection, step);
				yield return new WaitForEndOfFrame();
			}

            _isTranslating = false;		
        }
    }
                
}
