// Stand-in for the Unity engine, written for this build: assets (textures, clips, text), Resources, audio, camera, colliders.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] m_Data;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

        /// <summary>Reads the size of a PNG or JPEG image; false (texture unchanged) for other data, as Unity.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                m_Data = data;
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
                m_Data = data;
                return true;
            }
            return false;
        }
        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }

        /// <summary>The PNG bytes the texture was loaded from, or a blank PNG of its size.</summary>
        public byte[] EncodeToPNG()
        {
            // Returns the loaded bytes only when they are PNG, else a blank PNG of the texture's
            // size; Unity encodes the texture's actual pixels, and EncodeToJPG below returns these
            // PNG bytes where Unity writes JPEG.
            if (m_Data != null && m_Data.Length > 8 && m_Data[0] == 0x89) return m_Data;
            return BlankPng(Math.Max(1, width), Math.Max(1, height));
        }
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
        /// <summary>
        /// Copies nothing here, unlike Unity, which reads screen pixels into the texture; Apply
        /// likewise uploads nothing.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        internal static byte[] BlankPng(int w, int h)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = 0; y < h; y++) { raw.WriteByte(0); raw.Write(new byte[w * 4], 0, w * 4); }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Be(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; Be(len, 0, data.Length); s.Write(len, 0, 4);
            byte[] td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
            s.Write(td, 0, td.Length);
            byte[] crc = new byte[4]; Be(crc, 0, (int)Crc(td)); s.Write(crc, 0, 4);
        }
        static uint Crc(byte[] d)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in d) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
    }

    public class Sprite : Object
    {
    }
    /// <summary>
    /// Returns a new shader for any name, unlike Unity, which returns null when no shader has that
    /// name.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; mainTexture = source?.mainTexture; color = source != null ? source.color : Color.white; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public override string ToString() { return text; }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>No sound device: the source keeps its state only.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; if (clip != null) Debug.Log("[audio] play " + clip.name); }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) Debug.Log("[audio] play " + clip.name); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns any Camera found, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        /// <summary>
        /// Both conversions return the point unchanged, unlike Unity, which applies the camera's
        /// view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object), false); }
        public static Object Load(string path, Type systemTypeInstance) { return Load(path, systemTypeInstance, false); }
        /// <summary>
        /// For a missing file of a non-view type this returns and caches a placeholder, unlike
        /// Unity, which returns null when nothing is at the path. The placeholder is an empty
        /// TextAsset, a blank 2x2 Texture2D, or an AudioClip named by its path.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T), true) as T; }
        /// <summary>
        /// Returns an operation already done and unloads nothing, unlike Unity, which frees assets
        /// no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }

        internal static void Clear()
        {
            foreach (Object o in s_Cache.Values) if (o is GameObject go) Object.DestroyImmediate(go);
            s_Cache.Clear();
        }

        static string FileFor(string path, params string[] extensions)
        {
            if (Host.ResourcesRoot == null) return null;
            foreach (string ext in extensions)
            {
                string f = Path.Combine(Host.ResourcesRoot, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        static Object Load(string path, Type type, bool generic)
        {
            if (path == null || type == null) return null;
            string key = path + "|" + type.FullName;
            bool viewType = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (viewType && s_Cache.TryGetValue(path + "|view", out Object view) && !Object.IsNull(view)) return AsType(view, type);
            if (s_Cache.TryGetValue(key, out Object cached) && !Object.IsNull(cached)) return AsType(cached, type);

            string prefab = FileFor(path, ".prefab");
            if (prefab != null && viewType)
            {
                List<GameObject> roots = ViewFormat.Build(File.ReadAllText(prefab), prefab);
                if (roots.Count == 0) { Debug.LogWarning("Resources.Load: empty view " + prefab); return null; }
                if (roots.Count > 1) Debug.LogWarning("Resources.Load: " + prefab + " has more than one root; the first is the view");
                s_Cache[path + "|view"] = roots[0];
                return AsType(roots[0], type);
            }

            Object result = null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(LastPart(path), true);
                result = go.AddComponent(type);
            }
            else if (type == typeof(GameObject) || (type == typeof(Object) && !generic))
            {
                string text = FileFor(path, ".txt", ".bytes", ".json");
                if (type == typeof(Object) && text != null) result = new TextAsset { name = LastPart(path), m_Bytes = File.ReadAllBytes(text) };
                else if (type == typeof(Object) && FileFor(path, ".png", ".jpg") != null) result = Load(path, typeof(Texture2D), true);
                else
                {
                    Debug.LogWarning("Resources.Load: no view " + path);
                    return null;
                }
            }
            else if (type == typeof(TextAsset))
            {
                string text = FileFor(path, ".txt", ".bytes", ".json");
                result = new TextAsset { name = LastPart(path), m_Bytes = text != null ? File.ReadAllBytes(text) : new byte[0] };
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                Texture2D tex = new Texture2D(2, 2) { name = LastPart(path) };
                string img = FileFor(path, ".png", ".jpg");
                if (img != null) tex.LoadImage(File.ReadAllBytes(img));
                result = tex;
            }
            else if (type == typeof(Object))
            {
                result = new Object { name = LastPart(path) };
            }
            else
            {
                try { result = (Object)Activator.CreateInstance(type, true); }
                catch (Exception e) { Debug.LogWarning("Resources.Load: cannot make a placeholder " + type.Name + ": " + e.Message); return null; }
                result.name = type == typeof(AudioClip) ? path : LastPart(path);   // a sound is known by its Resources path
            }
            s_Cache[key] = result;
            return result;
        }

        static Object AsType(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }
    }
}
