// Stand-in for the Unity engine's web access and asset bundles (UnityEngine, UnityEngine.Networking):
// WWW and UnityWebRequest over one shared HttpClient (which honours http_proxy), completing in the
// background; file:// URLs and plain paths are read from disk; https:// is sent as http://.
//
// AssetBundle file format of this stand-in: a zip archive. Each entry is one asset; its path (e.g.
// "assets/calls/82a.xml") is the asset's name as GetAllAssetNames reports it (lower-cased), and its
// file name without extension is the short name LoadAsset accepts. .mp3/.ogg/.wav entries load as
// AudioClip (no samples), every other entry as TextAsset. An entry named "AssetBundleManifest" holds
// one bundle name per line and loads as AssetBundleManifest.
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
        internal static readonly HttpClient client = new HttpClient();

        internal static bool IsLocal(string url) => !url.Contains("://") || url.StartsWith("file:", StringComparison.OrdinalIgnoreCase);

        internal static string LocalPath(string url)
        {
            if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return url;
            string p = Uri.UnescapeDataString(url.Substring(5));
            while (p.StartsWith("//")) p = p.Substring(1);
            return p;
        }

        internal static string Http(string url)
            => url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? "http://" + url.Substring(8) : url;

        /// <summary>Reads the URL in the background, giving each chunk to sink; returns the error or null.</summary>
        internal static async Task<string> Fetch(string url, HttpMethod method, byte[] body, Dictionary<string, string> headers,
            Action<long> length, Action<byte[], int> sink, Action<long, Dictionary<string, string>> status)
        {
            try
            {
                Stream stream;
                if (IsLocal(url))
                {
                    string path = LocalPath(url);
                    if (!File.Exists(path)) return "Cannot connect to destination host (file not found: " + path + ")";
                    stream = File.OpenRead(path);
                    length(stream.Length);
                    status(200, new Dictionary<string, string>());
                }
                else
                {
                    var request = new HttpRequestMessage(method, Http(url));
                    if (body != null) request.Content = new ByteArrayContent(body);
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                    var hs = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                    status((long)response.StatusCode, hs);
                    length(response.Content.Headers.ContentLength ?? -1);
                    stream = await response.Content.ReadAsStreamAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        using (stream) Pump(stream, sink);
                        return (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                using (stream) Pump(stream, sink);
                return null;
            }
            catch (Exception e)
            {
                return (e.InnerException ?? e).Message;
            }
        }

        static void Pump(Stream s, Action<byte[], int> sink)
        {
            var buffer = new byte[65536];
            int n;
            while ((n = s.Read(buffer, 0, buffer.Length)) > 0) sink(buffer, n);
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
        bool bundleTried;
        Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            if (string.IsNullOrEmpty(url)) { m_error = "Empty URL"; m_done = true; return; }
            var method = postData != null ? HttpMethod.Post : HttpMethod.Get;
            Task.Run(async () =>
            {
                m_error = await Web.Fetch(url, method, postData, headers ?? new Dictionary<string, string>(),
                    n => m_length = n, (b, n) => { lock (data) data.Write(b, 0, n); }, (code, hs) => m_headers = hs);
                m_done = true;
            });
        }

        /// <summary>For a file:// URL the bundle file is read from disk (version and crc are not checked).</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => System.Net.WebUtility.UrlDecode(s);

        public override bool keepWaiting => !m_done;
        public string url => m_url;
        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public float progress { get { if (m_done) return 1f; lock (data) return m_length > 0 ? Math.Min(0.99f, (float)data.Length / m_length) : 0f; } }
        public int bytesDownloaded { get { lock (data) return (int)data.Length; } }
        public Dictionary<string, string> responseHeaders => m_headers;
        public byte[] bytes { get { lock (data) return data.ToArray(); } }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleTried && m_done && m_error == null)
                {
                    bundleTried = true;
                    m_bundle = AssetBundle.FromBytes(bytes, Path.GetFileName(Web.LocalPath(m_url)));
                }
                return m_bundle;
            }
        }
        public AudioClip GetAudioClip(bool threeD = false, bool stream = false)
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
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded because it is not a valid bundle (zip archive).");
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? FromBytes(File.ReadAllBytes(path), Path.GetFileName(path)) : null;
        public static AssetBundle LoadFromMemory(byte[] binary) => FromBytes(binary, "");

        Object Make(KeyValuePair<string, byte[]> e)
        {
            string shortName = Path.GetFileNameWithoutExtension(e.Key);
            string ext = Path.GetExtension(e.Key).ToLowerInvariant();
            if (shortName == "AssetBundleManifest") return new AssetBundleManifest(Encoding.UTF8.GetString(e.Value)) { name = shortName };
            if (ext == ".mp3" || ext == ".ogg" || ext == ".wav") return new AudioClip { name = shortName };
            return new TextAsset(e.Value) { name = shortName };
        }
        bool Matches(string entry, string name)
            => string.Equals(entry, name, StringComparison.OrdinalIgnoreCase)
               || string.Equals(Path.GetFileNameWithoutExtension(entry), name, StringComparison.OrdinalIgnoreCase)
               || string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase);

        public bool Contains(string name) => entries.Any(e => Matches(e.Key, name));
        public string[] GetAllAssetNames() => entries.Select(e => e.Key.ToLowerInvariant()).ToArray();
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
            => entries.Where(e => Matches(e.Key, name)).Select(Make).FirstOrDefault(type.IsInstanceOfType);
        public Object[] LoadAllAssets() => entries.Select(Make).ToArray();
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets().OfType<T>().ToArray();
        public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
    }

    public class AssetBundleManifest : Object
    {
        readonly string[] bundles;
        internal AssetBundleManifest(string list) { bundles = list.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries); }
        public string[] GetAllAssetBundles() => bundles.ToArray();
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
        public Hash128 GetAssetBundleHash(string assetBundleName) => new Hash128();
    }

    public struct Hash128 { }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal readonly MemoryStream received = new MemoryStream();
        protected virtual byte[] GetData() { lock (received) return received.ToArray(); }
        protected virtual string GetText() => Encoding.UTF8.GetString(GetData());
        protected virtual bool ReceiveData(byte[] data, int dataLength) { lock (received) received.Write(data, 0, dataLength); return true; }
        protected virtual void CompleteContent() { }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual float GetProgress() => 0f;
        public byte[] data => GetData();
        public string text => GetText();
        public bool isDone { get; internal set; }
        public virtual void Dispose() { }
        internal bool Receive(byte[] d, int n) => ReceiveData(d, n);
        internal void Complete() { CompleteContent(); isDone = true; }
        internal void Length(long n) { if (n >= 0) ReceiveContentLength((int)n); }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Gets each chunk through ReceiveData (on a worker thread), then CompleteContent.</summary>
    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { }
        protected override bool ReceiveData(byte[] data, int dataLength) => true;
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation op;
        volatile bool m_done;
        volatile string m_error;
        long m_length = -1, m_received;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Post(string uri, string postData)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool isDone => m_done;
        public string error => m_error;
        public bool isNetworkError => m_error != null && responseCode == 0;
        public bool isHttpError => responseCode >= 400;
        public long responseCode { get; private set; }
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref m_received);
        public float downloadProgress => m_done ? 1f : m_length > 0 ? Math.Min(0.99f, (float)downloadedBytes / m_length) : 0f;
        public float uploadProgress => m_done ? 1f : 0f;

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name.ToUpperInvariant(), out string v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) return op;
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                DownloadHandler handler = downloadHandler;
                string error = await Web.Fetch(url, new HttpMethod(method), uploadHandler?.data, headers,
                    n => { m_length = n; handler?.Length(n); },
                    (b, n) => { Interlocked.Add(ref m_received, n); handler?.Receive(b, n); },
                    (code, hs) => { responseCode = code; responseHeaders = hs; });
                try { handler?.Complete(); }
                catch (Exception e) { Debug.LogException(e); }
                m_error = error;
                m_done = true;
                op.m_done = true;
            });
            return op;
        }
        public AsyncOperation Send() => SendWebRequest();
        public void Abort() { if (!m_done) { m_error = "Request aborted"; m_done = true; if (op != null) op.m_done = true; } }
        public void Dispose() { if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose(); }
    }
}
