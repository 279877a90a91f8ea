// Stand-in for the Unity engine's services (UnityEngine): time, logging, data path, screen,
// gizmos, scene loads and keyboard and mouse input, as the game's scripts call them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to the process's standard output, unlike Unity, which sends the message to its
        /// Console window and player log.
        /// </summary>
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        public static string dataPath { get { return Host.DataPath; } }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static Resolution[] resolutions { get { return Host.Resolutions; } }
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 600;
        public static bool fullScreen { get; private set; }

        /// <summary>
        /// Width and height change at once here. In Unity the switch takes effect only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
            Host.DrawSphere(center, radius);
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class Coroutine
    {
    }

    /// <summary>
    /// Keys and axes are set by the host; GetKeyDown and GetKeyUp hold for the frame of the change.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<KeyCode> _previous = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float value;
            // An unknown axis name gives 0 here, unlike Unity, which throws an ArgumentException
            // for an axis that is not set up.
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void NextFrame()
        {
            _down = new HashSet<KeyCode>(held);
            _down.ExceptWith(_previous);
            _up = new HashSet<KeyCode>(_previous);
            _up.ExceptWith(held);
            _previous = new HashSet<KeyCode>(held);
        }
    }

    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        Space, Return,
        Exclaim, DoubleQuote, Hash, Dollar, Ampersand, Quote, LeftParen, RightParen, Asterisk, Plus,
        Comma, Minus, Period, Slash, Less, Equals, Greater, Question, At, LeftBracket, Backslash,
        RightBracket, Caret, Underscore, BackQuote,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
