using System;
using UnityEngine;

namespace StoryGame
{
    /// <summary>
    /// Root of the story bundle's prefab (asset "StoryGameCtrl", platform 101). The part player
    /// hands it the bundle, the exercise id, the score and end callbacks and the speech recognizer
    /// right after Instantiate, and it keeps them; the story played with them is not part of this
    /// code. It unloads the bundle when destroyed.
    /// </summary>
    public class StoryCtrl : MonoBehaviour
    {
        public CustomSpeechRecognizer customSpeechRecognizer;

        private AssetBundle bundle;
        private int gameID;
        private Action<int> onEndGame;
        private Action<int, int, string, int> onUpPoint;
        private Action<int, int> onUpFinalPoint;

        /// <summary>
        /// True between OnPauseGame and OnResumeGame (the quit panel is open).
        /// </summary>
        public bool IsPaused { get; private set; }

        public void AssignBundle(AssetBundle assetBundle)
        {
            bundle = assetBundle;
        }

        public void SetGameID(int gameId)
        {
            gameID = gameId;
        }

        public void RegisterEndgame(Action<int> endGame)
        {
            onEndGame = endGame;
        }

        public void RegisterUpPointHandler(Action<int, int, string, int> upPoint)
        {
            onUpPoint = upPoint;
        }

        public void RegisterUpFinalPointHandler(Action<int, int> upFinalPoint)
        {
            onUpFinalPoint = upFinalPoint;
        }

        public void OnPauseGame()
        {
            IsPaused = true;
        }

        public void OnResumeGame()
        {
            IsPaused = false;
        }

        private void OnDestroy()
        {
            if (bundle != null)
            {
                bundle.Unload(false);
            }
        }
    }
}
