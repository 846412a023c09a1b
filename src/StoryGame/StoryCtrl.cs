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

        // The story's own game code is not in these scripts; the time scale holds it while paused.
        public void OnPauseGame()
        {
        }

        public void OnResumeGame()
        {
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
