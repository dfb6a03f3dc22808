// Stand-in for PowerPoint's interop: writes the blank white PNG that Slide.Export produces here.
using System;
using System.IO;
using System.IO.Compression;

namespace Microsoft.Office.Interop.PowerPoint
{
    static class Png
    {
        public static void WriteWhite(Stream output, int width, int height)
        {
            output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width);
            BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; // bit depth; colour type 2 (RGB) at [9], the rest 0
            ihdr[9] = 2;
            Chunk(output, "IHDR", ihdr);

            var row = new byte[1 + 3 * width]; // filter byte 0, then white pixels
            for (int i = 1; i < row.Length; i++) row[i] = 0xFF;
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
            uint a = 1, b = 0; // Adler-32 of the raw rows
            using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
                for (int y = 0; y < height; y++)
                {
                    deflate.Write(row, 0, row.Length);
                    foreach (byte x in row) { a = (a + x) % 65521; b = (b + a) % 65521; }
                }
            var adler = new byte[4];
            BigEndian(adler, 0, (b << 16) | a);
            zlib.Write(adler, 0, 4);
            Chunk(output, "IDAT", zlib.ToArray());
            Chunk(output, "IEND", new byte[0]);
        }

        static void Chunk(Stream output, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte x in data) crc = Crc(crc, x);
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            output.Write(head, 0, 8);
            output.Write(data, 0, data.Length);
            output.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte x)
        {
            crc ^= x;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }

        static void BigEndian(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24); buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8); buffer[at + 3] = (byte)value;
        }
    }
}
