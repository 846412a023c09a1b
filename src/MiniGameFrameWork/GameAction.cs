/*
 * Runs one configurable effect on a target GameObject and reports when it is done through a
 * FinishCallback. StartRun records the target and callback, marks the action running, and
 * dispatches on mComponentType. Instant effects call OnFinish in the same call. Tweens, delays and
 * visibility effects call it later from their own completion hooks. OnFinish reports completion,
 * then can send the player's answer and change the game state on the EduMiniGame found on the
 * "MiniGame" object. The owner must call OnUpdate every frame for drag and line-drawing actions.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;


namespace MiniGameFrameWork
{
    [Serializable]
    public class GameAction
	{
        /// <summary>
        /// OnFinish and ForceFinish always pass 0 as id, together with mDirection.
        /// </summary>
        public delegate void FinishCallback(int id,eDirection direction);

        /// <summary>
        /// Handed back unchanged to the finish callback, so the caller can tell which direction
        /// this action completed in.
        /// </summary>
        public eDirection mDirection;
        public eComponentRunType mRunCondition;
        public eFinishCondition mFinishCondition;
        /// <summary>
        /// StartRun's switch uses this value to choose which attribute field below is read; a value
        /// not listed there starts nothing and never finishes on its own.
        /// </summary>
        public AnimComponentType mComponentType;

        public AnimTransformAttribute mTransformAttribute;
        public VisibleAttribute mVisibleAttribute;
        public AnimVFXPlayAttribute mVFXAttribute;
        public AnimtorAttribute mAnimatorAttribute;
        public SpriteChangeAttribute mSpriteChangeAttribute;
        public SoundAttribute mSoundAttribute;
        public TextChangeAttribute mTextChangeAttribute;
        public DelayActionAttribute mDelayAttribute;
        public SpawnObjAttribute mSpawnAttribute;
        public UserDragAttribute mDragAttribute;
        public ProcessAttribute ProcessAttribute;
        public LookAtAttribute LookAtAttribute;
        public MoveToAttribute MoveToAttribute;
        public DrawLineAttribute DrawLineAttribute;
        
        /// <summary>
        /// When true, every finish path (normal or forced) reports mPlayerAnswer and the target's
        /// local position to EduMiniGame.
        /// </summary>
        public bool mIsSendPlayerAnswer;
        public bool mPlayerAnswer;
        public bool mReturnRaycast;

        /// <summary>
        /// When true, every finish path sets the EduMiniGame state to mStateChangeTo after the
        /// callback and the answer step.
        /// </summary>
        public bool mIsChangeGameState;
        public GameState mStateChangeTo;

        private GameObject mGameObj;
        private GameObject _minigame;
        /// <summary>
        /// Set by StartRun or OnUserTouchDown; while it is null, OnFinish skips the callback and
        /// mIsRunning stays true.
        /// </summary>
        private FinishCallback mFinishCallback;
        private bool mIsRunning = false;
        /// <summary>
        /// Keeps the current transform tween, so that a repeated start resumes a paused tween
        /// instead of building a second one.
        /// </summary>
        private Tween mTweenObj;

        public GameAction()
        {

        }

        ~GameAction()
        {

        }

        /// <summary>
        /// Turns false only when a finish path invokes a non-null callback.
        /// </summary>
        public bool IsRuning()
        {
            return mIsRunning;
        }

        /// <summary>
        /// Only the drag and line-drawing types do per-frame work, so their attributes must be set
        /// when either type is chosen.
        /// </summary>
        public void OnUpdate()
        {
            if (mComponentType == AnimComponentType.Anim_User_Drag)
            {
                mDragAttribute.OnUpdate();
            }
            
            if (mComponentType == AnimComponentType.Draw_Line_Type)
            {
                DrawLineAttribute.OnUpdate();
            }
        }

        /// <summary>
        /// The target and callback are stored before dispatch because handlers and OnFinish read
        /// them, even when OnFinish runs inside this same call.
        /// </summary>
        public void StartRun(GameObject obj, FinishCallback cb)
        {
            mGameObj = obj;
            mFinishCallback = cb;
            mIsRunning = true;
            switch (mComponentType)
            {
                case AnimComponentType.Anim_Transform_Type:
                    SetupTransformAnim();
                    break;
                case AnimComponentType.Anim_Type_Visible:
                    SetupVisibleAnim();
                    break;
                case AnimComponentType.Anim_VFX_Type:
                    ControllVFXPlayAction();
                    break;
                case AnimComponentType.Anim_Animator_Type:
                    ControllAnimator();
                    break;
                // GameLogic_Type takes the same path as animator actions, so it also reads
                // mAnimatorAttribute.
                case AnimComponentType.GameLogic_Type:
                    ControllAnimator();
                    break;
                case AnimComponentType.Anim_SpriteChange_Type:
                    // These cases finish in the same call, so the callback runs before StartRun
                    // returns.
                    mSpriteChangeAttribute.DoAction(mGameObj);
                    OnFinish();
                    break;
                case AnimComponentType.Anim_SoundPlay_Type :
                    mSoundAttribute.DoAction();
                    OnFinish();
                    break;
                case AnimComponentType.Anim_TextChange_Type:
                    mTextChangeAttribute.DoAction(mGameObj);
                    OnFinish();
                    break;
                case AnimComponentType.Anim_DelayTime_type:
                    ControllDelayAction();
                    break;
                case AnimComponentType.Game_SpawnObj_Type:
                    mSpawnAttribute.DoAction();
                    OnFinish();
                    break;
                case AnimComponentType.Process_Type:
                    ProcessAttribute.ChangeValue(obj);
                    OnFinish();
                    break;
                case AnimComponentType.Look_At_Type:
                    LookAtAttribute.DoLookAt(obj);
                    OnFinish();
                    break;
                case AnimComponentType.Move_To_Type:
                    MoveToAttribute.DoMove(obj);
                    OnFinish();
                    break;
                case AnimComponentType.Draw_Line_Type:
                    DrawLineAttribute.DoConnect(obj);
                    OnFinish();
                    break;
            }
        }

        private void ControllDelayAction()
        {
            mDelayAttribute.DoAction(OnFinish);
        }

        private void SetupTransformAnim()
        {
            // A tween that exists but is neither complete nor playing, such as one paused by
            // ForceFinish, is resumed. It keeps its original OnComplete hook, and no new tween is
            // made.
            if (mTweenObj != null)
            {
                if (!mTweenObj.IsComplete() && ! mTweenObj.IsPlaying())
                {
                    mTweenObj.Play();
                    return;
                }
            }

            // Any other loop type falls back to Restart.
            LoopType loopType = LoopType.Restart;
            if (mTransformAttribute.mLoopType == eAnimTransformLoopType.eLOOP_RESTART_ON_END)
            {
                loopType = LoopType.Restart;
            }
            else if (mTransformAttribute.mLoopType == eAnimTransformLoopType.eLOOP_YOLO)
            {
                loopType = LoopType.Yoyo;
            }

            // DOTween treats -1 loops as endless. For example, an infinite Yoyo makes the target
            // move to mTarget and back forever.
            int numLoop = 1;
            if (mTransformAttribute.mIsInfinityLoop)
            {
                numLoop = -1;
            }
            else
            {
                numLoop = mTransformAttribute.mNumOfLoop;
            }

            switch (mTransformAttribute.mType)
            {
                // 位置动效
                case eTrasformType.eTRANS_TRANSLATION:
                    // Infinite tweens get no OnComplete hook because they never complete, so such
                    // an action ends only through ForceFinish. A finite tween calls OnFinish after
                    // all its loops: 3 loops of 2 seconds finish after 6 seconds.
                    if (mTransformAttribute.mIsInfinityLoop)
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                                            .DOLocalMove(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                            .SetLoops(numLoop,loopType).SetEase(Ease.Linear);
                    }
                    else
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                                            .DOLocalMove(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                            .SetLoops(numLoop, loopType).SetEase(Ease.Linear)
                                            .OnComplete(OnFinish);
                    }                   
                    break;
                // The scale tween uses mTarget as the final local scale.
                case eTrasformType.eTRANS_SCALE:
                    if (mTransformAttribute.mIsInfinityLoop)
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                                            .DOScale(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                            .SetLoops(numLoop, loopType).SetEase(Ease.Linear);
                    }
                    else
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                                            .DOScale(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                            .SetLoops(numLoop, loopType).SetEase(Ease.Linear)
                                            .OnComplete(OnFinish);
                    }
                    break;
                // Euler 欧拉角旋转
                case eTrasformType.eTRANS_ROTATION:
                    // Here mTarget is read as Euler angles for the local rotation.
                    if (mTransformAttribute.mIsInfinityLoop)
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                                            .DOLocalRotate(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                            .SetLoops(numLoop, loopType).SetEase(Ease.Linear);
                    }
                    else
                    {
                        mTweenObj = mGameObj.GetComponent<RectTransform>()
                                            .DOLocalRotate(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                            .SetLoops(numLoop, loopType).SetEase(Ease.Linear)
                                            .OnComplete(OnFinish);
                    }
                    break;
                // An unknown transform type builds no tween and never calls OnFinish, so the
                // action stays running.
                default:
                    return;
            }
        }

        /// <summary>
        /// The VFX action finishes as soon as the attribute has been told to play, without waiting
        /// for the effect to end.
        /// </summary>
        private void ControllVFXPlayAction()
        {
            mVFXAttribute.DoAction(mGameObj);
            OnFinish();
        }

        private void ControllVFXGamePlay()
        {
            var vfxList =  GetMinigame().transform.Find("VFX_List").gameObject;
            OnFinish();
        }

        /// <summary>
        /// The visibility attribute receives OnFinish and decides when to call it.
        /// </summary>
        private void SetupVisibleAnim()
        {
            mVisibleAttribute.DoVisibleAction(mGameObj, OnFinish);
        }

        /// <summary>
        /// The trigger is set only if the target has an Animator. In either case the action
        /// finishes at once, without waiting for the animation.
        /// </summary>
        private void ControllAnimator()
        {
            string trigger = mAnimatorAttribute.GetTriggerName();
            if (mGameObj.GetComponent<Animator>() != null)
            {
                mGameObj.GetComponent<Animator>().SetTrigger(trigger);
            }

            OnFinish();
        }

        /// <summary>
        /// Does nothing when no target was set. UpdateChoices runs before OnRecievePlayerAnswer,
        /// which receives the target's local RectTransform position.
        /// </summary>
        private void ControllGameLogicAction(bool answer)
        {
            if (mGameObj == null)
            {
                return;
            }

            var pos = mGameObj.GetComponent<RectTransform>().localPosition;
            GetMinigame().GetComponent<EduMiniGame>().UpdateChoices();
            GetMinigame().GetComponent<EduMiniGame>().OnRecievePlayerAnswer(answer, pos);
        }

        /// <summary>
        /// The tween is cleared first, so a later StartRun builds a fresh tween. The callback runs
        /// before the answer and the state change, so the owner sees completion before the game
        /// logic reacts.
        /// </summary>
        public void OnFinish()
        {
            mTweenObj = null;
           
            if (mFinishCallback != null)
            {
                int id = 0;
                mIsRunning = false;
                mFinishCallback(id, mDirection);
            }
            
            if (mIsSendPlayerAnswer)
            {
                ControllGameLogicAction(mPlayerAnswer);
            }

            if (mIsChangeGameState)
            {
                GetMinigame().GetComponent<EduMiniGame>().SetState(mStateChangeTo);
            }
        }

        /// <summary>
        /// Only transform actions with a target are paused and reported. Other types skip the
        /// callback but still send the answer and the state change. The tween is paused and kept,
        /// not cleared, so a later StartRun resumes it through SetupTransformAnim.
        /// </summary>
        public void ForceFinish()
        {
            if (mGameObj != null)
            {
                switch (mComponentType)
                {
                    case AnimComponentType.Anim_Transform_Type:
                        // No tween is left once a finite one has completed, or for an unknown type.
                        if (mTweenObj != null)
                        {
                            mTweenObj.Pause();
                        }
                        if (mFinishCallback != null)
                        {
                            mIsRunning = false;
                            int id = 0;
                            mFinishCallback(id, mDirection);
                        }
                        break;
                }
            }

            if (mIsSendPlayerAnswer)
            {
                ControllGameLogicAction(mPlayerAnswer);
            }

            if (mIsChangeGameState)
            {
                GetMinigame().GetComponent<EduMiniGame>().SetState(mStateChangeTo);
            }
        }

        /// <summary>
        /// Drag actions begin here instead of in StartRun. mIsRunning is not set, and the drag
        /// attribute calls OnFinish when the drag ends.
        /// </summary>
        public void OnUserTouchDown(GameObject obj,FinishCallback cb)
        {
            mFinishCallback = cb;
            mGameObj = obj;
            if (mDragAttribute != null)
            {
                mDragAttribute.OnUserChoosed(mGameObj, OnFinish);
            }
            
        }

        /// <summary>
        /// While _minigame is null, each call searches the scene for an object named "MiniGame".
        /// Callers then assume that object has an EduMiniGame component.
        /// </summary>
        private GameObject GetMinigame()
        {
            if (_minigame == null)
            {
                return GameObject.Find("MiniGame");
            }
            return _minigame;
        }
	}
}
