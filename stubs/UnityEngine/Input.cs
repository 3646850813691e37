// Unity stand-in: Input. Keys come from the player's typed commands (`key escape`): a key is down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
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
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => touches[index];
        public static bool anyKeyDown => down.Count > 0;
        public static bool anyKey => down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Same as GetKeyDown here, true for one frame only; Unity's GetKey stays true while the
        /// key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Always false in this stub; Unity gives true in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyDown(string name) => System.Enum.TryParse<KeyCode>(name, true, out var k) && down.Contains(k);
        public static bool GetKey(string name) => GetKeyDown(name);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => false;
        /// <summary>
        /// Always 0 here, unlike Unity, which reads the named input axis.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButton(string buttonName) => false;

        internal static void Press(KeyCode key) { lock (queued) queued.Add(key); }
        internal static void BeginFrame() { lock (queued) { foreach (var k in queued) down.Add(k); queued.Clear(); } }
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { lock (queued) queued.Clear(); down.Clear(); }
    }
}
