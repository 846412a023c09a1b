/*
 * Steps a GameObject through its list of GameActions one at a time, with mCurrentAction as the
 * current index. A sequence begins only when OnStart gets the run type it was set up with, whether
 * from Start, a game turn, a game state or a finished predecessor. Each started action is handed
 * OnActionFinish as its callback, which moves the index and then starts or arms the next action.
 * When the index passes either end, OnFinish starts the follower sequences and may rewind or
 * restart this one. Clicks and touches are gated by the IsBlockInput flag of the EduMiniGame on
 * the "MiniGame" object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class ActionSequence : MonoBehaviour {

        public string SequenceNode;
        /// <summary>
        /// The trigger this sequence answers to; OnStart ignores every other run type.
        /// </summary>
        public eComponentRunType mRunType;
        /// <summary>
        /// Only read when mRunType is GAME_TURN; OnRecieveGameTurn starts the sequence when the
        /// announced turn equals this value.
        /// </summary>
        public int mGameTurn;
        /// <summary>
        /// When set, OnFinish calls OnStart with mRunType again after the followers have been
        /// started.
        /// </summary>
        public bool mAutoRestartSequence;

        /// <summary> 该节点下所有Action </summary>
        public List<GameAction> mListAction;

        /// <summary> 当前播放的Action </summary>
        private int mCurrentAction;

        /// <summary> 上述结束后，下列也自动开始 </summary>
        public List<GameObject> mListFollowSequence;

        /// <summary> 进入检查时，要求重置setting，以便重复点击 </summary>
        public bool mAutoReset = true;

        /// <summary>
        /// Cached in Start and looked up again in OnFinish if still null.
        /// </summary>
        private EduMiniGame mEGameMng;
        
        [Header ("Pairing Mode")]
        
        /// <summary> 每个Component的配对Tag, 可以是多个, 用','隔开, 目前只有其中一项符合即代表配对成功 </summary>
        public string mPairTag;
        
        /// <summary>
        /// Its raycastTarget is switched on when an action with mReturnRaycast becomes current, and
        /// off after a successful pairing click.
        /// </summary>
        private Image mImage;
        
        /// <summary>
        /// Pairing work in OnActionFinish runs only when this is set and isClicked is true.
        /// </summary>
        public bool isPairingComponent;
        /// <summary>
        /// Set by OnUserClick before ForceFinish, so it is already true when OnActionFinish next
        /// runs; cleared there after the pairing attempt.
        /// </summary>
        bool isClicked;

        [Header ("Multiple Choice")]
        public bool IsMultipleChoice;
        /// <summary>
        /// _turn and _status are only passed to RegisterMultipleChoice in Start.
        /// </summary>
        [SerializeField]
        private int _turn;
        private bool _status;

        ~ActionSequence()
        {
        }

        // Use this for initialization
        public void Start ()
        {
            mEGameMng = GameObject.Find ("MiniGame").GetComponent<EduMiniGame> ();
            mImage = GetComponent<Image>();
            // Starts the sequence here only if mRunType is AUTO_RUN.
            OnStart(eComponentRunType.AUTO_RUN);
            if (IsMultipleChoice) mEGameMng.RegisterMultipleChoice (_turn, _status);
        }

        #region 播放控制
        // 当一个Action播放结束时
        public void OnActionFinish(int actionId, eDirection direction)
        {
            // 更新当前显示的ActionId
            if (direction == eDirection.FORWARD) {
                // With 3 actions and the index at 2, this makes it 3, which equals Count and
                // finishes the sequence.
                mCurrentAction ++;
            } else {
                // Stepping back from the first action leaves the list as going past the last does.
                mCurrentAction = mCurrentAction > 0 ? mCurrentAction - 1 : mListAction.Count;
            }
            // Going past either end ends the sequence and starts the followers.
            if (mCurrentAction >= mListAction.Count) {
                OnFinish ();
            } else {
                // For example, stepping back from index 2 lands here with index 1 and arms action
                // 1.
                GameAction item = mListAction[mCurrentAction];
                if (mImage!=null && item.mReturnRaycast)
                {
                    mImage.raycastTarget = true;
                }
                // Actions that follow the previous one or run automatically start at once. Drag
                // actions only get dragging enabled. Any other condition, such as USER_CLICK,
                // waits for user input.
                if (item.mRunCondition == eComponentRunType.RUN_FOLLOW_PREVIOUS || item.mRunCondition == eComponentRunType.AUTO_RUN) {
                    item.StartRun(gameObject, OnActionFinish);
                    
                    if (isClicked && isPairingComponent)
                    {
                        GameCharacterComponent component= GetComponent<GameCharacterComponent>();
                        var failed=false;
                        try
                        {
                            // A missing GameCharacterComponent makes this call throw, and the
                            // catch logs it instead.
                            component.PairRegistration();
                        }
                        catch
                        {
                            Debug.LogError("Please add GameCharacterComponent to " + gameObject.name + "!");
                            failed=true;
                        }
                        try
                        {
                            mImage.raycastTarget=false;
                        }
                        catch
                        {
                            Debug.LogError ("Please add Image to "+gameObject.name+"!");
                            failed=true;
                        }
                        // The node is checked only if both pairing registration and the raycast
                        // change succeeded. isClicked is cleared either way.
                        if (!failed)mEGameMng.CheckNode(this);
                        
                        isClicked=false;
                    }
                }  else if (item.mRunCondition == eComponentRunType.USER_DRAG_ACTION) {
                    item.mDragAttribute.SetAllowDrag(true);
                }
            }
        }

        // 当前GameComponent这个Node start时
        public void OnComponentStart()
        { 
        }

        // 当前GameComponent这个Node wait时
        public void OnComponentWait()
        {
        }

        // 每个回合开始统一通知
        public void OnRecieveGameTurn(int turn)
        {
            if (mRunType == eComponentRunType.GAME_TURN) {
                if (mGameTurn == turn) {
                    OnStart(eComponentRunType.GAME_TURN);
                }
            }
        }

        // 当统一通知游戏进入某个阶段时
        public void OnRecieveGameState(GameState state)
        {
            switch(state) {
            case GameState.State_GamePlay:
                OnStart(eComponentRunType.GAME_STATE_GAMEPLAY);
                break;
            case GameState.State_Intro:
                OnStart(eComponentRunType.GAME_STATE_INTRO);
                break;
            case GameState.State_Result:
                OnStart(eComponentRunType.GAME_STATE_RESULT);
                break;
            }
        }

        // 当前GameComponent结束时
        // 1. 查找所有后续节点, 并无条件播放, 以实现多线程效果
        public void OnFinish()
        {
            // Each follower is started with RUN_FOLLOW_PREVIOUS, so it only runs if its own
            // mRunType is RUN_FOLLOW_PREVIOUS.
            if (mListFollowSequence != null && mListFollowSequence.Count > 0) {
                foreach (GameObject item in mListFollowSequence) {
                    if (item != null) {
                        ActionSequence follower = item.GetComponent<ActionSequence>();
                        if (follower != null) {
                            follower.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
                        }
                    }
                }
            }
            // Without this reset the index stays at Count, and the input handlers and Update then
            // return early.
            if (mAutoReset) {
                mCurrentAction = 0;
            }
            if (mAutoRestartSequence) {
                OnStart(mRunType);
            }
            if (mEGameMng == null) {
                mEGameMng = GameObject.Find ("MiniGame").GetComponent<EduMiniGame> ();
            }
            // Input is released here only for turn-driven sequences while the manager blocks input
            // by turn.
            if (mEGameMng.IsBlockInputByTurn && mRunType == eComponentRunType.GAME_TURN) {
                mEGameMng.IsCorrectAnswer = false;
                mEGameMng.IsBlockInput = false;
            }
        }
        #endregion

        #region 接受事件
        // 当前理论可以开始时
        public void OnStart(eComponentRunType runType)
        {
            if (runType == mRunType) {
                try {
                    // Uses the current index, which is 0 only after a reset or before any action
                    // has finished. An empty list throws ArgumentOutOfRangeException here, which
                    // is caught below.
                    GameAction action = mListAction[mCurrentAction];
                    // An action with a RUN_FOLLOW_PREVIOUS condition is not started here; only
                    // AUTO_RUN actions run, and drag actions are armed.
                    if (action.mRunCondition == eComponentRunType.AUTO_RUN) {
                        action.StartRun(gameObject, OnActionFinish);
                    } else if (action.mRunCondition == eComponentRunType.USER_DRAG_ACTION) {
                        action.mDragAttribute.SetAllowDrag(true);
                        
                    }
                } catch (ArgumentOutOfRangeException) {
                    Debug.LogError("There're an empty(s) action sequence! Please check yours!");
                }
            }
        }
        #endregion

        #region 用户输入
        /// <summary>
        /// Acts only while an action is current and input isn't blocked. After that it blocks
        /// input, even when the action neither finishes nor starts on a click.
        /// </summary>
        public void OnUserClick()
        {
            if (mCurrentAction >= mListAction.Count) {
                return;
            }
            if (mEGameMng != null && !mEGameMng.IsBlockInput) {
                GameAction action = mListAction[mCurrentAction];
                if (action.mFinishCondition == eFinishCondition.CONDITION_USER_CLICK) {
                    isClicked=true;
                    action.ForceFinish();
                }
                if (action.mRunCondition == eComponentRunType.USER_CLICK) {
                    action.StartRun(gameObject, OnActionFinish);
                }
                mEGameMng.IsBlockInput = true;
            }
        }

        /// <summary>
        /// Only drag actions react to a touch down, and only then is input blocked.
        /// </summary>
        public void OnUserTouchDown()
        {
            if (mCurrentAction >= mListAction.Count) {
                return;
            }
            if (mEGameMng != null && !mEGameMng.IsBlockInput) {
                GameAction action = mListAction[mCurrentAction];
                if (action.mComponentType == AnimComponentType.Anim_User_Drag) {
                    action.OnUserTouchDown(gameObject, OnActionFinish);
                    mEGameMng.IsBlockInput = true;
                }
            }
        }

        /// <summary>
        /// Drives per-frame updates for drag and line-drawing actions only, until the index passes
        /// the end of the list.
        /// </summary>
        public void Update()
        {
            if (mCurrentAction >= mListAction.Count) {
                return;
            }
            GameAction action = mListAction[mCurrentAction];
            if (action.mComponentType == AnimComponentType.Anim_User_Drag || action.mComponentType == AnimComponentType.Draw_Line_Type) {
                action.OnUpdate();
            }
        }
        #endregion
    }
}
