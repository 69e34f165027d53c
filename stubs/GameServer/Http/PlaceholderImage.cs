// Stand-in for the game's servers, written for this build: the blank placeholder image served for head-image (face) URLs.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// A tiny blank PNG (2x2, light grey, RGB) built here in code: zlib-compressed scanlines, chunk CRCs computed.
    /// Unity's Texture2D.LoadImage takes PNG as well as JPEG, so it also stands for the ".jpg" face URLs.
    /// </summary>
    public static class PlaceholderImage
    {
        public const int Size = 2;
        const byte Grey = 0xC0;

        static readonly Lazy<byte[]> s_png = new Lazy<byte[]>(() => BuildPng(Size, Size, Grey));

        /// <summary>The PNG bytes (the same array each time: do not change it).</summary>
        public static byte[] Png => s_png.Value;

        public static byte[] BuildPng(int width, int height, byte grey)
        {
            // Each scanline: filter byte 0, then RGB per pixel.
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width * 3; x++) raw.WriteByte(grey);
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
                z.Write(raw.ToArray());

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new MemoryStream();
            WriteBigEndian(header, (uint)width);
            WriteBigEndian(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });   // 8 bits, truecolour, deflate, no filter method, no interlace
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteBigEndian(png, (uint)data.Length);
            png.Write(typeBytes);
            png.Write(data);
            uint crc = Crc32(typeBytes, 0xFFFFFFFFu);
            crc = Crc32(data, crc);
            WriteBigEndian(png, crc ^ 0xFFFFFFFFu);
        }

        static void WriteBigEndian(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        /// <summary>The CRC-32 of PNG chunks (polynomial 0xEDB88320), continued from <paramref name="crc"/>.</summary>
        static uint Crc32(byte[] data, uint crc)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }
}
