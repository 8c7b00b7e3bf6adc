// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch): the host touches no screen (its taps are clicks
// on controls), so no button or touch is ever down; a key that the host presses (the back key) is down for one frame.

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
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");

        static KeyCode pressed, down;

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == down;
        /// The host's key press: down in the next frame only.
        public static void Press(KeyCode key) => pressed = key;
        internal static void BeginFrame() { down = pressed; pressed = KeyCode.None; }
        internal static void EndFrame() => down = KeyCode.None;
        internal static void Reset() => pressed = down = KeyCode.None;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }
}
