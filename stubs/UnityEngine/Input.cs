// Stand-in for Unity's Input: the host sets pointer and keys for the next frame; the game reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static bool held, wasHeld, down, up;
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }

        public static void SetMousePosition(Vector2 screenPos) => mousePosition = screenPos;
        public static void SetMouseButton(bool isDown) => held = isDown;
        public static void PressKey(KeyCode k) => queued.Add(k);

        /// <summary>
        /// Only button 0 ever reads as held or pressed here; Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode k) => pressed.Contains(k);
        public static bool GetKeyUp(KeyCode k) => released.Contains(k);

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
            released = pressed;
            pressed = queued;
            queued = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            held = wasHeld = down = up = false;
            queued.Clear(); pressed.Clear(); released.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
