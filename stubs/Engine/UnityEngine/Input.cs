// Stand-in for the Unity engine: the legacy Input manager (fed by the host), KeyCode and Cursor.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressedSince = new HashSet<KeyCode>(), releasedSince = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static float pendingScroll, scroll;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        /// <summary>"Mouse ScrollWheel" is the scroll the host gave since the last frame; other axes are 0.</summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;

        internal static void Set(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key))
            {
                pressedSince.Add(key);
            }
            else if (!isHeld && held.Remove(key))
            {
                releasedSince.Add(key);
            }
        }

        internal static void AddScroll(float delta) => pendingScroll += delta;

        /// <summary>Changes the host made since the last frame become this frame's downs and ups.</summary>
        internal static void BeginFrame()
        {
            down = pressedSince;
            up = releasedSince;
            pressedSince = new HashSet<KeyCode>();
            releasedSince = new HashSet<KeyCode>();
            scroll = pendingScroll;
            pendingScroll = 0;
        }

        internal static void Reset()
        {
            held.Clear();
            pressedSince.Clear();
            releasedSince.Clear();
            down.Clear();
            up.Clear();
            pendingScroll = scroll = 0;
            mousePosition = Vector3.zero;
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        /// <summary>
        /// cursorMode is ignored here; the texture and hotspot are only stored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }

        internal static void Reset()
        {
            texture = null;
            hotspot = Vector2.zero;
        }
    }
}
