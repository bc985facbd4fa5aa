// Stand-in for the Unity engine's web access and asset bundles (UnityEngine, UnityEngine.Networking):
// WWW and UnityWebRequest over one shared HttpClient (which honours http_proxy), completing in the
// background; file:// URLs and plain paths are read from disk; https:// is sent as http://.
//
// AssetBundle file format of this stand-in: a zip archive. Each entry is one asset; its path (e.g.
// "assets/calls/82a.xml") is the name GetAllAssetNames reports (lower-cased), and its file name with
// or without extension is a name LoadAsset accepts. .mp3/.ogg/.wav entries load as AudioClip (no
// samples), every other entry as TextAsset. The bundle's name is its file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Web
    {
        static readonly HttpClient client = new HttpClient();

        internal static string LocalPath(string url)
        {
            if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return url;
            string p = Uri.UnescapeDataString(url.Substring(5));
            while (p.StartsWith("//")) p = p.Substring(1);
            return p;
        }

        /// <summary>Reads the URL on a worker thread, giving each chunk to sink; the error text or null.</summary>
        internal static async Task<string> Fetch(string url, Action<long> length, Action<byte[], int> sink, Action<long> status)
        {
            try
            {
                string error = null;
                Stream stream;
                if (!url.Contains("://") || url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = LocalPath(url);
                    if (!File.Exists(path)) return "Cannot connect to destination host (no file " + path + ")";
                    stream = File.OpenRead(path);
                    status(200);
                    length(stream.Length);
                }
                else
                {
                    if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) url = "http://" + url.Substring(8);
                    HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                    status((long)response.StatusCode);
                    length(response.Content.Headers.ContentLength ?? -1);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    stream = await response.Content.ReadAsStreamAsync();
                }
                using (stream)
                {
                    var buffer = new byte[65536];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0) sink(buffer, n);
                }
                return error;
            }
            catch (Exception e)
            {
                return (e.InnerException ?? e).Message;
            }
        }
    }

    /// <summary>A download started at construction; isDone turns true (on a worker thread) once all is read.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly MemoryStream data = new MemoryStream();
        readonly string m_url;
        volatile bool m_done;
        string m_error;
        long m_length = -1;
        AssetBundle m_bundle;

        public WWW(string url)
        {
            m_url = url;
            if (string.IsNullOrEmpty(url)) { m_error = "Empty URL"; m_done = true; return; }
            Task.Run(async () =>
            {
                m_error = await Web.Fetch(url, n => m_length = n, (b, n) => { lock (data) data.Write(b, 0, n); }, code => { });
                m_done = true;
            });
        }

        /// <summary>For a file:// URL the bundle file is read from disk (version and crc are not checked).</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);

        public override bool keepWaiting => !m_done;
        public string url => m_url;
        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public float progress { get { if (m_done) return 1f; lock (data) return m_length > 0 ? Math.Min(0.99f, (float)data.Length / m_length) : 0f; } }
        public byte[] bytes { get { lock (data) return data.ToArray(); } }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        /// <summary>The downloaded bytes as a bundle (see the file header); null if not one.</summary>
        public AssetBundle assetBundle
            => m_bundle ??= m_done && m_error == null ? AssetBundle.FromBytes(bytes, Path.GetFileName(Web.LocalPath(m_url))) : null;
        public AudioClip GetAudioClip(bool threeD)
            => m_done && m_error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(Web.LocalPath(m_url)) } : null;
        public void Dispose() { }
    }

    /// <summary>See the file header for the format.</summary>
    public class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();

        internal static AssetBundle FromBytes(byte[] bytes, string name)
        {
            try
            {
                var b = new AssetBundle { name = name };
                using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name.Length > 0))
                    {
                        var ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        b.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray()));
                    }
                return b;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded because it is not a zip archive.");
                return null;
            }
        }

        static Object Make(KeyValuePair<string, byte[]> e)
        {
            string ext = Path.GetExtension(e.Key).ToLowerInvariant(), shortName = Path.GetFileNameWithoutExtension(e.Key);
            if (ext == ".mp3" || ext == ".ogg" || ext == ".wav") return new AudioClip { name = shortName };
            return new TextAsset(e.Value) { name = shortName };
        }
        static bool Matches(string entry, string name)
            => new[] { entry, Path.GetFileName(entry), Path.GetFileNameWithoutExtension(entry) }.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));

        public string[] GetAllAssetNames() => entries.Select(e => e.Key.ToLowerInvariant()).ToArray();
        public T LoadAsset<T>(string name) where T : Object => entries.Where(e => Matches(e.Key, name)).Select(Make).OfType<T>().FirstOrDefault();
        /// <summary>In the order of GetAllAssetNames.</summary>
        public Object[] LoadAllAssets() => entries.Select(Make).ToArray();
    }

    public class AssetBundleManifest : Object { }
}

namespace UnityEngine.Networking
{
    /// <summary>Gets each chunk through ReceiveData (on a worker thread), then CompleteContent.</summary>
    public class DownloadHandler : IDisposable
    {
        readonly MemoryStream received = new MemoryStream();
        protected virtual bool ReceiveData(byte[] data, int dataLength) { lock (received) received.Write(data, 0, dataLength); return true; }
        protected virtual void CompleteContent() { }
        public byte[] data { get { lock (received) return received.ToArray(); } }
        public string text => Encoding.UTF8.GetString(data);
        public virtual void Dispose() { }
        internal bool Receive(byte[] d, int n) => ReceiveData(d, n);
        internal void Complete() => CompleteContent();
    }

    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { }
        protected override bool ReceiveData(byte[] data, int dataLength) => true;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>A GET; isDone turns true (on a worker thread) after the handler's CompleteContent.</summary>
    public class UnityWebRequest : IDisposable
    {
        UnityWebRequestAsyncOperation op;
        volatile bool m_done;
        volatile string m_error;
        long m_length = -1, m_received;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => m_done;
        public string error => m_error;
        public long responseCode { get; private set; }
        public float downloadProgress => m_done ? 1f : m_length > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_received) / m_length) : 0f;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) return op;
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            DownloadHandler handler = downloadHandler;
            Task.Run(async () =>
            {
                string error = await Web.Fetch(url, n => m_length = n,
                    (b, n) => { Interlocked.Add(ref m_received, n); handler?.Receive(b, n); }, code => responseCode = code);
                try { handler?.Complete(); }
                catch (Exception e) { Debug.LogException(e); }
                m_error = error;
                m_done = true;
                op.m_done = true;
            });
            return op;
        }
        public AsyncOperation Send() => SendWebRequest();
        public void Dispose() => downloadHandler?.Dispose();
    }
}
