/*
 * Moves Object to the position of MoveTo, either instantly or over frames through a coroutine
 * started on the MonoBehaviour of the object named MiniGame. DoMove stores the start and target
 * positions in fields, and the coroutine reads them every frame until Object arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class MoveToAttribute 
    {
        public Transform Object;
        public Transform MoveTo;
        public float MovingSpeed = 0;

        public bool IsSmooth = false;
        public bool IsReturn = false;
        private Vector3 _targetPosition;
        private Vector3 _currentPosition;
        
        public void DoMove(GameObject obj)
        {
            
            // MoveTo falls back to obj only while null, so the first object passed in stays the
            // destination for later calls.
            if(MoveTo == null)
                MoveTo = obj.transform;
                

            if(IsSmooth)
            {
                // A fixed start is captured so that Lerp interpolates from the original position
                // rather than from the position of the current frame.
                _currentPosition = Object.position;
                _targetPosition = MoveTo.position;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoSmoothTranslate());
            }
            else
            {
                Object.position = MoveTo.position;
            }
        }

        IEnumerator DoSmoothTranslate()
        {
            float step = 0;
			
			// Lerp clamps step at 1, so the position equals the target exactly only once step
			// reaches 1. With MovingSpeed 2, that takes half a second; with 0, it moves at once.
			while(Object.position != _targetPosition)
            {
                step += MovingSpeed > 0 ? Time.deltaTime * MovingSpeed : 1;
                Object.position = Vector3.Lerp(_currentPosition, _targetPosition, step);
				yield return new WaitForEndOfFrame();
			}		
        }
    }
}
