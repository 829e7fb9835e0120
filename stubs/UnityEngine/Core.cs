// Stand-in for Unity's Time, Input, Debug, Application, Screen and the small settings classes (Unity engine).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            // Advances by the simulated frame time passed in, not by the wall clock as in Unity.
            realtimeSinceStartup += dt;
        }
    }

    /// <summary>
    /// Only a few of Unity's key codes are defined here, and they keep Unity's numbers.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, A = 97, D = 100, S = 115, W = 119, Z = 122, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input of the current frame, fed by the start (keys held for a frame, mouse buttons, touches).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly List<Action> next = new List<Action>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2]; } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reads the configured axis.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        internal static void Reset()
        {
            down.Clear(); up.Clear(); touchList.Clear(); next.Clear();
            for (int i = 0; i < 3; i++) mouseHeld[i] = mouseDown[i] = mouseUp[i] = false;
            mousePosition = Vector3.zero; multiTouchEnabled = true;
        }

        /// <summary>Holds a key for the next frame; it is released on the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
            next.Add(() => up.Add(key));
        }

        /// <summary>A tap: the finger (and the mouse button it simulates) goes down this frame and up on the next.</summary>
        public static void Tap(Vector2 position)
        {
            mousePosition = position;
            mouseHeld[0] = mouseDown[0] = true;
            touchList.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
            next.Add(() =>
            {
                mouseHeld[0] = false; mouseUp[0] = true;
                touchList.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended });
            });
        }

        /// <summary>A swipe: the finger (and the mouse button it simulates) goes down at from this frame, is dragged to
        /// to on the next and lifted on the one after.</summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            mousePosition = from;
            mouseHeld[0] = mouseDown[0] = true;
            touchList.Add(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
            next.Add(() =>
            {
                mousePosition = to;
                mouseHeld[0] = true;
                touchList.Add(new Touch { fingerId = 0, position = to, phase = TouchPhase.Moved });
                next.Add(() =>
                {
                    mouseHeld[0] = false; mouseUp[0] = true;
                    touchList.Add(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
                });
            });
        }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); touchList.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
            List<Action> pending = new List<Action>(next);
            next.Clear();
            foreach (Action a in pending) a();
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, string text)
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.RaiseLog(text, type == LogType.Exception ? Environment.StackTrace : "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message == null ? "Null" : message.ToString()); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
    }

    public enum SystemLanguage { ChineseTraditional = 41, English = 10, Spanish = 34, Unknown = 43 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Gives the running program's folder, not Unity's Assets or player data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's fixed per-application folder, this comes from GAME_DATA_PATH or
                // from a data folder under dataPath, and it is created on each read.
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(dataPath, "data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// These three are fixed here; Unity reports false outside play mode in the editor, the
        /// version from the player settings and the store that installed the app.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string installerName { get { return "com.android.vending"; } }
        /// <summary>
        /// Settable and defaulting to English, unlike Unity's read-only language of the device.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Engine.Quit(); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable fields with a fixed default, unlike Unity's read-only size of the real screen
        /// or window.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static int sleepTimeout;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        /// <summary>
        /// Takes effect at once and ignores fullscreen; Unity switches when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Handheld
    {
        /// <summary>
        /// Empty here; Unity shows the system activity indicator on mobile.
        /// </summary>
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit;
        public static float shadowDistance = 150f;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogStartDistance, fogEndDistance = 300f;
        public static FogMode fogMode = FogMode.Linear;
    }

    /// <summary>Immediate-mode drawing; nothing is drawn here.</summary>
    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, Texture image) { }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState { public Color textColor; }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
