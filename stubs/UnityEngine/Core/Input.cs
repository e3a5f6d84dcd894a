// Stand-in for UnityEngine.Input: presses set by the host for one frame, held keys; no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            // Always 0 here, so no touches are ever reported; Unity returns the number of current
            // touches.
            get { return 0; }
        }

        public static bool anyKeyDown
        {
            get { return keysDown.Count > 0 || mouseDown.Count > 0; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key) || keysDown.Contains(key);
        }

        public static void PressMouseButton(int button)
        {
            mouseDown.Add(button);
        }

        public static void HoldKey(KeyCode key, bool held)
        {
            if (held)
            {
                keysHeld.Add(key);
            }
            else
            {
                keysHeld.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            mouseDown.Clear();
            keysDown.Clear();
        }

        internal static void ResetAll()
        {
            EndFrame();
            keysHeld.Clear();
            multiTouchEnabled = true;
        }
    }
}
