// Stand-in for the Unity engine's runtime services (UnityEngine): Time, Debug, Input (set by the host),
// Screen, Application (paths, scene loading, quit flag), PlayerPrefs (a file in persistentDataPath),
// SystemInfo and the Android bridge (inert on this desktop stand-in).
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
        public static float unscaledDeltaTime => FrameStep;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad => time - levelStart;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static float levelStart;

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += FrameStep;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = 0; time = 0; unscaledTime = 0; frameCount = 0; levelStart = 0; }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }

        static void Write(string level, object message)
        {
            string text = (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | ");
            lock (typeof(Debug)) Console.Error.WriteLine(level + text);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Print = 316, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude, longitude, altitude, horizontalAccuracy, verticalAccuracy;
        public double timestamp;
    }

    /// <summary>Device location; the host decides whether the user enabled it and where the device is.</summary>
    public class LocationService
    {
        internal bool enabledByUser;
        internal LocationInfo data;
        LocationServiceStatus m_status = LocationServiceStatus.Stopped;
        public bool isEnabledByUser => enabledByUser;
        public LocationServiceStatus status => m_status;
        public LocationInfo lastData => data;
        public void Start() { m_status = enabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) => Start();
        public void Stop() { m_status = LocationServiceStatus.Stopped; }
    }

    /// <summary>Keyboard, mouse, touch and sensors as the host sets them (see EngineHost).</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressOnce = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> setHeld = new HashSet<KeyCode>();
        internal static Touch[] m_touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }
        public static LocationService location { get; internal set; } = new LocationService();
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => m_touches.Length;
        public static Touch[] touches => m_touches.ToArray();
        public static Touch GetTouch(int index) => m_touches[index];
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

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
        internal static void EndFrame() { }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pressOnce.Clear(); releaseNext.Clear(); setHeld.Clear();
            m_touches = new Touch[0]; mousePosition = Vector3.zero; acceleration = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown; location = new LocationService();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi { get; internal set; } = 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10, Polish = 30, Unknown = 42 }

    public static class Application
    {
        static string persistent, cache;
        internal static bool quitRequested;
        internal static bool mobile;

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
        public static bool isPlaying => true;
        public static bool isMobilePlatform => mobile;
        public static bool isConsolePlatform => false;
        public static bool isWebPlayer => false;
        public static RuntimePlatform platform => mobile ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version => "1.0";
        public static string identifier => "com.example.call911";
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>Writes a blank PNG of the screen's size (relative names go to persistentDataPath).</summary>
        public static void CaptureScreenshot(string filename)
            => File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
    }

    /// <summary>Key-value settings kept in persistentDataPath/PlayerPrefs.txt (one "type key value" line each, tab-separated).</summary>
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
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
        internal static void Forget() { values = null; }
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Desktop stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceUniqueIdentifier => "call911-standin";
        public static string deviceName => Environment.MachineName;
    }

    /// <summary>Android bridge: inert; every call answers the type's default (a new object for Java objects).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        static T Answer<T>() => typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject("") : default(T);
        public T Call<T>(string methodName, params object[] args) => Answer<T>();
        public void Call(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T Get<T>(string fieldName) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
