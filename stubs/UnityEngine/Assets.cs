// Stand-in for the Unity engine's assets and plain components (UnityEngine): Resources (files under
// dataPath/Resources), TextAsset, Texture2D (PNG header only, no pixels), Sprite, AudioClip, and
// renderers, camera, animator, audio source and clock, and physics that let scripts run without
// drawing or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Resources/&lt;path&gt;.xml/.txt/.json/.bytes as TextAsset, .png as Sprite or Texture2D,
    /// .wav/.ogg/.mp3 as AudioClip; null when missing. One object per asset, as in the engine.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string FindFile(string path, params string[] exts)
            => exts.Select(e => Path.Combine(Application.dataPath, "Resources", path + e)).FirstOrDefault(File.Exists);

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path, file;
            if (loaded.TryGetValue(key, out Object cached) && cached) return cached;
            Object result = null;
            if (type.IsAssignableFrom(typeof(TextAsset)) && (file = FindFile(path, ".xml", ".txt", ".json", ".bytes")) != null)
                result = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            else if (type.IsAssignableFrom(typeof(Texture2D)) && (file = FindFile(path, ".png")) != null)
                result = Texture2D.FromFile(file);
            else if (type == typeof(Sprite) && (file = FindFile(path, ".png")) != null)
            {
                Texture2D t = Texture2D.FromFile(file);
                result = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
            else if (type.IsAssignableFrom(typeof(AudioClip)) && FindFile(path, ".wav", ".ogg", ".mp3") != null)
                result = new AudioClip { name = Path.GetFileName(path) };
            if (result != null) loaded[key] = result;
            return result;
        }
        internal static void Reset() => loaded.Clear();
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes => m_bytes;
        /// <summary>UTF-8 text without a byte order mark.</summary>
        public string text => Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    /// <summary>Knows its size only: LoadImage reads the PNG header, EncodeToPNG writes a blank PNG.</summary>
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        internal static Texture2D FromFile(string file)
        {
            var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
            t.LoadImage(File.ReadAllBytes(file));
            return t;
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }
        public void Apply() { }

        /// <summary>A valid PNG of this size, all pixels transparent black.</summary>
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Big(ihdr, 0, w); Big(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Big(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Big(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>Named after its texture.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    /// <summary>Placeholder sound: a name and no samples.</summary>
    public class AudioClip : Object { }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public bool enabled { get; set; } = true;
    }

    /// <summary>Keeps its points (no drawing).</summary>
    public sealed class LineRenderer : Component
    {
        public Vector3[] points = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref points, count);
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    /// <summary>An orthographic camera for coordinate conversions; draws nothing.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1));
    }

    /// <summary>Remembers the state last played; no animation runs.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string currentState { get; private set; }
        public void Play(string stateName) => currentState = stateName;
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) => currentState = stateName;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
    }

    /// <summary>Silent: Play marks it playing until stopped.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        public bool isPlaying => playing && isActiveAndEnabled;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>There is no mixer clock: the sound ends now.</summary>
        public void SetScheduledEndTime(double time) { playing = false; }
    }

    /// <summary>The audio clock (dspTime, seconds): game time, as no mixer runs.</summary>
    public static class AudioSettings { public static double dspTime => Time.time; }

    /// <summary>The stand-in's one shape: a sphere of radius round its object's position. Overlapping
    /// colliders send each other OnTriggerEnter, then OnTriggerStay, each frame (Engine.Triggers).</summary>
    public class Collider : Component { public float radius = 0.5f; }
    public class Rigidbody : Component { }
    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider?.gameObject;
        public Rigidbody rigidbody => collider?.GetComponentInParent<Rigidbody>();
    }

    /// <summary>No physics world: rays hit nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}
