// Plain stand-in for Unity's Input, Touch, TouchPhase and KeyCode (engine not on any registry): members the game calls only.
// No device: the host feeds touches, keys, mouse and axes in; none by default.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32, C = 99, N = 110, F1 = 282, F5 = 286, Menu = 319
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly bool[] s_down = new bool[3], s_held = new bool[3], s_up = new bool[3];
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static Vector3 s_mousePosition;

        // As on a phone, the first touch also acts as mouse button 0 and moves the mouse position.
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }

        static bool FirstTouch(params TouchPhase[] phases)
        {
            return simulateMouseWithTouches && s_touches.Length > 0 && System.Array.IndexOf(phases, s_touches[0].phase) >= 0;
        }
        public static bool GetMouseButtonDown(int button) { return s_down[button] || button == 0 && FirstTouch(TouchPhase.Began); }
        public static bool GetMouseButton(int button) { return s_held[button] || s_down[button] || button == 0 && FirstTouch(TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
        public static bool GetMouseButtonUp(int button) { return s_up[button] || button == 0 && FirstTouch(TouchPhase.Ended, TouchPhase.Canceled); }

        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }

        // Host side. Touches, key presses, button downs/ups and axis values hold for the next frame only.
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (simulateMouseWithTouches && s_touches.Length > 0) s_mousePosition = s_touches[0].position;
        }
        public static void PressKey(KeyCode key) { s_keys.Add(key); }
        public static void SetMousePosition(Vector3 position) { s_mousePosition = position; }
        // Button down this frame; held until released.
        public static void PressMouseButton(int button) { s_down[button] = true; s_held[button] = true; }
        // Button up this frame.
        public static void ReleaseMouseButton(int button) { s_up[button] = true; s_held[button] = false; }
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        internal static void EndFrame()
        {
            s_touches = new Touch[0];
            s_keys.Clear();
            s_axes.Clear();
            for (int i = 0; i < 3; i++) s_down[i] = s_up[i] = false;
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) s_held[i] = false;
            s_mousePosition = Vector3.zero;
            simulateMouseWithTouches = true;
        }
    }
}
