// Stand-in for the Unity engine: Input, fed by the driver (EngineLoop) instead of a device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        // What the driver has set, applied at the start of the next frame.
        private static readonly HashSet<KeyCode> _pendingHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _pendingTouches = new Touch[0];
        private static Touch[] _touches = new Touch[0];
        private static Vector3 _pendingMouse;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// Always zero; Unity reads the device accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static bool anyKey { get { return _held.Count > 0; } }

        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ParseKey(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis never set gives 0 here; Unity throws ArgumentException for an axis not in the
        /// input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return _axes.TryGetValue(axisName, out v) ? v : 0f; }

        /// <summary>
        /// Takes KeyCode enum names in any case and gives KeyCode.None, never pressed, for any
        /// other name; Unity takes its own key names such as "left shift" and throws
        /// ArgumentException for unknown ones.
        /// </summary>
        private static KeyCode ParseKey(string name)
        {
            KeyCode k;
            return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
        }

        // ---- the driver's side ----

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) _pendingHeld.Add(key);
            else _pendingHeld.Remove(key);
        }

        public static void SetMouse(Vector3 position, int button, bool down)
        {
            _pendingMouse = position;
            if (button >= 0) SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void SetTouches(params Touch[] touches) { _pendingTouches = touches ?? new Touch[0]; }

        public static void SetAxis(string name, float value) { _axes[name] = value; }

        // The mouse wheel turned by delta notches: mouseScrollDelta.y, and the "Mouse ScrollWheel" axis at its default
        // sensitivity (a tenth of a notch).
        public static void SetWheel(float delta)
        {
            mouseScrollDelta = new Vector2(0f, delta);
            SetAxis("Mouse ScrollWheel", delta * 0.1f);
        }

        // Start of a frame: keys pressed since the last frame are "down" for this frame only.
        internal static void NextFrame()
        {
            _down.Clear();
            _up.Clear();
            foreach (var k in _pendingHeld) if (!_held.Contains(k)) _down.Add(k);
            foreach (var k in _held) if (!_pendingHeld.Contains(k)) _up.Add(k);
            _held.Clear();
            _held.UnionWith(_pendingHeld);
            mousePosition = _pendingMouse;
            _touches = _pendingTouches;
            // The engine simulates the mouse with touches (Input.simulateMouseWithTouches): the first touch moves the pointer.
            if (_touches.Length > 0) _pendingMouse = mousePosition = _touches[0].position;
            // A touch that began or ended is seen for one frame; after that it stays where it is.
            _pendingTouches = _pendingTouches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }

        internal static void Reset()
        {
            _pendingHeld.Clear();
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _axes.Clear();
            _pendingTouches = _touches = new Touch[0];
            _pendingMouse = Vector3.zero;
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
