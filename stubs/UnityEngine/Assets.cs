// Unity stand-in: asset types (Texture, Texture2D, RenderTexture, Material, Shader, Mesh, Sprite, AudioClip, Font, TextAsset)
// holding their values; no rendering.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class Texture : Object
    {
        internal int w = 2, h = 2;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        byte[] encoded;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public int mipmapCount => 1;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        /// <summary>
        /// The mipmap and linear arguments are ignored, so mipmapCount stays 1 even where Unity
        /// would build a mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { w = Math.Max(1, width); h = Math.Max(1, height); this.format = format; }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4) { name = "white" }; t.Fill(new Color32(255, 255, 255, 255)); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4) { name = "black" }; t.Fill(new Color32(0, 0, 0, 255)); return t; } }

        Color32[] Pixels { get { if (pixels == null || pixels.Length != w * h) pixels = new Color32[w * h]; return pixels; } }
        void Fill(Color32 c) { var p = Pixels; for (int i = 0; i < p.Length; i++) p[i] = c; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) { Pixels[y * w + x] = c; encoded = null; } }
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        /// <summary>
        /// Unity interpolates between neighbouring pixels; this stub returns the one pixel at the
        /// scaled coordinates, clamped to the edges, with no filtering.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * w), (int)(v * h));
        public void SetPixels(Color[] colors) { var p = Pixels; for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i]; encoded = null; }
        public Color[] GetPixels() { var p = Pixels; var r = new Color[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
        public void SetPixels32(Color32[] colors) { var p = Pixels; Array.Copy(colors, p, Math.Min(p.Length, colors.Length)); encoded = null; }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { w = Math.Max(1, width); h = Math.Max(1, height); pixels = null; encoded = null; return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
        /// <summary>Reads from the active render target; nothing is rendered here, so the area reads as blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++) for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
        }
        /// <summary>Takes PNG or JPEG bytes: the size is read from the header; the bytes are kept.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// Unlike Unity, the image is not decoded: only the size is taken from the PNG IHDR or the
        /// JPEG start-of-frame marker, and the pixels read back as all zero until set.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1]; int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; break; }
                    i += 2 + len;
                }
            }
            else return false;
            pixels = null;
            encoded = (byte[])data.Clone();
            return true;
        }
        /// <summary>
        /// The bytes are ignored and the pixels stay unchanged, whereas Unity copies them into the
        /// texture.
        /// </summary>
        public bool LoadRawTextureData(byte[] data) { return data != null; }
        public byte[] EncodeToPNG()
        {
            if (encoded != null && encoded.Length > 8 && encoded[0] == 0x89) return (byte[])encoded.Clone();
            var p = Pixels;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { var c = p[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        /// <summary>
        /// Unity returns JPEG data; this stub returns the same PNG bytes as EncodeToPNG.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length); s.Write(len, 0, 4);
            var td = new byte[4 + data.Length]; Encoding.ASCII.GetBytes(type, 0, 4, td, 0); Array.Copy(data, 0, td, 4, data.Length);
            s.Write(td, 0, td.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var bt in td) { crc ^= bt; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            var c = new byte[4]; BE(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        bool created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; this.depth = depth; this.format = format; }
        public bool Create() { created = true; return true; }
        public bool IsCreated() => created;
        public void Release() { created = false; }
        public void DiscardContents() { }
        /// <summary>
        /// Unity reuses pooled textures here; this stub makes a new one on each call, and
        /// ReleaseTemporary does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        // The renderer draws nothing here, so a render texture holds no pixels to copy.
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public sealed class Shader : Object
    {
        public int renderQueue { get; set; } = 2000;
        public bool isSupported => true;
        public Shader(string name) { this.name = name; }
        /// <summary>Every shader name is found: there is no renderer to lack one.</summary>
        public static Shader Find(string name) => string.IsNullOrEmpty(name) ? null : new Shader(name);
        public static int PropertyToID(string name) => name == null ? 0 : name.GetHashCode();
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
        Shader sh;
        int queue = -1;
        public Material(Shader shader) { sh = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            sh = source.sh; queue = source.queue; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }
        /// <summary>
        /// Only the name is set here: no shader is built from the text, so shader stays null.
        /// </summary>
        public Material(string contents) { name = contents; }
        public Shader shader { get => sh; set => sh = value; }
        public int renderQueue { get => queue >= 0 ? queue : (sh != null ? sh.renderQueue : 2000); set => queue = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => props.TryGetValue("_MainTex_ST_offset", out var v) ? (Vector2)v : Vector2.zero; set => props["_MainTex_ST_offset"] = value; }
        public Vector2 mainTextureScale { get => props.TryGetValue("_MainTex_ST_scale", out var v) ? (Vector2)v : Vector2.one; set => props["_MainTex_ST_scale"] = value; }
        public string[] shaderKeywords { get; set; } = new string[0];
        /// <summary>
        /// Unity answers from the shader's properties; this stub answers true for _MainTex and
        /// _Color on every material and for any other name only once it has been set.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name) || name == "_MainTex" || name == "_Color";
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => props[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public Vector4 GetVector(string name) => props.TryGetValue(name, out var v) && v is Vector4 c ? c : Vector4.zero;
        public void SetMatrix(string name, Matrix4x4 value) => props[name] = value;
        public void SetTextureOffset(string name, Vector2 v) => props[name + "_offset"] = v;
        public void SetTextureScale(string name, Vector2 v) => props[name + "_scale"] = v;
        /// <summary>
        /// Keywords are not recorded, so shaderKeywords does not change, unlike in Unity.
        /// </summary>
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        public void RecalculateBounds() { if (vertices.Length == 0) { bounds = new Bounds(); return; } var b = new Bounds(vertices[0], Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b; }
        public void RecalculateNormals() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        /// <summary>
        /// The pivot argument is ignored and not stored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
        public bool dynamic => true;
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        internal string content = "";
        public TextAsset() { }
        public TextAsset(string text) { content = text ?? ""; data = Encoding.UTF8.GetBytes(content); }
        internal TextAsset(byte[] bytes, string text) { data = bytes; content = text; }
        public string text => content;
        public byte[] bytes => data;
        public override string ToString() => content;
    }
}
