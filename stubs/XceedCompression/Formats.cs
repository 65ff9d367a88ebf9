// Stand-in for Xceed.Compression.Formats (commercial library, not served on NuGet): the members
// 013 calls. Compress/Decompress use Deflate; the password is ignored, so this does not read
// archives written by the real library. CalculateCrc32 is the standard CRC-32 (reflected 0xEDB88320).
using System.IO;
using System.IO.Compression;

namespace Xceed.Compression.Formats
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public static class XceedCompressedStreamEx
    {
        public static byte[] Compress(byte[] buffer)
        {
            var output = new MemoryStream();
            using (var deflate = new DeflateStream(output, CompressionMode.Compress))
                deflate.Write(buffer, 0, buffer.Length);
            return output.ToArray();
        }

        public static byte[] Decompress(byte[] buffer)
        {
            var output = new MemoryStream();
            using (var deflate = new DeflateStream(new MemoryStream(buffer), CompressionMode.Decompress))
                deflate.CopyTo(output);
            return output.ToArray();
        }

        public static byte[] Decompress(byte[] buffer, string password)
        {
            return Decompress(buffer);
        }
    }

    public static class ChecksumStream
    {
        /// <summary>CRC-32 of count bytes from offset, continuing from previousCrc (0 to start).</summary>
        public static uint CalculateCrc32(byte[] buffer, int offset, int count, int previousCrc)
        {
            uint crc = ~(uint)previousCrc;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}
