// Stand-in for UnityEngine.Input (Unity engine): keys, mouse, touches and axes, fed by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static Vector3 mousePos;

        // ---- read by the game ----
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
        public static Vector3 mousePosition { get { return mousePos; } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        // A value set by SetAxis wins; otherwise "Horizontal" and "Vertical" follow the arrow and WASD keys
        // (unsmoothed), as in Unity's default input settings. Any other axis is 0.
        public static float GetAxis(string axisName)
        {
            float v;
            if (axes.TryGetValue(axisName, out v)) return v;
            if (axisName == "Horizontal") return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        static float KeyAxis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

        // ---- fed by the host ----
        // A press or release counts for GetKeyDown/GetKeyUp until the next EndFrame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (keysHeld.Add(key)) keysDown.Add(key); }
            else if (keysHeld.Remove(key)) keysUp.Add(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down) { if (buttonsHeld.Add(button)) buttonsDown.Add(button); }
            else if (buttonsHeld.Remove(button)) buttonsUp.Add(button);
        }

        public static void SetMousePosition(Vector3 position) { mousePos = position; }

        // The touches stay as given until the host sets others.
        public static void SetTouches(Touch[] newTouches) { touchList = newTouches == null ? new Touch[0] : (Touch[])newTouches.Clone(); }

        // Overrides the axis until ClearAxis or Reset.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void ClearAxis(string axisName) { axes.Remove(axisName); }

        // Call after each frame's updates: the went-down/went-up-this-frame sets are emptied.
        public static void EndFrame()
        {
            keysDown.Clear(); keysUp.Clear();
            buttonsDown.Clear(); buttonsUp.Clear();
        }

        // Everything released and cleared, as at start-up.
        public static void Reset()
        {
            keysHeld.Clear(); buttonsHeld.Clear(); axes.Clear();
            touchList = new Touch[0];
            mousePos = Vector3.zero;
            EndFrame();
        }
    }
}
