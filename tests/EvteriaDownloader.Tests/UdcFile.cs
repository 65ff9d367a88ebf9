/*
 * Builds test inputs in the compressed download-project format. Write lays down a fixed header of
 * section offsets, then the communication settings, application, OS, palette, fonts and images
 * sections and the approved ids, and compresses the whole buffer with Xceed before writing it to
 * disk. Each offset is the previous one plus that section's length, so the sections sit back to
 * back. CommSettings and EnhancedApp build the byte arrays that Write takes as its commSettings
 * and app sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xceed.Compression.Formats;

namespace EvteriaDownloader.Tests
{
    /// <summary>Writes a v101/v102 download project (.udc) with the header layout Global.ConfigUDT reads.</summary>
    internal static class UdcFile
    {
        public static string Write(string path, byte version, byte plcType, byte[] commSettings, byte[] app,
            uint[] approvedIds, byte burnApp = 0, byte withUpload = 0, byte[] os = null, byte[] palette = null, byte[] fonts = null, byte[] images = null)
        {
            // The header fields add up as follows: 8 for the leading int, two bytes and short; 8
            // for the comm and app offsets; 24 for the OS, Boot and FPGA offset pairs; 12 for the
            // palette, fonts and images offsets; 6 flag bytes; 24 version bytes; and 1792 name
            // bytes. That is 1874 in all, and v102 adds a short and an int, giving 1880.
            int headerSize = version > 101 ? 1880 : 1874;
            os = os ?? new byte[0]; palette = palette ?? new byte[0]; fonts = fonts ?? new byte[0]; images = images ?? new byte[0];
            // For example, a v101 file with 16 bytes of settings and a 40-byte app gives appOffset
            // 1890 and osOffset 1930. Boot and FPGA both point at endOffset and hold no bytes.
            int commOffset = headerSize, appOffset = commOffset + commSettings.Length, osOffset = appOffset + app.Length,
                endOffset = osOffset + os.Length, fontsOffset = endOffset + palette.Length, imagesOffset = fontsOffset + fonts.Length,
                plcsOffset = imagesOffset + images.Length;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // BinaryWriter writes little-endian, and the bare 0 literals are 4-byte ints.
            w.Write(0); w.Write(version); w.Write(plcType); w.Write((short)0);
            w.Write(commOffset); w.Write(appOffset);
            w.Write(osOffset); w.Write(0);               // OS offset, CRC
            w.Write(endOffset); w.Write(0);              // Boot
            w.Write(endOffset); w.Write(0);              // FPGA
            w.Write(endOffset); w.Write(fontsOffset); w.Write(imagesOffset); // palette, fonts, images
            w.Write(new byte[] { 0, 0, burnApp, withUpload, 0, 0 }); // SyncRtc .. PlcCmd
            w.Write(new byte[24]);                       // four versions
            w.Write(new byte[7 * 256]);                  // file names
            // These 6 bytes are what headerSize adds for v102, so the two conditions must stay in
            // step.
            if (version > 101) { w.Write((short)0); w.Write(plcsOffset); }
            w.Write(commSettings);
            w.Write(app);
            w.Write(os); w.Write(palette); w.Write(fonts); w.Write(images);
            // The approved ids begin at plcsOffset, 4 bytes each.
            foreach (uint id in approvedIds)
                w.Write(id);
            File.WriteAllBytes(path, XceedCompressedStreamEx.Compress(ms.ToArray()));
            return path;
        }

        /// <summary>The 16-byte fixed part of the communication settings, optionally with a favourites bank.</summary>
        public static byte[] CommSettings(int baudRate, int timeOut, short favId, byte retries, byte comPort, byte connType,
            byte networkId, params string[][] favourites)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // These fields come to 4 + 4 + 2 + 2 + 4 = 16 bytes.
            w.Write(baudRate); w.Write(timeOut); w.Write((short)0); w.Write(favId);
            w.Write(new[] { retries, comPort, connType, networkId });
            if (favourites.Length > 0)
            {
                // The bank is zero-filled apart from the two ints written at byte 132 and byte
                // 136.
                var bank = new byte[140];
                BitConverter.GetBytes(favourites.Length + 1).CopyTo(bank, 132); // the local IP row is counted too
                BitConverter.GetBytes(6).CopyTo(bank, 136);
                w.Write(bank);
                w.Write(Encoding.ASCII.GetBytes("IP Address\0Protocol\0Port Number\0PLC Name\0ID\0"));
                foreach (string[] record in favourites)
                    w.Write(Encoding.ASCII.GetBytes(string.Join("\0", record) + "\0"));
            }
            return ms.ToArray();
        }

        /// <summary>
        /// An Enhanced (V130 ...) application, offsets version 0: a DLU chain of the given blocks
        /// (address, data), then VLP data.
        /// </summary>
        public static byte[] EnhancedApp(IList<KeyValuePair<int, byte[]>> dluBlocks, byte[] vlp)
        {
            var dlus = new List<byte>();
            foreach (var block in dluBlocks)
            {
                // Each entry is a length, an address, then the data. The length counts the address
                // and data but not itself, so a 10-byte block gives 14 and takes 18 bytes in the
                // chain.
                dlus.AddRange(BitConverter.GetBytes(block.Value.Length + 4));
                dlus.AddRange(BitConverter.GetBytes(block.Key));
                dlus.AddRange(block.Value);
            }
            // The chain is prefixed with its total size, this prefix included: one 10-byte block
            // gives 22.
            dlus.InsertRange(0, BitConverter.GetBytes(dlus.Count + 4));
            // The four int offsets take the first 16 bytes. With the 22-byte chain, end is 38, and
            // the last three offsets all point at the VLP data.
            int dluOffset = 16, end = dluOffset + dlus.Count;
            return new[] { dluOffset, end, end, end }.SelectMany(BitConverter.GetBytes)
                .Concat(dlus).Concat(vlp).ToArray();
        }
    }
}
