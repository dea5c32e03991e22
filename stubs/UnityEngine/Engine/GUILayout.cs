// Plain stand-in for Unity's immediate-mode GUILayout (engine not on any registry): members the game calls only.
// Nothing is drawn: the player loop calls OnGUI once a frame; the host clicks a button by its text and reads the labels.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        static readonly HashSet<string> s_clicked = new HashSet<string>();
        static readonly List<string> s_labels = new List<string>();

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static bool Button(string text, params GUILayoutOption[] options) { return s_clicked.Remove(text); }
        public static void Label(string text, params GUILayoutOption[] options) { s_labels.Add(text); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

        // Host side: the button with this text reports a click in the next OnGUI pass; the labels of the last pass.
        public static void Click(string text) { s_clicked.Add(text); }
        public static IReadOnlyList<string> Labels { get { return s_labels; } }

        internal static void BeginFrame() { s_labels.Clear(); }
        internal static void EndFrame() { s_clicked.Clear(); }
    }
}
