/*
 * Serializable delay that waits mDelayTime seconds, then invokes a callback, using a coroutine
 * hosted on the scene object named MiniGame.
 */
using System.Collections;
using UnityEngine;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class DelayActionAttribute
    {
        public delegate void FinishCallback();

        public float mDelayTime;
        public FinishCallback mFinishCallback;

        public void DoAction(FinishCallback cb)
        {
            // The callback sits in a shared field, so a second call before the delay ends makes
            // both pending waits invoke the newer callback.
            mFinishCallback = cb;
            // An active GameObject named MiniGame with a MonoBehaviour must exist.
            GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(PlaySequence());
        }

        IEnumerator PlaySequence()
        {
            yield return new WaitForSeconds(mDelayTime);

            if (mFinishCallback != null)
            {
                mFinishCallback();
            }
        }
    }
}
