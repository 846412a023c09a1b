/*
 * Raises a Slider by ProcessStep on each call, either directly or with an animation run by a
 * coroutine on the MonoBehaviour of the object named MiniGame. The slider is taken from the first
 * obj passed in and cached. A busy flag is set before the coroutine starts and cleared when the
 * goal is reached, so calls made in between are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class ProcessAttribute 
    {
        public int ProcessStep = 1;
        public float TranslateSpeed = 1.0f;
        public bool IsSmoothTranslate = false;

        private Slider _processBar;
        private float _currentValue = 0;
        private bool _isTranslating = false;
        
        public void ChangeValue(GameObject obj)
        {
            if(_isTranslating)
                return;

            // Cached on the first call; later objects passed in are not looked at.
            if(_processBar == null)
                _processBar = obj.GetComponent<Slider>();
            

            if(IsSmoothTranslate)
            {
                // Turned off so that fractional values from Lerp are not rounded each frame, which
                // would make the bar jump instead of slide.
                _processBar.wholeNumbers = false;
                _isTranslating = true;
                // The start value is fixed, so Lerp always runs from the same origin toward the
                // goal.
                _currentValue = _processBar.value;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(TranslateValue());
            }               
            else
            {
                // The slider clamps the value at maxValue, so repeated calls stop raising it
                // there.
                _processBar.value += ProcessStep;
            }           
        }

        IEnumerator TranslateValue()
        {
            float step = 0;
            // Example: value 3, ProcessStep 1 and TranslateSpeed 1 reach a goal of 4 in about one
            // second. The goal stops at maxValue, as the slider's value does.
            float goal = System.Math.Min(_currentValue + ProcessStep, _processBar.maxValue);
			
			while(_processBar.value < goal)
            {
                // step goes from 0 to 1 over 1 / TranslateSpeed seconds. At step 1, Lerp returns
                // the goal exactly, which ends the loop.
                step += TranslateSpeed * Time.deltaTime;
				_processBar.value = Mathf.Lerp(_currentValue, goal, step);
				yield return new WaitForEndOfFrame();
			}

            _isTranslating = false;		
        }
    }
}
