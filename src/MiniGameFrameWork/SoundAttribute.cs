/*
 * Plays the clips in a list in turn through the AudioSource on the SoundPlayer child of MiniGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class SoundAttribute 
    {
        public List<AudioClip> mListSound;
        private int mTriggerIndex = 0;
        
        public void DoAction()
        {
            mTriggerIndex = Mathf.Clamp(mTriggerIndex,0,mListSound.Count - 1);                 

            // The index moves on before it is used. With three clips, the calls play 1, 2, 0, 1
            // and so on; with one clip, the index wraps back to 0.
            mTriggerIndex ++;
            if(mTriggerIndex >= mListSound.Count)
            {
                mTriggerIndex = 0;
            }

            AudioClip clip = mListSound[mTriggerIndex];
            if(clip != null)
            {
                GameObject.Find("MiniGame").transform.Find("SoundPlayer").GetComponent<AudioSource>().PlayOneShot(clip);  
            }  
        } 
    }
}
