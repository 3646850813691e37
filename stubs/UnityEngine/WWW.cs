// Unity stand-in: WWW and WWWForm. http(s) requests go out through HttpClient (loopback hosts only on these machines),
// file:// URLs are read from disk, and bundles (LoadFromCacheOrDownload) come from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Builds the bodies that WWW posts. WWW fetches http(s) URLs on loopback hosts through one
    /// shared HttpClient, reads file URLs from disk, and wraps bundle URLs in a request that is
    /// already finished. Finished responses are handed to the player's queue, and most getters
    /// return empty values until done is set.
    /// </summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => files.Add((fieldName, contents ?? new byte[0], fileName, mimeType));

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = files.Count > 0 ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
        };
        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (files.Count == 0)
                {
                    bool first = true;
                    foreach (var f in fields)
                    {
                        var s = (first ? "" : "&") + WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value));
                        var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); first = false;
                    }
                    return ms.ToArray();
                }
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
                    ms.Write(f.Value, 0, f.Value.Length); W("\r\n");
                }
                foreach (var f in files)
                {
                    W("--" + boundary + "\r\nContent-Type: " + f.mime + "\r\nContent-disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.file + "\"\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length); W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static int inFlight;
        internal static int InFlight => Volatile.Read(ref inFlight);

        readonly string requestUrl;
        volatile bool done;
        byte[] data = new byte[0];
        string err;
        Dictionary<string, string> headersIn = new Dictionary<string, string>();
        AssetBundle bundle;
        Texture2D tex;
        CancellationTokenSource cts;

        public WWW(string url) : this(url, null, null, false) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers, true) { }
        public WWW(string url, byte[] postData) : this(url, postData, null, true) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, true) { }
        WWW(string url, byte[] post, Dictionary<string, string> headers, bool isPost)
        {
            requestUrl = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { Fail("Malformed URL: " + url); return; }
            if (uri.IsFile) { ReadFile(uri.LocalPath); return; }
            if (uri.Scheme != "http" && uri.Scheme != "https") { Fail("Unsupported protocol: " + uri.Scheme); return; }
            // Any host other than loopback fails here without a request being sent, whereas Unity
            // would try to reach it.
            if (!uri.IsLoopback) { Fail("Cannot resolve destination host"); return; }
            Send(uri, post, headers, isPost && post != null);
        }
        WWW(AssetBundle b, string url) { requestUrl = url; bundle = b; done = true; }

        void ReadFile(string path)
        {
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { err = "Couldn't open file " + path + ": " + e.Message; }
            done = true;
        }
        void Fail(string message) { err = message; done = true; }

        void Send(Uri uri, byte[] post, Dictionary<string, string> headers, bool isPost)
        {
            Interlocked.Increment(ref inFlight);
            cts = new CancellationTokenSource();
            var req = new HttpRequestMessage(isPost ? HttpMethod.Post : HttpMethod.Get, uri);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = kv.Value; continue; }
                    req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            if (isPost)
            {
                req.Content = new ByteArrayContent(post);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            var token = cts.Token;
            client.SendAsync(req, token).ContinueWith(t =>
            {
                byte[] body = new byte[0]; string error = null; var hs = new Dictionary<string, string>();
                try
                {
                    if (t.IsCanceled) error = "aborted";
                    else if (t.IsFaulted) error = (t.Exception.GetBaseException() is HttpRequestException h && h.InnerException != null ? h.InnerException.Message : t.Exception.GetBaseException().Message);
                    else
                    {
                        var resp = t.Result;
                        body = resp.Content.ReadAsByteArrayAsync().Result;
                        hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        foreach (var h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.GetBaseException().Message; }
                // The result waits in the player's queue (Busy while it does); a Reset drops it with the world.
                UnityPlayer.Post(() => { data = body; err = error; headersIn = hs; done = true; });
                Interlocked.Decrement(ref inFlight);
            });
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => FromBundleUrl(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => FromBundleUrl(url);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => FromBundleUrl(url);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => FromBundleUrl(url);
        static WWW FromBundleUrl(string url)
        {
            string name = url ?? "";
            int q = name.IndexOfAny(new[] { '?', '#' }); if (q >= 0) name = name.Substring(0, q);
            int s = name.IndexOf("://"); if (s >= 0) { name = name.Substring(s + 3); int p = name.IndexOf('/'); name = p >= 0 ? name.Substring(p + 1) : ""; }
            return new WWW(new AssetBundle(name), url);
        }

        public override bool keepWaiting => !done;
        public bool isDone => done;
        public string url => requestUrl;
        /// <summary>
        /// Progress here jumps from 0 to 1, whereas Unity reports fractions while the transfer
        /// runs.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public float uploadProgress => done ? 1f : 0f;
        public int bytesDownloaded => done ? data.Length : 0;
        public string error => done ? err : null;
        public byte[] bytes => done ? data : new byte[0];
        public int size => bytes.Length;
        public string text => done ? Resources.Decode(data) : "";
        public Dictionary<string, string> responseHeaders => headersIn;
        public AssetBundle assetBundle => done ? bundle : null;
        public Texture2D texture { get { if (!done) return null; if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(data); } return tex; } }
        public Texture2D textureNonReadable => texture;
        /// <summary>
        /// Gives an empty clip named after the URL instead of the decoded audio Unity would return.
        /// </summary>
        public AudioClip audioClip => done ? new AudioClip { name = requestUrl } : null;
        public AudioClip GetAudioClip(bool threeD) => audioClip;
        public void LoadImageIntoTexture(Texture2D t) { if (done && t != null) t.LoadImage(data); }
        public void Dispose() { if (!done && cts != null) cts.Cancel(); }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        /// <summary>
        /// The encoding argument is ignored and UTF-8 escaping is always used, unlike Unity.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => EscapeURL(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace('+', ' '));
        public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);
    }
}
