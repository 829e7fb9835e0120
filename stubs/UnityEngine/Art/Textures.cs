// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite (Unity engine): blank images that keep their size, the pixels set on them and the image bytes loaded into them; EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps its size and a pixel array that is allocated on first use, or it keeps the
    /// bytes given to LoadImage, whose PNG or JPEG header supplies the size. EncodeToPNG returns a
    /// copy of loaded PNG bytes until a pixel is set; otherwise it builds an 8-bit RGBA PNG through
    /// the Png helper. That helper also computes the CRC-32 that Animator.StringToHash uses. Sprite
    /// keeps its texture, rect, normalized pivot and pixels per unit, after checking that the rect
    /// lies inside the texture.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int w, h;
        protected Texture() { }
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        TextureFormat fmt = TextureFormat.RGBA32;
        Color[] pixels;   // allocated on first use: nothing is drawn, so a screen-sized texture stays cheap
        byte[] encoded;   // the image bytes given to LoadImage, while no pixel is set

        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width; h = height; fmt = textureFormat;
        }

        public TextureFormat format { get { return fmt; } }

        Color[] Pixels { get { return pixels ?? (pixels = new Color[w * h]); } }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < w * h) throw new ArgumentException("SetPixels: the array has " + (colors == null ? 0 : colors.Length) + " colors, the texture needs " + w * h);
            Array.Copy(colors, Pixels, w * h);
            encoded = null;
        }

        public void Apply() { }

        /// <summary>Nothing is drawn, so the pixels read from the screen or the active RenderTexture are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            encoded = null;
            if (pixels == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px >= 0 && py >= 0 && px < w && py < h) pixels[py * w + px] = default(Color);
                }
        }

        /// <summary>Takes the size from a PNG or JPEG header and keeps the bytes; the pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            int iw, ih;
            if (!Png.ReadSize(data, out iw, out ih)) return false;
            w = iw; h = ih; pixels = null;
            encoded = (byte[])data.Clone();
            fmt = TextureFormat.RGBA32;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            if (pixels == null && encoded != null && Png.IsPng(encoded)) return (byte[])encoded.Clone();
            // When no pixel was set, a loaded JPEG gives a blank PNG of its size, because its
            // pixels are not decoded here, whereas Unity encodes the decoded image.
            return Png.Encode(w, h, pixels);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }

        public bool Create() { return true; }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect area;
        Vector2 normalizedPivot;
        float ppu = 100f;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: the texture is null"); return null; }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite { tex = texture, area = rect, normalizedPivot = pivot, ppu = pixelsPerUnit };
        }

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return area; } }
        /// <summary>In pixels from the rect's corner, as in Unity (Create takes it normalized).</summary>
        public Vector2 pivot { get { return new Vector2(normalizedPivot.x * area.width, normalizedPivot.y * area.height); } }
        public float pixelsPerUnit { get { return ppu; } }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>PNG writing (zlib through System.IO.Compression) and PNG/JPEG header reading.</summary>
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] table;

        internal static uint Crc32(byte[] data, int offset, int count, uint crc = 0xFFFFFFFFu)
        {
            if (table == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                table = t;
            }
            for (int i = offset; i < offset + count; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        internal static bool IsPng(byte[] d)
        {
            if (d == null || d.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return false;
            return d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R';
        }

        static int BigEndian(byte[] d, int i, int bytes)
        {
            int v = 0;
            for (int k = 0; k < bytes; k++) v = (v << 8) | d[i + k];
            return v;
        }

        internal static bool ReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (IsPng(d)) { width = BigEndian(d, 16, 4); height = BigEndian(d, 20, 4); return width > 0 && height > 0; }
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte marker = d[i + 1];
                if (marker == 0xFF || marker == 0x01 || marker >= 0xD0 && marker <= 0xD9) { i += 2; continue; }
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(d, i + 5, 2); width = BigEndian(d, i + 7, 2);
                    return width > 0 && height > 0;
                }
                i += 2 + BigEndian(d, i + 2, 2);
            }
            return false;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length,
                (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(data, 0, data.Length, Crc32(head, 4, 4)) ^ 0xFFFFFFFFu;
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }

        /// <summary>An 8-bit RGBA PNG; pixels run from the bottom row up as in Unity (null: blank).</summary>
        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            width = Math.Max(width, 1); height = Math.Max(height, 1);
            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, 8);
            byte[] ihdr = { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
                (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 };
            Chunk(png, "IHDR", ihdr);
            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    if (pixels != null && pixels.Length >= width * height)
                        for (int x = 0; x < width; x++)
                        {
                            Color32 c = pixels[y * width + x];
                            int o = 1 + x * 4;
                            row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a;
                        }
                    z.Write(row, 0, row.Length);
                }
            }
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
    }
}
