// Stand-in for UnityEngine.Input and Cursor. The host or a test sets the state through EngineInput; it is
// applied at the start of the next frame, so GetKeyDown/GetKeyUp and the mouse button edges hold for one frame.
// "mouse x"/"mouse y" follow the mouse's movement (pixels x 0.1, the engine's default sensitivity). The first touch
// also drives the mouse, as the engine does by default. The window's focus and the application's pause, as the host
// reports them, reach the live behaviours at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, PageUp = 280, PageDown = 281,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    /// <summary>Not a Unity API: how the host and the tests give input to the stand-in.</summary>
    public static class EngineInput
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly bool[] buttons = new bool[3];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static readonly HashSet<string> pressedButtons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static Touch[] touches = new Touch[0];
        static readonly List<KeyValuePair<string, bool>> applicationChanges = new List<KeyValuePair<string, bool>>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key);
            else keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

        /// <summary>An axis from the engine's input settings (e.g. "Mouse ScrollWheel", a joystick axis).</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        /// <summary>A button from the engine's input settings, held while down.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down) pressedButtons.Add(name);
            else pressedButtons.Remove(name);
        }

        public static void SetTouches(params Touch[] t) { touches = t; }

        /// <summary>The names of the connected joysticks (VR controllers report theirs here).</summary>
        public static void SetJoystickNames(params string[] names) { Input.joystickNames = names; }

        /// <summary>The window lost or regained focus: OnApplicationFocus(hasFocus).</summary>
        public static void SetFocus(bool hasFocus) { applicationChanges.Add(new KeyValuePair<string, bool>("OnApplicationFocus", hasFocus)); }

        /// <summary>The application was paused or resumed: OnApplicationPause(paused).</summary>
        public static void SetPause(bool paused) { applicationChanges.Add(new KeyValuePair<string, bool>("OnApplicationPause", paused)); }

        internal static KeyValuePair<string, bool>[] TakeApplicationChanges()
        {
            KeyValuePair<string, bool>[] taken = applicationChanges.ToArray();
            applicationChanges.Clear();
            return taken;
        }

        internal static void Clear()
        {
            applicationChanges.Clear();
            keys.Clear();
            Array.Clear(buttons, 0, buttons.Length);
            axes.Clear();
            pressedButtons.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
        static bool[] s_Buttons = new bool[3], s_PrevButtons = new bool[3];
        static HashSet<string> s_NamedButtons = new HashSet<string>(), s_PrevNamedButtons = new HashSet<string>();
        static Vector3 s_Mouse, s_PrevMouse;
        static Touch[] s_Touches = new Touch[0];

        internal static void ResetState()
        {
            EngineInput.Clear();
            s_Keys.Clear();
            s_PrevKeys.Clear();
            s_Buttons = new bool[3];
            s_PrevButtons = new bool[3];
            s_NamedButtons.Clear();
            s_PrevNamedButtons.Clear();
            s_Mouse = s_PrevMouse = Vector3.zero;
            s_Touches = new Touch[0];
            joystickNames = new string[0];
        }

        internal static void BeginFrame()
        {
            // As the engine's simulateMouseWithTouches (on by default): the first touch moves the mouse and holds its
            // left button until the touch ends.
            if (EngineInput.touches.Length > 0)
            {
                Touch first = EngineInput.touches[0];
                EngineInput.mousePosition = first.position;
                EngineInput.buttons[0] = TouchPhase.Ended != first.phase && TouchPhase.Canceled != first.phase;
            }
            s_PrevKeys = s_Keys;
            s_Keys = new HashSet<KeyCode>(EngineInput.keys);
            s_PrevButtons = s_Buttons;
            s_Buttons = (bool[])EngineInput.buttons.Clone();
            s_PrevNamedButtons = s_NamedButtons;
            s_NamedButtons = new HashSet<string>(EngineInput.pressedButtons, StringComparer.OrdinalIgnoreCase);
            s_PrevMouse = s_Mouse;
            s_Mouse = EngineInput.mousePosition;
            s_Touches = (Touch[])EngineInput.touches.Clone();
        }

        public static Vector3 mousePosition { get { return s_Mouse; } }

        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_PrevKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Keys.Contains(key) && s_PrevKeys.Contains(key); }

        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Buttons[button] && !s_PrevButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_Buttons[button] && s_PrevButtons[button]; }

        public static bool anyKey
        {
            get { return s_Keys.Count > 0 || s_Buttons[0] || s_Buttons[1] || s_Buttons[2]; }
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_NamedButtons.Contains(buttonName) && !s_PrevNamedButtons.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            if (EngineInput.axes.TryGetValue(axisName, out v)) return v;
            if (string.Equals(axisName, "mouse x", StringComparison.OrdinalIgnoreCase)) return (s_Mouse.x - s_PrevMouse.x) * 0.1f;
            if (string.Equals(axisName, "mouse y", StringComparison.OrdinalIgnoreCase)) return (s_Mouse.y - s_PrevMouse.y) * 0.1f;
            return 0f;
        }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { return s_Touches.Length; } }

        /// <summary>No joystick is connected unless a test says so.</summary>
        public static string[] GetJoystickNames() { return joystickNames; }

        internal static string[] joystickNames = new string[0];
    }
}
