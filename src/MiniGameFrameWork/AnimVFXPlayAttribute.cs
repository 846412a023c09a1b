/*
 * Serializable settings that play a particle effect, optionally moving it onto a UI object first;
 * nothing happens when no effect is assigned.
 */
using UnityEngine;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class AnimVFXPlayAttribute
    {
        public bool mIsForceUpdatePos;
        public bool mIsInfinityLoop;
        public ParticleSystem mVFX;

        public void DoAction(GameObject obj)
        {
            if (mVFX != null)
            {
                if (mIsForceUpdatePos)
                {
                    // Here obj must carry a RectTransform, whose world position the effect takes.
                    mVFX.gameObject.transform.position = obj.GetComponent<RectTransform>().position;
                }

                mVFX.Play();
            }
        }
    }
}
