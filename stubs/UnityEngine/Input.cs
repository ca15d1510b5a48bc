// Stand-in for UnityEngine's Input (the engine is not on this machine): the pointer and keys the
// driver (StandIn.Engine.SetPointer / PressKey) sets; down/up edges last exactly one frame.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Holds only some of Unity's KeyCode values.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return InputState.pointer; } }
        /// <summary>
        /// Only button 0 is tracked in this stub: any other button number gives false, while Unity
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && InputState.pressedDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && InputState.pressedUp; }
        public static bool GetKeyUp(KeyCode key) { return IsMouse(key) ? GetMouseButtonUp(key - KeyCode.Mouse0) : InputState.up.Contains(key); }

        static bool IsMouse(KeyCode k) { return k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6; }
    }
}

namespace StandIn
{
    internal static class InputState
    {
        internal static UnityEngine.Vector2 pointer;
        internal static bool pressed, pressedDown, pressedUp, wasPressed;
        internal static HashSet<UnityEngine.KeyCode> pending = new HashSet<UnityEngine.KeyCode>();
        internal static HashSet<UnityEngine.KeyCode> held = new HashSet<UnityEngine.KeyCode>();
        internal static HashSet<UnityEngine.KeyCode> up = new HashSet<UnityEngine.KeyCode>();

        internal static void Reset()
        {
            pointer = default(UnityEngine.Vector2);
            pressed = pressedDown = pressedUp = wasPressed = false;
            pending.Clear(); held.Clear(); up.Clear();
        }

        /// <summary>Edges of this frame: keys pressed since the last frame are held, keys held last frame go up.</summary>
        internal static void BeginFrame()
        {
            pressedDown = pressed && !wasPressed;
            pressedUp = !pressed && wasPressed;
            wasPressed = pressed;
            up = new HashSet<UnityEngine.KeyCode>(held);
            up.ExceptWith(pending);
            held = new HashSet<UnityEngine.KeyCode>(pending);
            pending.Clear();
        }
    }
}
