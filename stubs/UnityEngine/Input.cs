// Stand-in for UnityEngine.Input (Unity engine): keys, mouse buttons and touches, fed by the host each frame, and the key axes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static Touch[] touchList = new Touch[0];

        // ---- read by the game ----
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        // "Horizontal" and "Vertical" follow the arrow and WASD keys (unsmoothed), as in Unity's default input
        // settings. Any other axis is 0.
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        static float KeyAxis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

        // ---- fed by the host ----
        // A press counts for GetKeyDown until the next EndFrame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (keysHeld.Add(key)) keysDown.Add(key); }
            else keysHeld.Remove(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down) { if (buttonsHeld.Add(button)) buttonsDown.Add(button); }
            else if (buttonsHeld.Remove(button)) buttonsUp.Add(button);
        }

        // Call after each frame's updates: the went-down/went-up-this-frame sets are emptied.
        public static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear(); buttonsUp.Clear();
        }

        // Everything released and cleared, as at start-up.
        public static void Reset()
        {
            keysHeld.Clear(); buttonsHeld.Clear();
            touchList = new Touch[0];
            EndFrame();
        }
    }
}
