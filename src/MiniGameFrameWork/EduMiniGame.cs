using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork
{
    /// <summary>
    /// Root of a mini-game prefab, on the object named "MiniGame". It runs the game from StartIntro
    /// through the intro, the turns and the result by telling every ActionSequence under it (active
    /// or not) the state and the turn; it judges the answers, multiple choices and pairs it receives,
    /// keeps the time limit, and reports each turn's points, then the final score (0-100), then the
    /// end, once per run.
    /// Turns count from 1; a game has as many as the highest mGameTurn of its GAME_TURN sequences
    /// (at least one). A turn scores 100 when it is completed with no wrong answer, else 0; a wrong
    /// answer may be retried, and a turn that runs out of time scores 0. The final score is
    /// 100 * turns won / turns.
    /// Nothing here is set up in Awake or Start: StartIntro may run before either.
    /// </summary>
    public class EduMiniGame : MonoBehaviour
    {
        public bool IsBlockInput;
        public bool IsCorrectAnswer;
        /// <summary> Input reopens only when a GAME_TURN sequence ends, not after a wrong answer. </summary>
        public bool IsBlockInputByTurn;
        /// <summary> Seconds a turn may last; 0 means no limit. </summary>
        public float mLimitTime;
        /// <summary> Seconds into a turn after which the countdown shows. </summary>
        public float mStartShowCountdownTime;
        public TextMeshProUGUI mCountdownText;
        /// <summary> Shown where a right or wrong answer was given. </summary>
        public GameObject mCorrectEffect;
        public GameObject mWrongEffect;
        /// <summary> Shown at each turn start and again after mHintIdleTime seconds without action. </summary>
        public GameObject mTutorialHand;
        private const float mHintIdleTime = 5f;
        /// <summary> Seconds between a finished turn and the next turn or the result. </summary>
        private const float mNextTurnDelay = 1f;
        /// <summary> Seconds the result shows before the end is reported. </summary>
        private const float mEndDelay = 2f;
        /// <summary> A tap that gave no answer keeps input blocked at most this long. </summary>
        private const float mUnblockInputTime = 1f;

        private int mGameId;
        private Action<int> mOnEndGame;
        private Action<int, int, string, int> mOnTurnScore;
        private Action<int, int> mOnFinalScore;

        // Filled from the sequences' Start, so a new run keeps it.
        private readonly Dictionary<int, int> mChoicesNeeded = new Dictionary<int, int>();

        private GameState mState;
        private bool mRunning;
        private bool mPaused;
        private int mTurn;
        private int mTurnCount;
        private int mTurnsWon;
        private bool mTurnOpen;
        private bool mTurnMissed;
        private float mTurnTime;
        private int mChoicesMade;
        private bool mChoicePending;
        private ActionSequence mPendingNode;
        private bool mDragging;
        private bool mReopenInput;
        private float mBlockedTime;
        private float mIdleTime;
        private bool mWaitingNext;
        private float mNextTimer;
        private bool mFinalSent;
        private bool mEndPending;
        private float mEndTimer;

        public void SetGameId(int gameId)
        {
            mGameId = gameId;
        }

        public int GetGameID()
        {
            return mGameId;
        }

        public void RegisterEndgame(Action<int> onEndGame)
        {
            mOnEndGame = onEndGame;
        }

        public void RegisterUpPointHandler(Action<int, int, string, int> onTurnScore)
        {
            mOnTurnScore = onTurnScore;
        }

        public void RegisterUpFinalPointHandler(Action<int, int> onFinalScore)
        {
            mOnFinalScore = onFinalScore;
        }

        public void StartIntro()
        {
            mRunning = true;
            mPaused = false;
            mTurn = 0;
            mTurnCount = CountTurns();
            mTurnsWon = 0;
            mTurnOpen = false;
            mTurnMissed = false;
            mTurnTime = 0;
            mChoicesMade = 0;
            mChoicePending = false;
            mPendingNode = null;
            mDragging = false;
            mReopenInput = false;
            mBlockedTime = 0;
            mIdleTime = 0;
            mWaitingNext = false;
            mFinalSent = false;
            mEndPending = false;
            IsBlockInput = false;
            IsCorrectAnswer = false;
            ShowCountdown(false, 0);
            ShowEffect(null, Vector3.zero);
            ShowHand(false);
            mState = GameState.State_Intro;
            foreach (ActionSequence sequence in Sequences())
            {
                sequence.OnRecieveGameState(GameState.State_Intro);
            }
        }

        public void SetState(GameState state)
        {
            if (state == mState)
            {
                return;
            }
            mState = state;
            foreach (ActionSequence sequence in Sequences())
            {
                sequence.OnRecieveGameState(state);
            }
            if (state == GameState.State_GamePlay && mTurn == 0)
            {
                StartTurn(1);
            }
            else if (state == GameState.State_Result)
            {
                Finish();
            }
        }

        public void RegisterMultipleChoice(int turn, bool status)
        {
            if (status)
            {
                return;
            }
            int needed;
            mChoicesNeeded.TryGetValue(turn, out needed);
            mChoicesNeeded[turn] = needed + 1;
        }

        /// <summary>
        /// Called before every answer: the answer that follows is a pick of the current turn's
        /// multiple choice, if the turn has one.
        /// </summary>
        public void UpdateChoices()
        {
            mChoicePending = mChoicesNeeded.ContainsKey(mTurn);
        }

        public void OnRecievePlayerAnswer(bool isCorrect, Vector3 position)
        {
            bool pick = mChoicePending;
            mChoicePending = false;
            if (!mTurnOpen)
            {
                return;
            }
            IsCorrectAnswer = isCorrect;
            bool complete = isCorrect;
            if (pick && isCorrect)
            {
                mChoicesMade++;
                complete = mChoicesMade >= mChoicesNeeded[mTurn];
            }
            Judge(isCorrect, complete, position);
        }

        /// <summary>
        /// Pairing: the first tapped piece waits; the second makes a pair when any of their
        /// comma-separated tags match. A miss makes both tappable again. The turn is complete when
        /// every active pairing piece is paired.
        /// </summary>
        public void CheckNode(ActionSequence node)
        {
            if (!mTurnOpen)
            {
                ReleaseNode(node);
                return;
            }
            if (mPendingNode == null || mPendingNode == node)
            {
                mPendingNode = node;
                ReopenInput();
                return;
            }
            ActionSequence first = mPendingNode;
            mPendingNode = null;
            Vector3 position = node.transform.localPosition;
            if (!TagsMatch(first.mPairTag, node.mPairTag))
            {
                ReleaseNode(first);
                ReleaseNode(node);
                IsCorrectAnswer = false;
                Judge(false, false, position);
                return;
            }
            SetPaired(first);
            SetPaired(node);
            IsCorrectAnswer = true;
            bool complete = true;
            foreach (ActionSequence sequence in GetComponentsInChildren<ActionSequence>())
            {
                GameCharacterComponent piece = sequence.GetComponent<GameCharacterComponent>();
                if (sequence.isPairingComponent && piece != null && !piece.IsPaired)
                {
                    complete = false;
                }
            }
            Judge(true, complete, position);
        }

        public void OnUserDoAction()
        {
            mIdleTime = 0;
        }

        public void OnRecieveUserDragAction(eDragAction action)
        {
            if (action == eDragAction.DRAG_BEGIN)
            {
                mDragging = true;
            }
            else
            {
                mDragging = false;
                ReopenInput();
            }
        }

        public void DisableTutorialHandGameDrag()
        {
            ShowHand(false);
        }

        public void OnPauseGame()
        {
            mPaused = true;
            AudioSource source = SoundPlayer();
            if (source != null)
            {
                source.Pause();
            }
        }

        public void OnResumeGame()
        {
            mPaused = false;
            AudioSource source = SoundPlayer();
            if (source != null)
            {
                source.UnPause();
            }
        }

        private void Update()
        {
            // The time scale holds the timers; the pause button and Escape resume by the time scale
            // alone, without OnResumeGame.
            if (mPaused && Time.timeScale > 0)
            {
                OnResumeGame();
            }
            if (!mRunning)
            {
                return;
            }
            float dt = Time.deltaTime;
            if (mReopenInput)
            {
                // Taps set IsBlockInput after the answer they caused, so input is opened again
                // one frame later too.
                mReopenInput = false;
                if (AcceptsInput())
                {
                    IsBlockInput = false;
                }
            }
            if (mEndPending)
            {
                mEndTimer -= dt;
                if (mEndTimer <= 0)
                {
                    mEndPending = false;
                    mRunning = false;
                    if (mOnEndGame != null)
                    {
                        mOnEndGame(mGameId);
                    }
                }
            }
            else if (mWaitingNext)
            {
                mNextTimer -= dt;
                if (mNextTimer <= 0)
                {
                    mWaitingNext = false;
                    if (mTurn >= mTurnCount)
                    {
                        SetState(GameState.State_Result);
                    }
                    else
                    {
                        StartTurn(mTurn + 1);
                    }
                }
            }
            else if (mTurnOpen)
            {
                UpdateTurn(dt);
            }
        }

        private void UpdateTurn(float dt)
        {
            // A tap that gave no answer, or a touch on a piece that may not be dragged, would keep
            // input blocked for good.
            if (IsBlockInput && !mDragging && !IsBlockInputByTurn)
            {
                mBlockedTime += dt;
                if (mBlockedTime >= mUnblockInputTime)
                {
                    IsBlockInput = false;
                    mBlockedTime = 0;
                }
            }
            else
            {
                mBlockedTime = 0;
            }

            if (mTutorialHand != null && !mTutorialHand.activeSelf && !IsBlockInput && !mDragging)
            {
                mIdleTime += dt;
                if (mIdleTime >= mHintIdleTime)
                {
                    ShowHand(true);
                }
            }

            if (mLimitTime > 0)
            {
                mTurnTime += dt;
                float left = mLimitTime - mTurnTime;
                if (left <= 0)
                {
                    IsCorrectAnswer = false;
                    EndTurn(false);
                    return;
                }
                ShowCountdown(mTurnTime >= mStartShowCountdownTime, left);
            }
        }

        private void StartTurn(int turn)
        {
            mTurn = turn;
            mTurnOpen = true;
            mTurnMissed = false;
            mTurnTime = 0;
            mChoicesMade = 0;
            mIdleTime = 0;
            IsCorrectAnswer = false;
            ShowEffect(null, Vector3.zero);
            ShowHand(true);
            ReopenInput();
            foreach (ActionSequence sequence in Sequences())
            {
                sequence.OnRecieveGameTurn(turn);
            }
        }

        private void Judge(bool isCorrect, bool complete, Vector3 position)
        {
            ShowEffect(isCorrect ? mCorrectEffect : mWrongEffect, position);
            ShowHand(false);
            if (!isCorrect)
            {
                mTurnMissed = true;
                ReportTurn(0);
                if (!IsBlockInputByTurn)
                {
                    ReopenInput();
                }
                return;
            }
            if (!complete)
            {
                ReopenInput();
                return;
            }
            EndTurn(!mTurnMissed);
        }

        private void EndTurn(bool won)
        {
            mTurnOpen = false;
            IsBlockInput = true;
            ShowCountdown(false, 0);
            if (mPendingNode != null)
            {
                ReleaseNode(mPendingNode);
                mPendingNode = null;
            }
            if (won)
            {
                mTurnsWon++;
            }
            ReportTurn(won ? 100 : 0);
            if (mTurn >= mTurnCount)
            {
                // The final score goes out at once: a live class reads it at its ranking time.
                SendFinalScore();
            }
            mWaitingNext = true;
            mNextTimer = mNextTurnDelay;
        }

        private void Finish()
        {
            mTurnOpen = false;
            mWaitingNext = false;
            IsBlockInput = true;
            ShowCountdown(false, 0);
            ShowHand(false);
            SendFinalScore();
            if (mRunning && !mEndPending)
            {
                mEndPending = true;
                mEndTimer = mEndDelay;
            }
        }

        private void SendFinalScore()
        {
            if (mFinalSent)
            {
                return;
            }
            mFinalSent = true;
            int score = 100 * mTurnsWon / Math.Max(mTurnCount, 1);
            if (mOnFinalScore != null)
            {
                mOnFinalScore(mGameId, score);
            }
        }

        private void ReportTurn(int points)
        {
            if (mOnTurnScore != null)
            {
                mOnTurnScore(mGameId, mTurn, TurnContent(mTurn), points);
            }
        }

        /// <summary>
        /// The first SequenceNode given to a GAME_TURN sequence of that turn (the word it asks).
        /// </summary>
        private string TurnContent(int turn)
        {
            foreach (ActionSequence sequence in Sequences())
            {
                if (sequence.mRunType == eComponentRunType.GAME_TURN && sequence.mGameTurn == turn
                    && !string.IsNullOrEmpty(sequence.SequenceNode))
                {
                    return sequence.SequenceNode;
                }
            }
            return "";
        }

        private int CountTurns()
        {
            int count = 1;
            foreach (ActionSequence sequence in Sequences())
            {
                if (sequence.mRunType == eComponentRunType.GAME_TURN)
                {
                    count = Math.Max(count, sequence.mGameTurn);
                }
            }
            return count;
        }

        private ActionSequence[] Sequences()
        {
            return GetComponentsInChildren<ActionSequence>(true);
        }

        private bool AcceptsInput()
        {
            return mTurnOpen || (mRunning && mState == GameState.State_Intro);
        }

        private void ReopenInput()
        {
            if (AcceptsInput())
            {
                IsBlockInput = false;
                mReopenInput = true;
                mBlockedTime = 0;
            }
        }

        private static bool TagsMatch(string first, string second)
        {
            if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second))
            {
                return false;
            }
            foreach (string a in first.Split(','))
            {
                foreach (string b in second.Split(','))
                {
                    if (a.Trim().Length > 0 && a.Trim() == b.Trim())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void SetPaired(ActionSequence node)
        {
            GameCharacterComponent piece = node.GetComponent<GameCharacterComponent>();
            if (piece != null)
            {
                piece.SetPaired();
            }
        }

        private static void ReleaseNode(ActionSequence node)
        {
            Image image = node.GetComponent<Image>();
            if (image != null)
            {
                image.raycastTarget = true;
            }
            GameCharacterComponent piece = node.GetComponent<GameCharacterComponent>();
            if (piece != null)
            {
                piece.ReleasePair();
            }
        }

        private AudioSource SoundPlayer()
        {
            Transform player = transform.Find("SoundPlayer");
            return player != null ? player.GetComponent<AudioSource>() : null;
        }

        private void ShowCountdown(bool show, float secondsLeft)
        {
            if (mCountdownText == null)
            {
                return;
            }
            mCountdownText.gameObject.SetActive(show);
            if (show)
            {
                mCountdownText.text = ((int)Math.Ceiling(secondsLeft)).ToString();
            }
        }

        private void ShowEffect(GameObject effect, Vector3 position)
        {
            if (mCorrectEffect != null)
            {
                mCorrectEffect.SetActive(false);
            }
            if (mWrongEffect != null)
            {
                mWrongEffect.SetActive(false);
            }
            if (effect != null)
            {
                effect.transform.localPosition = position;
                effect.SetActive(true);
            }
        }

        private void ShowHand(bool show)
        {
            mIdleTime = 0;
            if (mTutorialHand != null)
            {
                mTutorialHand.SetActive(show);
            }
        }
    }
}
