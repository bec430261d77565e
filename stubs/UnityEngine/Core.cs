// Stand-in for Unity's Time, Input, KeyCode, Screen, Application, RuntimePlatform and Debug (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Each frame here lasts exactly FrameTime, scaled by timeScale in Step, where Unity
        /// measures real frame time.
        /// </summary>
        internal static float scaledDelta = Engine.FrameTime;
        internal static double scaledTime, unscaledTotal;
        public static float timeScale = 1f;
        public static float deltaTime { get { return scaledDelta; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)scaledTime; } }
        public static float unscaledTime { get { return (float)unscaledTotal; } }
        /// <summary>
        /// Sums the fixed frame steps, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTotal; } }
        public static int frameCount { get { return Engine.frame; } }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Screen
    {
        internal static int w = 1080, h = 1920;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        // Settable here (read-only in Unity) so the host and tests can choose the store platform.
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.example.app";
        public static bool isEditor { get { return false; } }
        public static void OpenURL(string url)
        {
            // Prints and records the address; nothing is opened, unlike Unity.
            Console.WriteLine("OpenURL: " + url);
            Engine.LastOpenedUrl = url;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            // Output is dropped unless LogToStderr is set, and the context is ignored, where Unity
            // always logs.
            if (Engine.LogToStderr) Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
