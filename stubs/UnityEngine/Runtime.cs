// Stand-in for UnityEngine (Unity's engine, not available here): attributes, Debug, Application, Screen,
// SystemInfo, Input and PlayerPrefs. Device values are settings that a host or test sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's attributes and its logging, application, device, input and preference
    /// APIs as settable static state. Application.ResetSettings restores the defaults and clears
    /// listeners, URLs and input. PlayerPrefs.Reload must be called to load stored values from the
    /// current persistentDataPath.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; private set; }
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum StackTraceLogType { None, ScriptOnly, Full }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;
        static void Write(LogType type, object message, string stack = "")
        {
            var text = message == null ? "Null" : message.ToString();
            if (Application.logToConsole) Console.WriteLine("[" + type + "] " + text);
            // Ordinary messages reach logMessageReceived with an empty stack trace, where Unity
            // passes the caller's stack.
            Application.RaiseLog(text, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
        /// <summary>
        /// The context object is ignored.
        /// </summary>
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
        Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        internal static bool logToConsole = true;

        public static string persistentDataPath { get; set; }
        /// <summary>The game's folder: every Resources folder below it is searched by Resources.Load.</summary>
        public static string dataPath { get; set; }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier { get; set; } = "com.example.sudoku";
        public static string productName { get; set; } = "Daily Sudoku";
        /// <summary>Every URL passed to OpenURL, in order.</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested { get; private set; }

        public static void OpenURL(string url) { openedUrls.Add(url); }
        public static void Quit() { quitRequested = true; EngineLoop.Broadcast("OnApplicationQuit"); quitting?.Invoke(); }
        /// <summary>
        /// Does nothing; the stack trace setting has no effect in this stub.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            logMessageReceived?.Invoke(condition, stack, type);
        }

        internal static void ResetSettings(string persistent, string data)
        {
            persistentDataPath = persistent ?? Path.Combine(Path.GetTempPath(), "unity-persistent-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(persistentDataPath);
            if (data != null) dataPath = data;
            if (dataPath == null) dataPath = FindDataPath();
            logMessageReceived = null; quitting = null;
            openedUrls.Clear(); quitRequested = false;
            platform = RuntimePlatform.Android; isEditor = false; isPlaying = true;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            systemLanguage = SystemLanguage.English;
            Screen.width = 720; Screen.height = 1280; Screen.dpi = 320;
            Input.Clear();
        }

        /// <summary>The nearest folder upwards from the running program that holds the game's project.</summary>
        static string FindDataPath()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "device-0001";
        public static string deviceModel { get; set; } = "Stand-in Device";
        public static string operatingSystem { get; set; } = "Android OS 10 / API-29";
        public static string graphicsDeviceName { get; set; } = "None";
        public static int systemMemorySize { get; set; } = 4096;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324 }

    /// <summary>Input as plain state: a host or test presses keys for the next frame with Press.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static int downFrame = -1;
        /// <summary>Makes GetKeyDown(key) true during the next frame.</summary>
        public static void Press(KeyCode key) { down.Add(key); downFrame = Time.frameCount + 1; }
        public static bool GetKeyDown(KeyCode key) { return Time.frameCount == downFrame && down.Contains(key); }
        internal static void Clear() { down.Clear(); downFrame = -1; }
    }

    /// <summary>Key-value store kept in a file under persistentDataPath, written on Save and on every set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }
        public static void Save() { File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(values)); }
        /// <summary>
        /// Writes the file on every set, whereas Unity writes to disk on Save or on quitting.
        /// </summary>
        static void Set(string key, string v) { values[key] = v; Save(); }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
        public static void DeleteAll() { values.Clear(); Save(); }
    }
}
