using UnityEngine;

namespace MiniGameFrameWork
{
    /// <summary>
    /// Settings of a transform tween: a local move, a scale or a local rotation to mTarget over
    /// mDuration seconds per loop.
    /// </summary>
    [System.Serializable]
    public class AnimTransformAttribute
    {
        public eAnimTransformLoopType mLoopType;
        public bool mIsInfinityLoop;
        public int mNumOfLoop = 1;
        public eTrasformType mType;
        public Vector3 mTarget;
        public float mDuration;
    }
}
