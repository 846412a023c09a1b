/*
 * Draws a line from an anchor transform to a target, parented under the MiniGame object, and keeps
 * its far end on the target. DoConnect must run first: it defaults the anchor to the given object,
 * finds MiniGame, and creates or restyles the line. OnUpdate, called afterwards (for example each
 * frame), moves only the target end.
 */
using UnityEngine;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class DrawLineAttribute
    {
        public delegate void FinishCallback();

        public Transform Target;
        public Transform Static;
        public Color StartColor;
        public Color EndColor;
        public float StartWidth;
        public float EndWidth;
        public FinishCallback mFinishCallback;
        private GameObject _currentLine;
        private Material _defaultMat;
        private GameObject _miniGame;

        public void DoConnect(GameObject obj)
        {
            // An anchor set in the inspector wins; obj only fills in when none is set.
            if (Static == null)
            {
                Static = obj.transform;
            }

            if (_miniGame == null)
            {
                _miniGame = GameObject.Find("MiniGame");
            }
            
            DrawLine();
        }

        void DrawLine()
        {
            // The line object and its material are built once and reused, so repeated DoConnect
            // calls only re-apply colors, widths and endpoints.
            if (_currentLine == null)
            {
                _currentLine = new GameObject();
                _currentLine.transform.SetParent(_miniGame.transform);
                _currentLine.AddComponent<RectTransform>();
                _currentLine.transform.position = Static.position;
                _currentLine.AddComponent<LineRenderer>();
                _defaultMat = new Material(Shader.Find("Sprites/Default"));
            }

            var line = _currentLine.GetComponent<LineRenderer>();
            
           line.sortingLayerID = SortingLayer.NameToID("frontground_1");
            line.material = _defaultMat;
            line.startColor = StartColor;
            line.endColor = EndColor;
            line.startWidth = StartWidth;
            line.endWidth = EndWidth;
            // Index 0 is the anchor and index 1 the target; a new LineRenderer already has two
            // positions, so positionCount is not set.
            line.SetPosition(0, Static.position);
            line.SetPosition(1, Target.position);
        }

        public void OnUpdate()
        {
            // DoConnect must have created the line already; the anchor end stays where DoConnect
            // last placed it.
            var line = _currentLine.GetComponent<LineRenderer>();
            line.SetPosition(1, Target.position);
        }
    }
}
