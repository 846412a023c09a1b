using UnityEngine;

namespace MiniGameFrameWork
{
    /// <summary>
    /// A piece of a pairing game. A tap registers it as chosen (its optional mark shows) until the
    /// game judges the pair: a match keeps it paired, a miss releases it.
    /// </summary>
    public class GameCharacterComponent : MonoBehaviour
    {
        public GameObject mSelectedMark;

        public bool IsPaired { get; private set; }

        public void PairRegistration()
        {
            if (mSelectedMark != null)
            {
                mSelectedMark.SetActive(true);
            }
        }

        public void SetPaired()
        {
            IsPaired = true;
        }

        public void ReleasePair()
        {
            if (mSelectedMark != null)
            {
                mSelectedMark.SetActive(false);
            }
        }
    }
}
