/*
 * Drags a UI element on the MiniGame canvas: OnUserChoosed starts the drag, OnUpdate must be
 * called every frame to move the element with the pointer and detect release, and OnUserReleased
 * tests whether it landed inside mTargetBound. A hit calls the finish callback. A miss moves the
 * element back with a DOTween tween, and OnReturnFinish then allows dragging again. After a hit,
 * dragging stays off until SetAllowDrag(true). Along the way it plays an optional sound, an
 * animator trigger and particle effects, and it reports the start and end of the drag to the
 * EduMiniGame on MiniGame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class UserDragAttribute
    {
		
		/// <summary>
		/// Cleared on every release. Only OnReturnFinish or SetAllowDrag set it again, so no new
		/// drag can start while the element is returning or after a drop on the target.
		/// </summary>
		private bool mAllowDrag = true;
		
		public void SetAllowDrag(bool allowDrag)
		{
			mAllowDrag = allowDrag;
		}

		Vector3 mPreviosMousePos = Vector3.zero;

        [Header("Target")]
        public bool IsInteractable = false;
        public bool mIsCorrectAnswer = false;
        /// <summary>
        /// Passed to DOLocalMove as a duration, not a speed: 0.5 brings the element back in half a
        /// second.
        /// </summary>
        public float mReturnSpeed;
        public GameObject mTargetBound;
        
        [Header("Anim FX")]
        public string TriggerAnim;

        [Header("Sound FX")]
        public AudioClip mSoundTrigger = null;
        public bool IsSoundLoop = false;


        [Header("Visual FX")]
        public ParticleSystem VFX = null;
        public bool IsVFXLoop = false;
        public bool IsFollowing = false;


		public delegate void FinishCallback();
		private FinishCallback mFinishCallback;

        private bool mIsChoosed = false;
		/// <summary>
		/// A copy of IsInteractable taken at the start of the drag, so the flag cleared during the
		/// drag can be restored on release.
		/// </summary>
		private bool _isInteractable = false;
        private GameObject mGameObj;
        private EduMiniGame _gameManager;
        private Animator _currentAnimator;
        private AudioSource _currentAudio;
        private Vector3 mDefaultPos;
        /// <summary>
        /// World-space offset between the pointer and the element, kept so the element does not
        /// jump to centre itself under the pointer.
        /// </summary>
        private Vector3 _offsetPosition;
        private Canvas _mainCanvas = null;

        
        Vector3 mStartTouchPos = Vector3.zero;
        public void OnUserChoosed(GameObject obj,FinishCallback cb)
        {
			
			if(!mAllowDrag)
				return;
			
            mIsChoosed = true;
            // This local position is the one the element tweens back to after a miss.
            mDefaultPos = obj.GetComponent<RectTransform>().localPosition;
            mGameObj = obj;
			mFinishCallback = cb;
            mPreviosMousePos = Input.mousePosition;			
            mStartTouchPos = Input.mousePosition;
			_isInteractable = IsInteractable;

            if(_mainCanvas == null)
                _mainCanvas = GameObject.Find("MiniGame").GetComponent<Canvas>();

            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out localPos);

            // Example: with the pointer's world point at (10,5,0) and the element at (8,5,0), the
            // offset is (2,0,0). OnUpdate subtracts it, so the element keeps the point where it
            // was grabbed.
            _offsetPosition = _mainCanvas.transform.TransformPoint(localPos) - mGameObj.transform.position;
            _gameManager = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();

            if(_gameManager != null)
            {
                if(mSoundTrigger != null)
                {
                    // Cached after the first lookup on the SoundPlayer child.
                    if(_currentAudio == null)
                        _currentAudio = _gameManager.transform.Find("SoundPlayer").GetComponent<AudioSource>();

                    _currentAudio.loop = IsSoundLoop;
                    _currentAudio.clip = mSoundTrigger;
                    _currentAudio.Play();
                }

                _currentAnimator = mGameObj.GetComponent<Animator>();
                if(_currentAnimator != null)
                {
                    _currentAnimator.SetTrigger(TriggerAnim);
                }


                if(VFX != null)
                {
                    // Looping is only switched on here. When IsVFXLoop is false, the particle
                    // system keeps its own loop setting.
                    if(IsVFXLoop)
                    {
                        var main = VFX.main;
                        main.loop = IsVFXLoop;
                    }
                    VFX.Play(); 
                }
                
                // The game manager hears of the action before the drag begins, and the tutorial
                // hand is turned off after that.
                _gameManager.OnUserDoAction();
                
                _gameManager.OnRecieveUserDragAction(eDragAction.DRAG_BEGIN);
                
                if(_gameManager == null)
                    GameObject.Find("MiniGame").GetComponent<EduMiniGame>().DisableTutorialHandGameDrag();
                else
                    _gameManager.DisableTutorialHandGameDrag();
            }            
        }

        public void OnUserReleased()
        {            
            mIsChoosed = false;
            // Compares the element's anchoredPosition at release with the target area.
            var rs = CheckTarget();
            
            // Dragging is switched off for both outcomes. Only the return tween, or SetAllowDrag,
            // turns it back on.
            mAllowDrag = false;
            if(_currentAnimator != null)
            {      
                // Rebind puts the Animator back in its default state, which undoes the trigger
                // fired at the start of the drag.
                _currentAnimator.Rebind();
            }

            // Only a looping clip is stopped. A clip that does not loop plays to its end.
            if(IsSoundLoop && _currentAudio)
            {                
                _currentAudio.Stop();
                _currentAudio.loop = false;
                _currentAudio.clip = null;
            }
            
            

            if(VFX != null)   
            {                
                if(IsVFXLoop)
                {
                    var main = VFX.main;
                    main.loop = false;
                }
                VFX.Stop();
            }
            
            if(rs)
			{
				if(mFinishCallback != null)
					mFinishCallback();

			}
			else
			{
				var ret = mReturnSpeed;
				// Linear ease. OnComplete calls OnReturnFinish, which allows dragging again once
				// the element is back.
				mGameObj.GetComponent<RectTransform>().DOLocalMove(mDefaultPos, ret, false).SetEase(Ease.Linear).OnComplete(OnReturnFinish);
			}
            
			if(_gameManager != null)
            {                
                _gameManager.OnRecieveUserDragAction(eDragAction.DRAG_END);
            }
            else
            {
                GameObject.Find("MiniGame").GetComponent<EduMiniGame>().OnRecieveUserDragAction(eDragAction.DRAG_END);
            }
			
			// Restores the flag that OnUpdate may have cleared, so the next drag can trigger the
			// target again.
			IsInteractable = _isInteractable;
        }

        /// <summary>
        /// Rect.position sets the minimum corner, so the area runs from the target's
        /// anchoredPosition to that point plus its size. For a target at (100,100) sized 50x50, a
        /// piece at (120,130) hits and one at (90,120) misses.
        /// </summary>
        bool CheckTarget()
        {
            if(mTargetBound == null)
                return false;

            Rect targetRect = mTargetBound.GetComponent<RectTransform>().rect;
			targetRect.position = mTargetBound.GetComponent<RectTransform>().anchoredPosition;
        
            Vector2 piecePos = mGameObj.GetComponent<RectTransform>().anchoredPosition;
            return targetRect.Contains(piecePos);
            
        }
        
        public void OnReturnFinish()
        {
			mAllowDrag = true;
		}
		
		
        /// <summary>
        /// Does nothing unless a drag is active, so it can be called every frame.
        /// </summary>
        public void OnUpdate()
        {
            if(mIsChoosed)
            {                
                if(IsFollowing && VFX != null)
                {
                    // Keeps the particles on the element while IsFollowing is set.
                    VFX.transform.position = mGameObj.GetComponent<RectTransform>().position;
                }
                

                Vector2 localPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out localPos);
                
                // Converts the pointer to a world point on the canvas and subtracts the grab
                // offset.
                mGameObj.transform.position = _mainCanvas.transform.TransformPoint(localPos) - _offsetPosition;                
				if(IsInteractable)
                {                
					if(CheckTarget())
					{
							
							// The target's sequence starts in follow-previous mode. Clearing
							// IsInteractable below makes this fire once per drag.
							var component = mTargetBound.GetComponent<ActionSequence>();
							if(component != null)
							{
								component.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
							}
							
							IsInteractable = false;
					}
				}
                
                
				// Release is found by polling for the left mouse button going up, so
				// OnUserReleased is called from here.
				if(Input.GetMouseButtonUp(0))
				{
					OnUserReleased();
				}
            }
        }
    }	
}
