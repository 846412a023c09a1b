/*
 * Serializable list of animator trigger names handed out in round-robin order, one name per call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class AnimtorAttribute
    {
        public List<string> mListTrigger;
        private int mTriggerIndex;

        public string GetTriggerName()
        {
            // Clamping pulls the index back into range if the list shrank since the last call.
            mTriggerIndex = Mathf.Clamp(mTriggerIndex, 0, mListTrigger.Count - 1);
            var rValue = mListTrigger[mTriggerIndex];
            ++mTriggerIndex;

            // Wrapping to zero after the last entry means three triggers come back as entries 0,
            // 1, 2, 0, and so on.
            if (mTriggerIndex >= mListTrigger.Count)
            {
                mTriggerIndex = 0;
            }

            return rValue;
        }
    }
}
