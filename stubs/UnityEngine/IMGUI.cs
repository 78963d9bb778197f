// Stand-in for Unity: the immediate-mode GUI (GUI, GUILayout) that the dev window uses.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    /// <summary>
    /// Draws nothing: it records what was shown in the last OnGUI and reports the presses the Host made.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static readonly List<string> drawn = new List<string>();
        internal static readonly HashSet<string> queuedPresses = new HashSet<string>();
        internal static string queuedText;
        private static readonly HashSet<string> presses = new HashSet<string>();
        private static string typedText;

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            drawn.Add("Window " + text);
            func(id);
            return clientRect;
        }

        /// <summary>
        /// The rect is ignored: any button whose label was queued counts as pressed, where Unity
        /// needs a click inside the rect.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return Pressed(text);
        }

        /// <summary>
        /// Does nothing here; in Unity it lets the whole window be dragged.
        /// </summary>
        public static void DragWindow()
        {
        }

        internal static bool Pressed(string label)
        {
            drawn.Add("  " + label);
            return presses.Contains(label);
        }

        internal static string Typed(string text)
        {
            return typedText ?? text;
        }

        internal static void BeginFrame()
        {
            drawn.Clear();
            presses.UnionWith(queuedPresses);
            queuedPresses.Clear();
            typedText = queuedText;
            queuedText = null;
        }

        internal static void EndFrame()
        {
            presses.Clear();
            typedText = null;
        }

        internal static void Clear()
        {
            EndFrame();
            drawn.Clear();
            queuedPresses.Clear();
            queuedText = null;
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Pressed(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            bool result = GUI.Pressed(text) ? !value : value;
            GUI.drawn[GUI.drawn.Count - 1] = (result ? "  [x] " : "  [ ] ") + text;
            return result;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.drawn.Add("  " + text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            string value = GUI.Typed(text);
            GUI.drawn.Add("  Text Field: " + value);
            return value;
        }

        /// <summary>
        /// Places nothing; Unity lays the controls between this and EndHorizontal in a row.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }
    }
}
