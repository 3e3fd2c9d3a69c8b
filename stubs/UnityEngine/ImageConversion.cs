// Stand-in for the Unity engine: ImageConversion (PNG encode and decode of 8-bit images through zlib).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
namespace UnityEngine
{
    public static class ImageConversion
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = tex.pixels[y * w + x];
                        row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            try
            {
                if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Signature)) return false;
                int w = 0, h = 0, depth = 0, type = -1, interlace = 0, pos = 8;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = RBE(data, pos);
                    string name = Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (len < 0 || pos + 12 + len > data.Length) return false;
                    if (Crc32.Compute(data, pos + 4, len + 4) != (uint)RBE(data, pos + 8 + len)) return false;
                    if (name == "IHDR") { w = RBE(data, pos + 8); h = RBE(data, pos + 12); depth = data[pos + 16]; type = data[pos + 17]; interlace = data[pos + 20]; }
                    else if (name == "IDAT") idat.Write(data, pos + 8, len);
                    else if (name == "IEND") break;
                    pos += 12 + len;
                }
                int ch = type switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
                if (ch == 0 || depth != 8 || interlace != 0 || w <= 0 || h <= 0 || (long)w * h > 1 << 26) return false;
                int stride = w * ch;
                var img = new byte[stride * h];
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    var prev = new byte[stride];
                    var line = new byte[stride + 1];
                    for (int y = 0; y < h; y++)
                    {
                        z.ReadExactly(line, 0, line.Length);
                        Unfilter(line[0], line, prev, ch);
                        Buffer.BlockCopy(line, 1, img, y * stride, stride);
                        Buffer.BlockCopy(line, 1, prev, 0, stride);
                    }
                }
                tex.Reinit(w, h, type == 4 || type == 6 ? TextureFormat.RGBA32 : TextureFormat.RGB24);
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        int i = y * stride + x * ch;
                        byte r = img[i], g = ch >= 3 ? img[i + 1] : r, b = ch >= 3 ? img[i + 2] : r;
                        byte a = ch == 4 ? img[i + 3] : ch == 2 ? img[i + 1] : (byte)255;
                        tex.pixels[(h - 1 - y) * w + x] = new Color32(r, g, b, a);
                    }
                return true;
            }
            catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException || e is IndexOutOfRangeException)
            {
                return false;
            }
        }

        static void Unfilter(int filter, byte[] line, byte[] prev, int bpp)
        {
            for (int i = 1; i < line.Length; i++)
            {
                int a = i > bpp ? line[i - bpp] : 0, b = prev[i - 1], c = i > bpp ? prev[i - 1 - bpp] : 0;
                int add = filter switch
                {
                    0 => 0, 1 => a, 2 => b, 3 => (a + b) >> 1,
                    4 => Paeth(a, b, c),
                    _ => throw new InvalidDataException("bad PNG filter")
                };
                line[i] = (byte)(line[i] + add);
            }
        }
        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
        static void BE(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
        static int RBE(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];
        static void Chunk(Stream s, string type, byte[] body)
        {
            var buf = new byte[12 + body.Length];
            BE(buf, 0, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            Buffer.BlockCopy(body, 0, buf, 8, body.Length);
            BE(buf, 8 + body.Length, (int)Crc32.Compute(buf, 4, body.Length + 4));
            s.Write(buf, 0, buf.Length);
        }
    }

    internal static class Crc32
    {
        static readonly uint[] table = new uint[256];
        static Crc32()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
        }
        public static uint Compute(byte[] d, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = table[(c ^ d[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
