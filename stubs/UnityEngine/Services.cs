// Stand-in for the Unity engine: Time, Application, Debug, PlayerPrefs, Screen, SystemInfo and the other static
// services, reporting a desktop player (see ENGINE_API.md for the settings they read).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Time
    {
        internal static float _time;
        internal static float _unscaledTime;
        internal static float _deltaTime = 1f / 30f;
        internal static float _unscaledDeltaTime = 1f / 30f;
        internal static int _frameCount;

        public static float time { get { return _time; } }
        /// <summary>
        /// In this stub, deltaTime stays the frame delta even inside FixedUpdate, where Unity
        /// returns fixedDeltaTime.
        /// </summary>
        public static float deltaTime { get { return _deltaTime; } }
        /// <summary>
        /// This stub returns the raw frame delta unchanged, unlike Unity, which returns a smoothed
        /// value.
        /// </summary>
        public static float smoothDeltaTime { get { return _deltaTime; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        /// <summary>
        /// This stub returns accumulated frame time, which is the same as unscaledTime, not
        /// wall-clock time; Unity measures real time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return _unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return _frameCount; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frameTime)
        {
            _frameCount++;
            _unscaledDeltaTime = frameTime;
            _unscaledTime += frameTime;
            _deltaTime = frameTime * timeScale;
            _time += _deltaTime;
        }

        internal static void Reset()
        {
            _time = 0f;
            _unscaledTime = 0f;
            _frameCount = 0;
            timeScale = 1f;
            _deltaTime = _unscaledDeltaTime = EngineLoop.FrameTime;
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        private static LogCallback _registeredLogCallback;

        /// <summary>
        /// This stub returns fixed values for platform, flags, version, names, language and
        /// reachability, where Unity reports the real player and device.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "Pirates"; } }
        public static string identifier { get { return "com.company.pirates"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool isQuitting { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                // Without the environment variable, this stub uses a "run/data" folder under the
                // working directory instead of Unity's per-company and per-product location.
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "run", "data");
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        private static string Beside(string name)
        {
            // temporaryCachePath, dataPath and streamingAssetsPath are sibling folders of the
            // persistent data folder, created on each read; in Unity these are the player's real
            // install and cache locations.
            var path = Path.Combine(Path.GetDirectoryName(persistentDataPath.TrimEnd(Path.DirectorySeparatorChar)) ?? ".", name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string temporaryCachePath { get { return Beside("cache"); } }
        public static string dataPath { get { return Beside("app"); } }
        public static string streamingAssetsPath { get { return Beside("StreamingAssets"); } }

        internal static void ResetLogHandlers()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            _registeredLogCallback = null;
        }

        public static void RegisterLogCallback(LogCallback handler) { _registeredLogCallback = handler; }

        // The thread the player loop runs on; logMessageReceived is raised only there, as the engine does.
        internal static int MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == MainThreadId)
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
                _registeredLogCallback?.Invoke(condition, stackTrace, type);
            }
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            EngineLoop.Quit();
        }

        /// <summary>
        /// In this stub, OpenURL only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        private static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            var trace = type == LogType.Log ? "" : new StackTrace(2, false).ToString();
            lock (typeof(Debug))
            {
                var writer = type == LogType.Log ? Console.Out : Console.Error;
                writer.WriteLine(type == LogType.Log ? text : type + ": " + text);
            }
            Application.RaiseLog(text, trace, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// This stub ignores the context argument here and in the other overloads that take one;
        /// Unity uses it to link the message to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            var text = exception.GetType().Name + ": " + exception.Message;
            lock (typeof(Debug))
            {
                Console.Error.WriteLine("Exception: " + exception);
            }
            Application.RaiseLog(text, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void ClearDeveloperConsole() { }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStringFromException(object exception) { return exception == null ? "" : exception.ToString(); }
    }

    // Kept in a file under Application.persistentDataPath, written through on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        var key = Uri.UnescapeDataString(parts[1]);
                        var value = Uri.UnescapeDataString(parts[2]);
                        switch (parts[0])
                        {
                            case "i": _values[key] = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            case "f": _values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                            default: _values[key] = value; break;
                        }
                    }
                }
                return _values;
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                var kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                var value = pair.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        private static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        internal static void ClearCache() { _values = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub reports a fixed 1280 by 720 screen at 96 dpi; Unity reports the real display.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 96f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 8192; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string graphicsDeviceName { get { return "Headless"; } }
        public static string deviceModel { get { return "Headless PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        // Nothing is drawn here: only the plain (uncompressed) formats count as supported.
        public static bool SupportsTextureFormat(TextureFormat format)
        {
            return format == TextureFormat.Alpha8 || format == TextureFormat.RGB24 || format == TextureFormat.RGBA32 || format == TextureFormat.ARGB32;
        }
    }

    public static class QualitySettings
    {
        private static int _level = 2;

        /// <summary>
        /// In this stub, quality levels are a fixed list of three names that start at index 2, and
        /// the texture limit and vSync values are only stored. Unity takes the levels from the
        /// project settings and applies them.
        /// </summary>
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; }

        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index) { _level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(_level + 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(_level - 1); }
    }

    // The old UnityEngine.Profiler: the managed heap figures of this process.
    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
        public static uint GetTotalAllocatedMemory() { return usedHeapSize; }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(Process.GetCurrentProcess().WorkingSet64, uint.MaxValue); }
        public static uint GetTotalUnusedReservedMemory() { return GetTotalReservedMemory() - Math.Min(GetTotalReservedMemory(), usedHeapSize); }
    }
}
