// Stand-in for the Unity engine's runtime services (UnityEngine): Time, Debug, Input (set by the host),
// Screen, Application (paths, scene loading, quit flag), PlayerPrefs (a file in persistentDataPath),
// SystemInfo and the Android bridge (inert on this desktop stand-in).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Game seconds per frame at timeScale 1.</summary>
        public const float FrameStep = 1f / 30f;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame advances by the fixed step scaled by timeScale, unlike Unity, where
            // deltaTime is the measured time of the last frame.
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += FrameStep;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = 0; time = 0; unscaledTime = 0; frameCount = 0; }
    }

    /// <summary>One line each to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write("", message, LogType.Log);
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message, LogType.Log);
        public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
        public static void LogError(object message) => Write("Error: ", message, LogType.Error);
        public static void LogException(Exception exception) => Write("Exception: ", exception, LogType.Exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception, LogType.Exception);

        /// <summary>An exception is written with its stack, without the reflection frames that called it;
        /// then Application.logMessageReceived gets the message and stack.</summary>
        static void Write(string level, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (message is Exception)
                text = string.Join("\n", text.Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("--- End of stack")));
            text = text.Replace("\r", "").Replace("\n", " |");
            lock (typeof(Debug))
            {
                Console.Error.WriteLine(level + text);
                Exception e = message as Exception;
                Application.Logged(e != null ? e.GetType().Name + ": " + e.Message : text, e?.StackTrace ?? "", type);
            }
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Print = 316, Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude, longitude;
    }

    /// <summary>Device location; the host decides whether the user enabled it and where the device is.</summary>
    public class LocationService
    {
        internal bool enabledByUser;
        internal LocationInfo data;
        LocationServiceStatus m_status = LocationServiceStatus.Stopped;
        public bool isEnabledByUser => enabledByUser;
        /// <summary>Comes up (Running) once the user allows location after Start was asked, as a device's does.</summary>
        public LocationServiceStatus status => m_status == LocationServiceStatus.Failed && enabledByUser ? LocationServiceStatus.Running : m_status;
        public LocationInfo lastData => data;
        /// <summary>
        /// The status jumps straight to Running or Failed, whereas Unity's service reports
        /// Initializing while it starts.
        /// </summary>
        public void Start() { m_status = enabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
        public void Stop() { m_status = LocationServiceStatus.Stopped; }
    }

    /// <summary>Keyboard, mouse, touch and sensors as the host sets them (see EngineHost).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressOnce = new HashSet<KeyCode>(), setHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }
        public static LocationService location { get; internal set; } = new LocationService();
        public static int touchCount => touches.Length;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Turns the host's presses and holds into this frame's down/up edges.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (KeyCode k in releaseNext) { held.Remove(k); up.Add(k); }
            releaseNext.Clear();
            foreach (KeyCode k in setHeld.Where(k => !held.Contains(k)).ToList()) { held.Add(k); down.Add(k); }
            foreach (KeyCode k in held.Where(k => !setHeld.Contains(k) && !pressOnce.Contains(k)).ToList()) { held.Remove(k); up.Add(k); }
            foreach (KeyCode k in pressOnce) { held.Add(k); down.Add(k); releaseNext.Add(k); }
            pressOnce.Clear();
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pressOnce.Clear(); releaseNext.Clear(); setHeld.Clear();
            touches = new Touch[0]; mousePosition = Vector3.zero; acceleration = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown; location = new LocationService();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi { get; internal set; } = 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string persistent, cache;
        internal static bool quitRequested, mobile;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Logged(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        /// <summary>The build output folder, holding Resources/ and StreamingAssets/.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>CALL911_DATA, else ~/.local/share/Call911 (created).</summary>
        public static string persistentDataPath => persistent ??= Folder("CALL911_DATA", ".local/share/Call911");
        /// <summary>CALL911_CACHE, else ~/.cache/Call911 (created).</summary>
        public static string temporaryCachePath => cache ??= Folder("CALL911_CACHE", ".cache/Call911");

        static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), fallback);
            Directory.CreateDirectory(path);
            return path;
        }
        internal static void ResetPaths() { persistent = null; cache = null; }

        public static bool isEditor => false;
        public static bool isMobilePlatform => mobile;
        public static bool isConsolePlatform => false;
        public static bool isWebPlayer => false;
        /// <summary>
        /// Always reports a local network connection, unlike Unity, which reports the device's
        /// actual network state and can return NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        /// <summary>Sets the flag the host reads (EngineHost.QuitRequested).</summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>Only logged.</summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>Writes a blank PNG of the screen's size (relative names go to persistentDataPath).</summary>
        public static void CaptureScreenshot(string filename)
            => File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
    }

    /// <summary>Kept in persistentDataPath/PlayerPrefs.txt: one "type TAB key TAB value" line each (i, f, s), written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        string v = Unescape(p[2]);
                        values[Unescape(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            return sb.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        /// <summary>
        /// Each setter writes the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
                + Escape(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString())));
        }
        internal static void Forget() { values = null; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text here, whereas Unity reports the actual device model.
        /// </summary>
        public static string deviceModel => "Desktop stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>Android bridge: inert; every call answers the type's default (a new object for Java objects).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
        public T Call<T>(string methodName, params object[] args) => Answer<T>();
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
