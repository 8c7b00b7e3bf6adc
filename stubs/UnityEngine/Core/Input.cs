// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch): keys and taps that the host presses, one frame each.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
    }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;

        // a key is down during the frame after the press, held for that frame, and up the frame after
        internal static void Press(KeyCode key) => queued.Add(key);
        internal static void Tap(Vector3 screenPosition) { mousePosition = screenPosition; queued.Add(KeyCode.Mouse0); }
        internal static void BeginFrame()
        {
            foreach (var k in queued) { down.Add(k); held.Add(k); }
            queued.Clear();
        }
        internal static void EndFrame()
        {
            up.Clear();
            foreach (var k in held) if (!down.Contains(k)) up.Add(k);
            foreach (var k in up) held.Remove(k);
            down.Clear();
        }
        internal static void Reset() { queued.Clear(); down.Clear(); held.Clear(); up.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
    }
}
