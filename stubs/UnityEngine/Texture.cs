// Part of the plain stand-in for Unity's engine API (not Unity's code): textures with real pixels, sprites.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8,
        RGB24,
        ARGB32
    }

    public enum TextureWrapMode
    {
        Clamp
    }

    public enum FilterMode
    {
        Bilinear
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;

        internal Texture()
        {
        }

        public int width => w;

        public int height => h;

        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; }
    }

    // Pixels are kept as bytes, row-major from the bottom-left (y = 0 is the bottom row), as Unity's RGBA32 keeps them.
    public sealed class Texture2D : Texture
    {
        internal Color32[] pixels;
        bool compressed;

        /// <summary>
        /// format and mipChain are ignored and every texture holds RGBA bytes; Unity keeps the
        /// format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color32[w * h];
            Array.Fill(pixels, new Color32 { r = 204, g = 204, b = 204, a = 204 });
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null || img.Width <= 0 || img.Height <= 0)
            {
                return false;
            }
            w = img.Width;
            h = img.Height;
            pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, src += 4)
                {
                    pixels[y * w + x] = new Color32 { r = img.Data[src], g = img.Data[src + 1], b = img.Data[src + 2], a = img.Data[src + 3] };
                }
            }
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0)
            {
                return new Color(0, 0, 0, 0);
            }
            return ToColor(pixels[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)]);
        }

        public Color[] GetPixels()
        {
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = ToColor(pixels[i]);
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            // An array of the wrong length is copied as far as it fits, where Unity rejects any
            // length but width × height.
            for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++)
            {
                Color c = colors[i];
                pixels[i] = new Color32 { r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b), a = ToByte(c.a) };
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            if (compressed)
            {
                Debug.LogError("Unsupported texture format - needs to be ARGB32, RGBA32, RGB24 or Alpha8");
                return;
            }
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        /// <summary>
        /// Unity uploads changed pixels to the GPU here; this stub uploads nothing.
        /// </summary>
        public void Apply()
        {
        }

        // Unity copies the source rectangle of the screen into the texture at destX, destY. The stand-in has no
        // renderer, so the screen it reads is never drawn on: the rectangle comes back opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = Math.Max(0, destY); y < Math.Min(h, destY + (int)source.height); y++)
            {
                for (int x = Math.Max(0, destX); x < Math.Min(w, destX + (int)source.width); x++)
                {
                    pixels[y * w + x] = new Color32 { a = 255 };
                }
            }
        }

        // Unity turns the texture into a compressed format; SetPixels32 on it then fails with an error
        public void Compress(bool highQuality)
        {
            compressed = true;
        }

        // PNG, 8-bit RGBA, rows unfiltered.
        public byte[] EncodeToPNG()
        {
            MemoryStream rows = new MemoryStream();
            using (ZLibStream z = new ZLibStream(rows, CompressionLevel.Optimal, true))
            {
                for (int y = h - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        z.Write(new[] { c.r, c.g, c.b, c.a });
                    }
                }
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, w);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
            header[8] = 8;
            header[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            PngChunk(png, "IHDR", header);
            PngChunk(png, "IDAT", rows.ToArray());
            PngChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PngChunk(MemoryStream png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            byte[] n = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
            png.Write(n);
            png.Write(body);
            BinaryPrimitives.WriteUInt32BigEndian(n, ~crc);
            png.Write(n);
        }

        static Color ToColor(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        static byte ToByte(float v)
        {
            return (byte)Math.Round(Mathf.Clamp01(v) * 255f);
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;

        Sprite()
        {
        }

        public Texture2D texture => tex;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored; a Unity sprite shows only that part of the texture,
            // placed by that pivot.
            return new Sprite { tex = texture, name = texture != null ? texture.name : "" };
        }
    }
}
