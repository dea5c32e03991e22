// Plain stand-in for the Unity Editor's EditorGUILayout (the editor is on no registry): the members the upgrade drawers call only.
// Nothing is drawn: each row is kept as text ("Value [3] Price [100]"); a field hands back what the host typed into it, else its value.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace UnityEditor
{
    public static class EditorGUILayout
    {
        static readonly List<string> s_rows = new List<string>();
        static readonly Dictionary<int, string> s_typed = new Dictionary<int, string>();
        static bool s_horizontal;
        static int s_fields;

        public static void BeginHorizontal(params GUILayoutOption[] options) { s_rows.Add(""); s_horizontal = true; }
        public static void EndHorizontal() { s_horizontal = false; }
        public static void Space() { }
        public static void LabelField(string label, params GUILayoutOption[] options) { Draw(label); }
        public static int DelayedIntField(int value, params GUILayoutOption[] options) { return int.Parse(Field(value.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture); }
        public static float FloatField(float value, params GUILayoutOption[] options) { return float.Parse(Field(value.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture); }
        public static float DelayedFloatField(float value, params GUILayoutOption[] options) { return FloatField(value); }

        static string Field(string value)
        {
            string typed;
            if (s_typed.Remove(s_fields++, out typed)) value = typed;
            Draw("[" + value + "]");
            return value;
        }

        static void Draw(string text)
        {
            if (s_horizontal) s_rows[s_rows.Count - 1] = (s_rows[s_rows.Count - 1] + " " + text).TrimStart();
            else s_rows.Add(text);
        }

        // Host side: start a fresh inspector pass (fields count from 0 again); type text into the pass's field with this number; the rows drawn.
        public static void Clear() { s_rows.Clear(); s_fields = 0; }
        public static void Type(int field, string text) { s_typed[field] = text; }
        public static IReadOnlyList<string> Rows { get { return s_rows; } }
    }
}

namespace UnityEditorInternal
{
    // The drawers only import this namespace.
    static class Namespace { }
}
