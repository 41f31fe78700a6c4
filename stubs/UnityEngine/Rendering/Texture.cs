// Stand-in for the Unity engine's Texture, Texture2D (real pixels, PNG encode/decode), RenderTexture and Sprite.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D holds real Color32 pixels with the bottom row first, so PNG encoding writes the
    /// rows in reverse order and decoding stores them flipped. Textures and render targets
    /// otherwise only keep their sizes and settings.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public int width => m_width;
        public int height => m_height;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class RenderTexture : Texture
    {
        /// <summary>Target of ReadPixels; null means the screen.</summary>
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_pixels;
        readonly bool m_alpha;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_alpha = format != TextureFormat.RGB24;
            Resize(width, height);
        }

        void Resize(int w, int h) { m_width = w; m_height = h; m_pixels = new Color32[w * h]; }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode is set to. Unity
        /// repeats them when the wrap mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => m_pixels[Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = c; }
        /// <summary>
        /// Apply does nothing here because there is no GPU copy: a change from SetPixel shows in
        /// GetPixel and EncodeToPNG at once.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies the active render target (the screen or RenderTexture.active), which is blank (opaque black) here.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = Math.Max(0, destY); y < Math.Min(m_height, destY + (int)source.height); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(m_width, destX + (int)source.width); x++)
                    m_pixels[y * m_width + x] = new Color32(0, 0, 0, 255);
        }

        /// <summary>A real PNG of the pixels (rows bottom-up as stored, written top-down).</summary>
        public byte[] EncodeToPNG()
        {
            int bpp = m_alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            for (int y = m_height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_width; x++)
                {
                    Color32 c = m_pixels[y * m_width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
                    if (bpp == 4) raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, m_width); BigEndian(ihdr, 4, m_height);
            ihdr[8] = 8; ihdr[9] = (byte)(m_alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Decodes PNG bytes (8-bit, not interlaced) into the pixels and resizes to the image; JPEG gives its size with blank pixels.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            try
            {
                if (data[0] == 0xFF && data[1] == 0xD8) return LoadJpegSize(data);
                if (data[0] != 137 || data[1] != 80) return false;
                int pos = 8, w = 0, h = 0, type = 0;
                byte[] palette = null, trns = null;
                MemoryStream idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = ReadBigEndian(data, pos);
                    string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int at = pos + 8;
                    if (kind == "IHDR")
                    {
                        w = ReadBigEndian(data, at); h = ReadBigEndian(data, at + 4); type = data[at + 9];
                        if (data[at + 8] != 8 || data[at + 12] != 0) return false;
                    }
                    else if (kind == "PLTE") palette = data.AsSpan(at, len).ToArray();
                    else if (kind == "tRNS") trns = data.AsSpan(at, len).ToArray();
                    else if (kind == "IDAT") idat.Write(data, at, len);
                    else if (kind == "IEND") break;
                    pos = at + len + 4;
                }
                int bpp = type == 6 ? 4 : type == 2 ? 3 : type == 4 ? 2 : 1;
                int stride = w * bpp;
                byte[] rows = new byte[(stride + 1) * h];
                idat.Position = 0;
                using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.ReadExactly(rows);
                Resize(w, h);
                byte[] prev = new byte[stride], cur = new byte[stride];
                for (int y = 0; y < h; y++)
                {
                    int f = rows[y * (stride + 1)];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int v = rows[y * (stride + 1) + 1 + i];
                        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                        v += f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                        cur[i] = (byte)v;
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int o = x * bpp;
                        Color32 px = type == 6 ? new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3])
                            : type == 2 ? new Color32(cur[o], cur[o + 1], cur[o + 2], 255)
                            : type == 4 ? new Color32(cur[o], cur[o], cur[o], cur[o + 1])
                            : type == 3 ? new Color32(palette[cur[o] * 3], palette[cur[o] * 3 + 1], palette[cur[o] * 3 + 2], trns != null && cur[o] < trns.Length ? trns[cur[o]] : (byte)255)
                            : new Color32(cur[o], cur[o], cur[o], 255);
                        m_pixels[(h - 1 - y) * w + x] = px;
                    }
                    byte[] t = prev; prev = cur; cur = t;
                }
                return true;
            }
            catch (Exception) { return false; }
        }

        bool LoadJpegSize(byte[] d)
        {
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                int marker = d[i + 1], len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3) { Resize((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6]); return true; }
                i += 2 + len;
            }
            return false;
        }

        static int ReadBigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
        static void BigEndian(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

        static void Chunk(Stream s, string kind, byte[] body)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
            s.Write(head);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in body) crc = Crc(crc, b);
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>The texture coordinates of the sprite's corners.</summary>
        public Vector2[] uv
        {
            get
            {
                float w = texture != null && texture.width > 0 ? texture.width : 1, h = texture != null && texture.height > 0 ? texture.height : 1;
                return new[] { new Vector2(rect.xMin / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMin / h), new Vector2(rect.xMin / w, rect.yMin / h) };
            }
        }

        /// <summary>
        /// The pivot argument is dropped here, while Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }
}
