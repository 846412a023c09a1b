using System;
using UnityEngine;

namespace TracingGame
{
    /// <summary>
    /// Root of the tracing extra game's prefab (asset "TracingGame", platform 102), a step of the
    /// part: its end callback moves to the next step. The part player hands it the bundle, the
    /// exercise id and the score and end callbacks right after Instantiate, and it keeps them; the
    /// game played with them is not part of this code. It owns the bundle and unloads it when
    /// destroyed.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        private AssetBundle bundle;
        private int gameID;
        private Action<int> onEndGame;
        private Action<int, int, string, int> onUpPoint;
        private Action<int, int> onUpFinalPoint;

        public void SetBundleData(AssetBundle assetBundle)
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

        private void OnDestroy()
        {
            if (bundle != null)
            {
                bundle.Unload(false);
            }
        }
    }
}
