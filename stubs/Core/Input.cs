// Stand-in for the engine's Input: keys and the mouse as the host set them for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        private static bool pendingMouseUp;
        private static bool frameMouseUp;
        private static Vector3 mouse = Vector3.zero;

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return frameKeys.Contains(key);
        }

        /// <summary>
        /// Only button 0 can ever report true; Unity also reports releases of buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && frameMouseUp;
        }

        internal static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void SetMouse(Vector3 position, bool buttonUp)
        {
            mouse = position;
            if (buttonUp)
            {
                pendingMouseUp = true;
            }
        }

        internal static void BeginFrame()
        {
            frameKeys.Clear();
            frameKeys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            frameMouseUp = pendingMouseUp;
            pendingMouseUp = false;
        }

        internal static void EndFrame()
        {
            frameKeys.Clear();
            frameMouseUp = false;
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            frameKeys.Clear();
            pendingMouseUp = false;
            frameMouseUp = false;
            mouse = Vector3.zero;
        }
    }
}
