/*
 * Holds a serializable flag marking an item as a correct answer.
 */
using UnityEngine;
using UnityEngine.UI;


namespace MiniGameFrameWork
{
    [System.Serializable]
    public class GameLogicAttribute 
    {
        public bool mIsCorrectAnswer = false;
    }
                
}
