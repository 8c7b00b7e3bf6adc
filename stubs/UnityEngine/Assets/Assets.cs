// Stand-in for the Unity engine (asset types: Texture, Texture2D, RenderTexture, Sprite, Material, Shader, Font, AudioClip, Mesh): blank objects that hold their properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Data;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.format = format; }

        // Reads the size of a PNG or JPEG file and keeps its bytes; other data is refused, as the engine does.
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            // Only the header is read and the bytes are kept, with no pixels decoded, unlike
            // Unity, which fills the texture with the image's pixels.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BE(data, 16, 4); height = BE(data, 20, 4); format = TextureFormat.RGBA32;
                m_Data = data; return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
                {
                    int marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BE(data, i + 5, 2); width = BE(data, i + 7, 2); format = TextureFormat.RGB24;
                        m_Data = data; return true;
                    }
                    i += 2 + BE(data, i + 2, 2);
                }
            }
            return false;
        }
        static int BE(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }

        /// <summary>
        /// Gives back the loaded bytes unchanged, so after a PNG load this returns PNG data, unlike
        /// Unity, which always encodes a JPEG.
        /// </summary>
        public byte[] EncodeToJPG() => m_Data ?? EncodeToPNG();
        // The loaded PNG as it came; else a blank (transparent) PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            if (m_Data != null && m_Data[0] == 0x89) return m_Data;
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            for (int i = 0; i < 4; i++) { ihdr[i] = (byte)(width >> (24 - 8 * i)); ihdr[4 + i] = (byte)(height >> (24 - 8 * i)); }
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 4]);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            for (int i = 0; i < 4; i++) { head[i] = (byte)(body.Length >> (24 - 8 * i)); head[4 + i] = (byte)type[i]; }
            s.Write(head); s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { head[4..], body })
                foreach (byte b in part) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); }
            crc ^= 0xFFFFFFFF;
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Allocates nothing and always reports success, unlike Unity, which creates the texture's
        /// GPU resource here.
        /// </summary>
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name yields a shader, made on first request and reused after, unlike Unity, which
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        object m_Owner;   // a copy made by Instantiate shares the tables until it first writes
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Material(Shader shader) { this.shader = shader; m_Owner = this; }
        public Material(Material source)
        {
            shader = source.shader; mainTexture = source.mainTexture; name = source.name; m_Owner = this;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }
        void Own()
        {
            if (m_Owner == this) return;
            m_Owner = this;
            m_Floats = new Dictionary<string, float>(m_Floats);
            m_Colors = new Dictionary<string, Color>(m_Colors);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) { Own(); m_Floats[name] = value; }
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetColor(string name, Color value) { Own(); m_Colors[name] = value; }
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }
}
