// Stand-in for Unity's Input and Cursor: keys, mouse buttons, axes and the mouse that the host or a test sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace, Tab, Clear, Return, Pause, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Quote, Comma, Minus, Period, Slash, Semicolon, Equals, LeftBracket, Backslash, RightBracket, BackQuote,
        Numlock, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        LeftCommand, RightCommand, LeftWindows, RightWindows, AltGr, Help, Print, SysReq, Break, Menu,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }

    // A change made between frames is seen as "down"/"up" during the next frame only.
    public static class Input
    {
        private class Switch
        {
            public bool held;
            public int downFrame = -1;
            public int upFrame = -1;
        }

        private static readonly Dictionary<KeyCode, Switch> keys = new Dictionary<KeyCode, Switch>();
        private static readonly Dictionary<string, Switch> buttons = new Dictionary<string, Switch>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool anyKey => keys.Values.Concat(buttons.Values).Any(s => s.held);

        public static bool anyKeyDown => keys.Values.Concat(buttons.Values).Any(s => s.downFrame == Time.frameCount);

        #region Host
        public static void SetKey(KeyCode key, bool held) => Change(keys, key, held);

        public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);

        public static void SetButton(string name, bool held) => Change(buttons, name, held);

        // Held until set again (mouse deltas too).
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        public static void SetMouseScrollDelta(Vector2 delta) => mouseScrollDelta = delta;

        public static void ResetAll()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }

        private static void Change<T>(Dictionary<T, Switch> switches, T id, bool held)
        {
            if (!switches.TryGetValue(id, out Switch s))
            {
                switches[id] = s = new Switch();
            }
            if (s.held != held)
            {
                s.held = held;
                if (held)
                {
                    s.downFrame = Time.frameCount + 1;
                }
                else
                {
                    s.upFrame = Time.frameCount + 1;
                }
            }
        }
        #endregion

        private static Switch Find<T>(Dictionary<T, Switch> switches, T id) => switches.TryGetValue(id, out Switch s) ? s : new Switch();

        public static bool GetKey(KeyCode key) => Find(keys, key).held;

        public static bool GetKeyDown(KeyCode key) => Find(keys, key).downFrame == Time.frameCount;

        public static bool GetKeyUp(KeyCode key) => Find(keys, key).upFrame == Time.frameCount;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool GetButton(string name) => Find(buttons, name).held;

        public static bool GetButtonDown(string name) => Find(buttons, name).downFrame == Time.frameCount;

        public static bool GetButtonUp(string name) => Find(buttons, name).upFrame == Time.frameCount;

        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0f;

        public static float GetAxisRaw(string name) => GetAxis(name);
    }
}
