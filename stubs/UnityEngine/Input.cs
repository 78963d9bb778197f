// Stand-in for Unity: keyboard and mouse input, fed by the Host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32,
        P = 112,
        S = 115,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        JoystickButton0 = 330,
        JoystickButton1 = 331,
        JoystickButton2 = 332,
        JoystickButton3 = 333,
        JoystickButton4 = 334,
        JoystickButton5 = 335,
        JoystickButton6 = 336,
        JoystickButton7 = 337,
    }

    /// <summary>
    /// Keys held and keys that went down this frame, as the Host pressed them. There is no wheel: its axis is 0.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> tapping = new HashSet<KeyCode>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool anyKeyDown
        {
            get { return down.Count > 0 || mouseDown; }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        /// <summary>
        /// Keys pressed since the last frame go down now; a tapped key is let go at the end of this frame.
        /// </summary>
        internal static void BeginFrame()
        {
            foreach (KeyCode key in queued)
            {
                down.Add(key);
                held.Add(key);
                if (taps.Remove(key)) tapping.Add(key);
            }
            queued.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = false;
            held.ExceptWith(tapping);
            tapping.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            queued.Clear();
            taps.Clear();
            mousePosition = default(Vector3);
        }
    }
}
