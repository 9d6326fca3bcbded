// Stand-in for the engine's platform services: Time (a fixed frame time), Input (set by the host
// for the coming frame), Screen, Application, Debug (written to standard error), PlayerPrefs (kept
// in a file in the data folder), SceneManager and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Advances game time by a fixed step on each frame rather than by measured time, so at the
    /// default 1/60 and a time scale of 1 every frame adds about 0.0167 seconds to Time.time. Input
    /// works in the same frame-by-frame way: keys the host presses are moved into the down set at
    /// the start of the next frame, count as down for that frame only, and are cleared when the
    /// following frame begins. PlayerPrefs are read from a text file in the data folder, one
    /// escaped key=value pair per line.
    /// </summary>
    public static class Time
    {
        public static float fixedFrameTime = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }

        internal static void Advance()
        {
            deltaTime = fixedFrameTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode { Return = 13, Escape = 27 }

    public static class Input
    {
        internal static bool mouseHeld, mouseWasHeld;
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            mouseHeld = mouseWasHeld = false;
            axes.Clear();
            pressed.Clear();
            down.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            mouseWasHeld = mouseHeld;
        }

        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always give false, unlike Unity, which
        /// also reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>
        /// An axis name the host never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }
    }

    public enum ScreenOrientation { PortraitUpsideDown = 2, LandscapeLeft = 3, AutoRotation = 5 }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        internal static string dataFolder = Path.GetFullPath("data").Replace('\\', '/');

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get { return dataFolder; } }

        internal static void ClearHandlers() { logMessageReceived = null; }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try
                {
                    h(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Exception: " + e.Message);
                }
            }
        }
    }

    public static class Debug
    {
        static void Write(LogType type, string condition, string stackTrace)
        {
            Console.Error.WriteLine(type + ": " + condition);
            Application.Raise(condition, stackTrace, type);
        }

        static string Text(object message) { return message == null ? "Null" : Convert.ToString(message, CultureInfo.CurrentCulture); }

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Environment.StackTrace); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace ?? "";
            Console.Error.WriteLine(trace);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, trace);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values)
                lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which writes prefs to disk only
        /// on Save or when the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v;
            float f;
            return values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        // Every root object; those kept by DontDestroyOnLoad too.
        public GameObject[] GetRootGameObjects() { return Runtime.roots.ToArray(); }
    }

    public static class SceneManager
    {
        internal static int activeIndex = -1;

        // The scene is built by the host's builder at the end of the frame, once the current
        // scene's objects (but those kept by DontDestroyOnLoad) are destroyed.
        public static void LoadScene(int sceneBuildIndex)
        {
            Runtime.pendingScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene() { return new Scene(); }
    }
}
