/*
 * Decodes a project's binary configuration header and communication-settings block, turns those
 * settings into a serial or Ethernet channel, and supplies compression, CRC and model-name
 * helpers. ConfigUDT and CommSettings each decode their own byte array with a fresh little-endian
 * BinaryReader. The CommSettings they produce, including the favourites parsed from its optional
 * bank, is what GetChannelFromCommSettings turns into a link. Each decompression helper sets the
 * Xceed licence key before decompressing, and the variant forms first drop a 12-byte prefix. The
 * enums and structs describe the flash, compiler and download states used by the downloaders.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using Xceed.Compression.Formats;

using Evteria.ComDriver;

namespace Evteria.Downloader.Downloaders
{
    internal enum PlcStartMode
    {
        Other,
        OS,
        Boot,
        PreBootFull,
        PreBootHalf,
        Mdb,
    }

    public static class Global
    {
        #region Plc's relate structurs & enum

        /// <summary>
        /// program flash structure
        /// </summary>
        public class ConfigUDT
        {
            public int Crc;
            public byte Version;
            public byte PlcType;
            public int CommSettingsOffset;
            public int AppOffset;
            public int OsOffset;
            public int OsCrc;
            public int BootOffset;
            public int BootCrc;
            public int FpgaOffset;
            public int FpgaCrc;
            public int PaletteOffset;
            public int FontsOffset;
            public int ImagesOffset;
            public byte SyncRtc;
            public byte DoNotSetComm;
            public byte BurnApp;
            public byte WithUpload;
            public byte UserPrompt;
            public byte PlcCmd;
            public tyVersion FpgaVersion;
            public tyVersion BootVersion;
            public tyVersion OsVersion;
            public tyVersion FontsVersion;
            /// <summary>
            /// The //256 notes give the fixed byte width each name takes in the header; the whole
            /// width is decoded and nothing trims it, so any NUL padding stays inside these
            /// strings.
            /// </summary>
            public string AppName;//256
            public string OsName;//256
            public string BootName;//256
            public string FpgaName;//256
            public string FontsName;//256
            public string DTName;//256
            public string OperandsName;//256
            /// <summary>
            /// Filled only when Version is above 101; otherwise SetBytes leaves it untouched, so it
            /// is 0 on a new object but keeps an earlier value when SetBytes is called again.
            /// </summary>
            public int PLCsOffset;

            /// <summary>
            /// Parses at once, so a too-short array throws here from the first integer read that
            /// runs past the end.
            /// </summary>
            public ConfigUDT(byte[] binData)
            {
                SetBytes(binData);
            }

            /// <summary>
            /// Leaves every field at its default, for a caller that assigns fields or calls
            /// SetBytes later.
            /// </summary>
            public ConfigUDT()
            {
            }

            /// <summary>
            /// Field positions come only from the order of the reads, so inserting, removing or
            /// reordering one read shifts every later field. Integer reads throw
            /// EndOfStreamException on a short array, while ReadBytes just returns fewer bytes.
            /// </summary>
            public void SetBytes(byte[] binData)
            {
                var str = new BinaryReader(new MemoryStream(binData));
                Crc = str.ReadInt32();
                Version = str.ReadByte();
                PlcType = str.ReadByte();
                // These two skipped bytes keep the following integers at offset 8 (4 CRC + 1
                // version + 1 type + 2).
                str.ReadByte();
                str.ReadByte();
                CommSettingsOffset = str.ReadInt32();
                AppOffset = str.ReadInt32();
                OsOffset = str.ReadInt32();
                OsCrc = str.ReadInt32();
                BootOffset = str.ReadInt32();
                BootCrc = str.ReadInt32();
                FpgaOffset= str.ReadInt32();
                FpgaCrc = str.ReadInt32();
                PaletteOffset = str.ReadInt32();
                FontsOffset = str.ReadInt32();
                ImagesOffset = str.ReadInt32(); //48
                // The six flag bytes start at offset 52, right after the four bytes of
                // ImagesOffset at 48.
                SyncRtc = str.ReadByte();
                DoNotSetComm = str.ReadByte();
                BurnApp = str.ReadByte();
                WithUpload = str.ReadByte();
                UserPrompt = str.ReadByte();
                PlcCmd = str.ReadByte();
                // Each version part is stored as 16 bits and widened into tyVersion's int fields;
                // four versions of three parts take 24 bytes, ending at offset 82.
                FpgaVersion.Major = str.ReadInt16();
                FpgaVersion.Minor = str.ReadInt16();
                FpgaVersion.BuildNum = str.ReadInt16();
                BootVersion.Major = str.ReadInt16();
                BootVersion.Minor = str.ReadInt16();
                BootVersion.BuildNum = str.ReadInt16();
                OsVersion.Major = str.ReadInt16();
                OsVersion.Minor = str.ReadInt16();
                OsVersion.BuildNum = str.ReadInt16();
                FontsVersion.Major = str.ReadInt16();
                FontsVersion.Minor = str.ReadInt16();
                FontsVersion.BuildNum = str.ReadInt16();
                // Seven 256-byte ASCII blocks run from offset 82 to 1874.
                AppName = Encoding.ASCII.GetString(str.ReadBytes(256));
                OsName = Encoding.ASCII.GetString(str.ReadBytes(256));
                BootName = Encoding.ASCII.GetString(str.ReadBytes(256));
                FpgaName = Encoding.ASCII.GetString(str.ReadBytes(256));
                FontsName = Encoding.ASCII.GetString(str.ReadBytes(256));
                DTName = Encoding.ASCII.GetString(str.ReadBytes(256));
                OperandsName = Encoding.ASCII.GetString(str.ReadBytes(256));
                // A header with Version above 101 carries two more skipped bytes and then
                // PLCsOffset at offset 1876, for 1880 bytes in all.
                if (Version > 101)
                {
                    str.ReadByte();
                    str.ReadByte();
                    PLCsOffset = str.ReadInt32();
                }
            }
        }

        /// <summary>
        /// Holds a fixed 16-byte part, optionally followed by a bank of NUL-separated text records
        /// that SetBytes turns into Favorites.
        /// </summary>
        public class CommSettings
        {
            public int BaudRate;
            public int TimeOut;
            public short EthLocPort;
            public short EthFavID;
            public byte Retries;
            public byte CommPort;
            public byte ConnType;
            public byte NetworkID;
            public List<FavoritesRecord> Favorites;

            public CommSettings(byte[] binData)
            {
                SetBytes(binData);
            }

            /// <summary>
            /// Builds the settings from values without any parsing; the favourites list is stored
            /// as the same reference that was passed in.
            /// </summary>
            internal CommSettings(int baudrate, int timeout, short ethLocPort, short ethFavId, byte retires,
                byte comPort, byte connType, byte netWorkID, List<FavoritesRecord> favorites)
            {
                BaudRate = baudrate;
                TimeOut = timeout;
                EthLocPort = ethLocPort;
                EthFavID = ethFavId;
                Retries = retires;
                CommPort = comPort;
                ConnType = connType;
                NetworkID = netWorkID;
                Favorites = favorites;
            }

            /// <summary>
            /// The fixed part is 4 + 4 + 2 + 2 + 4×1 = 16 bytes. Favorites is replaced by a new
            /// list on every call, so earlier entries are dropped even when no bank follows.
            /// </summary>
            public void SetBytes(byte[] binData)
            {
                var str = new BinaryReader(new MemoryStream(binData));
                Favorites = new List<FavoritesRecord>();
                BaudRate = str.ReadInt32();
                TimeOut = str.ReadInt32();
                EthLocPort = str.ReadInt16();
                EthFavID = str.ReadInt16();
                Retries = str.ReadByte();
                CommPort = str.ReadByte();
                ConnType = str.ReadByte();
                NetworkID = str.ReadByte();
                if (binData.Length > 16) // the bank include IP addresses
                {
                    // The bank is everything after the fixed 16 bytes.
                    byte[] sourseBank = str.ReadBytes(binData.Length - 16);
                    // The title row is 44 characters of NUL-terminated column headings; record
                    // text is taken to start right after it.
                    string IPheaderTitles = "IP Address\0Protocol\0Port Number\0PLC Name\0ID\0";
                    int ipBankIndex = Extension.IndexOf(sourseBank, IPheaderTitles);
                    ipBankIndex = ipBankIndex + IPheaderTitles.Length;
                    if ((sourseBank.Length - ipBankIndex) > 0)
                    {
                        // The record count and field count come from fixed bank positions 132 and
                        // 136, whatever the position of the title row, and are read in machine
                        // byte order; a bank shorter than 140 bytes makes BitConverter throw.
                        int SizeRecord = BitConverter.ToInt32(sourseBank, 132);
                        SizeRecord = SizeRecord - 1;  //minus 1 beacuse we don't dispaly local IP
                        int fieldCount = BitConverter.ToInt32(sourseBank, 136);
                        // Requires exactly six fields per record. A stored count of 1 gives
                        // SizeRecord 0, so Take keeps no tokens and no favourites are added.
                        if (SizeRecord >= 0 && fieldCount == 6)
                        {
                            // Splitting on NUL turns each field into one token. Example: a stored
                            // count of 3 gives SizeRecord 2, so 12 tokens are kept and records
                            // start at i = 0 and i = 6.
                            string[] sourseBankData = System.Text.Encoding.ASCII.GetString(sourseBank, ipBankIndex, (sourseBank.Length - ipBankIndex)).Split('\0');
                            sourseBankData = sourseBankData.Take(SizeRecord * fieldCount).ToArray();
                            if (sourseBankData.Count() > 0)
                            {
                                // Within each record, token i is skipped, i+1 is the IP address,
                                // i+2 the protocol, i+3 the port, i+4 the PLC name and i+5 the ID;
                                // a failed TryParse leaves the value at 0.
                                for (int i = 0; i < sourseBankData.Count(); i = i + fieldCount)
                                {
                                    FavoritesRecord tmpfav = new FavoritesRecord();
                                    tmpfav.IpAddress = sourseBankData[i + 1];
                                    int protocol = 0; int.TryParse(sourseBankData[i + 2], out protocol);
                                    int port = 0; int.TryParse(sourseBankData[i + 3], out port);
                                    int favID = 0; int.TryParse(sourseBankData[i + 5], out favID);
                                    tmpfav.Port = port;
                                    tmpfav.Protocol = (EthProtocol)protocol;
                                    tmpfav.PlcName = sourseBankData[i + 4];
                                    tmpfav.FavoritesID = favID;
                                    Favorites.Add(tmpfav);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reports only the fixed 16-byte part, never the length of the bank.
            /// </summary>
            public int Size => 16;
        }

        /// <summary>
        /// One parsed favourite; GetChannelFromCommSettings selects it by matching FavoritesID
        /// against EthFavID.
        /// </summary>
        public class FavoritesRecord
        {
            public string IpAddress;

            public EthProtocol Protocol;

            public int Port;

            public string PlcName;

            public int FavoritesID;
        }

        /// <summary>
        /// for enhance device.
        /// </summary>
        public enum EnhanchedPlcsAddresses
        {
            FlashBoot,
            FlashExtraOs,
            FlashPalette,
            FlashHeader,
            FlashFonts,
            FlashDlus,
            FlashVlp,
            FlashImages,
            FlashSpare,
            FlashLog,
            SRamDataTable,
            SRamDataTableSpare,
            SRamDlu,
            SRamExtraOs,
            SRamEthernet,
            SRamFonts,
            SRamImages,
            ArraySize,
            FlashWebServerData,
        }

        /// <summary>
        /// for win ce
        /// </summary>
        public enum eFlashStatus
        {
            Idle = 0,
            NotActive = 0,
            Erasing = 1,
            Programing = 2,
            /// <summary>
            /// Flash_Error and Error share the value 3, so both names stand for the same status.
            /// </summary>
            Flash_Error = 3,
            Error = 3
        }
        public enum FlashStatusRunStop
        {
            /// <summary>
            /// The values are the character codes of the letters, so Run is 82 and Stop is 83.
            /// </summary>
            Run = 'R',
            Stop = 'S'
        }
        public enum MemoryStatus
        {
            /// <summary>
            /// These values are also character codes, e.g. Idle is 73.
            /// </summary>
            Idle = 'I',
            Writing = 'W',
            Erasing = 'E',
            Copying = 'C',
            NewPassword = 'P',
            SubTopic = 'S',
            Repair = 'R'
        }

        /// <summary>
        /// The fields are internal, so only code in this assembly can set them.
        /// </summary>
        public struct FlashStatus
        {
            internal FlashStatusRunStop FlashRunStop;
            internal eFlashStatus eFlashStatus;
            internal MemoryStatus MemoryStatus;
            internal int CurrentAddress;
            internal byte SectorNumber;
            internal int SectorSize;
            internal CompilerStatus CompilerStatus;
            internal CompilerError CompilerError;
            internal bool DownloadEnded;
            internal byte[] ValidBitmap;
            internal bool AllFlashValid;
        }
        /// <summary>
        /// PlcTypeToString gives each member a display name.
        /// </summary>
        public enum Plc_Type
        {
            M90_JAZZ,
            V120_12,
            V120_22,
            V2XX,
            VColor_290_570,
            V130,
            V350,
            EX_RC1,
            V1040,
            V1210,
            EXF_RC15,
            SM35_J,
            SM43_J,
            V430_J,
            SM70_J,
            SM70_OEM,
            V700,
            SX43_J
        }

        public enum CompilerStatus
        {
            Ready = 0,
            Burning = 1,
            Compiling = 2,
            Error = -1
        }
        public enum CompilerError
        {
            NoError = 0,
            TokenUndefined = 3,
            PlcOverFlow = 4,
            UnknownStep = 5,
            TokenOverFlow = 6,
            FlashError = 7,
            InvlalidData = 8,
            TokenUnderFlow = 9,
        }
        public enum Plc_Cmd
        {
            Nothing = 0,
            Run = 1,
            Reset = 2,
            Init = 3
        }
        /// <summary>
        /// Members are separate bits that can be combined, e.g. RegularDownload | WithUploadData is
        /// 0x05; Undefines sets no bit.
        /// </summary>
        [Flags]
        public enum DownloadFlags
        {
            Undefines = 0x00,
            RegularDownload = 0x01,
            WithDLUsBackup = 0x02,
            WithUploadData = 0x04,
            // Downloader sets the two bits under these names and EnhancedPlcDownloader reads them
            // under the short ones.
            BurnApplication = WithDLUsBackup,
            Burn = WithDLUsBackup,
            UpdateDownload = WithUploadData,
            Vlp = WithUploadData,
        }
        public enum FlashStatusOptions
        {
            Idle = 0x00,
            KeepWaiting = 0x01
        }

        /// <summary>
        /// This is separate from Evteria.ComDriver.EthProtocol; GetChannelFromCommSettings maps one
        /// onto the other.
        /// </summary>
        public enum EthProtocol
        {
            TCP,
            UDP
        }
        #endregion Plc's relate structurs & enum

        /// <summary>
        /// Copying this struct copies its byte, so a bit set through a copy leaves the original
        /// unchanged.
        /// </summary>
        internal struct ByteBits
        {
            private byte bits;

            public ByteBits(byte initialBitValue)
            {
                this.bits = initialBitValue;
            }
            /// <summary>
            /// The index counts from the least significant bit. Example: bits 0b0101 gives true for
            /// index 2, and setting index 0 to false leaves 0b0100. Only indexes 0 to 7 reach the
            /// stored byte.
            /// </summary>
            public bool this[int index]
            {
                get
                {
                    return ((bits & (1 << index)) != 0);
                }
                set
                {
                    if (value)
                    {
                        bits = (byte)(bits | (1 << index));
                    }
                    else
                    {
                        bits = (byte)(bits & ~(1 << index));
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the order of UTF-16 chars, e.g. "abc" becomes "cba"; a null argument throws.
        /// </summary>
        internal static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        internal static byte[] CompressData(byte[] src)
        {
            return XceedCompressedStreamEx.Compress(src);
        }

        /// <summary>
        /// The licence key is set on the static Licenser before every decompression, so no method
        /// relies on another having run first.
        /// </summary>
        internal static byte[] UnCompressData(byte[] src)
        {
            Xceed.Compression.Formats.Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";
            return XceedCompressedStreamEx.Decompress(src);
        }

        /// <summary>
        /// Drops a 12-byte prefix before decompressing. A source of exactly 12 bytes gives an empty
        /// input, and a shorter one throws OverflowException from the negative array size.
        /// </summary>
        internal static byte[] UnCompressVarianData(byte[] src)
        {
            Xceed.Compression.Formats.Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";
            var tmpSrc = new byte[src.Length - 12];
            Array.Copy(src, 12, tmpSrc, 0, tmpSrc.Length);
            return XceedCompressedStreamEx.Decompress(tmpSrc);
        }

        /// <summary>
        /// Same as the one-argument form, but passes a password to the decompressor.
        /// </summary>
        internal static byte[] UnCompressData(byte[] src, string password)
        {
            Xceed.Compression.Formats.Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";
            return XceedCompressedStreamEx.Decompress(src, password);
        }
        /// <summary>
        /// After dropping the 12-byte prefix and decompressing, the first 4 bytes are split off as
        /// Crc in machine byte order. Example: 100 decompressed bytes give a Crc from bytes 0–3 and
        /// a returned array of 96 bytes. The CRC is handed to the caller, not checked here.
        /// </summary>
        internal static byte[] UnCompressVariantData(byte[] src, string password, out int Crc)
        {
            Xceed.Compression.Formats.Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";
            var tmpSrc = new byte[src.Length - 12];
            Array.Copy(src, 12, tmpSrc, 0, tmpSrc.Length);
            var dec = XceedCompressedStreamEx.Decompress(tmpSrc, password);
            Crc = BitConverter.ToInt32(dec, 0);
            var decNoCrc = new byte[dec.Length - 4];
            Array.Copy(dec, 4, decNoCrc, 0, decNoCrc.Length);
            return decNoCrc;
        }

        /// <summary>
        /// Runs CRC-32 over the whole array with initial value 0, then casts the unsigned result to
        /// Int32, so in the default unchecked context values above int.MaxValue come out negative.
        /// </summary>
        internal static Int32 CalcCrc(byte[] src)
        {
            return (Int32)ChecksumStream.CalculateCrc32(src, 0, src.Length, 0);
        }

        /// <summary>
        /// Every Plc_Type member has a case, so the empty string is returned only for integer
        /// values cast to the enum that match no member.
        /// </summary>
        internal static string PlcTypeToString(Plc_Type plcType)
        {
            string str;
            switch (plcType)
            {
                case Plc_Type.M90_JAZZ:
                    {
                        str = "M90, M91, Jazz";
                        break;
                    }
                case Plc_Type.V120_12:
                    {
                        str = "V120-12";
                        break;
                    }
                case Plc_Type.V120_22:
                    {
                        str = "V120-22";
                        break;
                    }
                case Plc_Type.V2XX:
                    {
                        str = "V2XX";
                        break;
                    }
                case Plc_Type.VColor_290_570:
                    {
                        str = "V570, V290-Color";
                        break;
                    }
                case Plc_Type.V130:
                    {
                        str = "V130-33";
                        break;
                    }
                case Plc_Type.V350:
                    {
                        str = "V350-35";
                        break;
                    }
                case Plc_Type.V430_J:
                    {
                        str = "V430-J";
                        break;
                    }
                case Plc_Type.EX_RC1:
                    {
                        str = "EX-RC1";
                        break;
                    }
                case Plc_Type.V1040:
                    {
                        str = "V1040";
                        break;
                    }
                case Plc_Type.V1210:
                    {
                        str = "V1210";
                        break;
                    }
                case Plc_Type.EXF_RC15:
                    {
                        str = "EXF-RC15";
                        break;
                    }
                case Plc_Type.SM35_J:
                    {
                        str = "SM35-J";
                        break;
                    }
                case Plc_Type.SM43_J:
                    {
                        str = "SM43-J";
                        break;
                    }
                case Plc_Type.SX43_J:
                    {
                        str = "SX43-J";
                        break;
                    }
                case Plc_Type.SM70_J:
                    {
                        str = "SM70-J";
                        break;
                    }
                case Plc_Type.SM70_OEM:
                    {
                        str = "SM70-OEM";
                        break;
                    }
                case Plc_Type.V700:
                    {
                        str = "V700-T20BJ";
                        break;
                    }
                default:
                    {
                        str = "";
                        break;
                    }
            }
            return str;
        }

        /// <summary>
        /// ConnType 0 builds a serial link and ConnType 1 an Ethernet link from a favourite. Any
        /// other value, or settings that fail the checks below, gives null. plcName is always
        /// assigned, as "" unless an Ethernet favourite is used.
        /// </summary>
        internal static Channel GetChannelFromCommSettings(CommSettings comSettings, out string plcName)
        {
            plcName = "";
            switch (comSettings.ConnType)
            {
                case 0x00:
                    {
                        // A zero baud rate or timeout yields null instead of a channel.
                        if (comSettings.BaudRate == 0 || comSettings.TimeOut == 0)
                            return null;
                        // The port name is built as text and parsed to the enum, e.g. CommPort 3
                        // becomes "COM3". Enum.Parse throws ArgumentException when no member has
                        // that name, and nothing catches it on this path.
                        return new Serial
                        {
                            BaudRate = (BaudRate)comSettings.BaudRate,
                            PortName = (SerialPortNames)Enum.Parse(typeof(SerialPortNames),
                                "COM" + comSettings.CommPort),
                            Retry = comSettings.Retries,
                            TimeOut = comSettings.TimeOut
                        };
                    }

                case 0x01:
                    {
                        try
                        {
                            // An EthFavID below 2 returns null without searching the favourites.
                            if (comSettings.EthFavID < 2)
                                return null;
                            // First throws when no favourite has this ID, or when Favorites is
                            // null, and the catch below then falls back to a serial channel built
                            // from the same settings.
                            var fav = comSettings.Favorites.Where(val => val.FavoritesID == comSettings.EthFavID).First();
                            if (fav == null)
                                return null;
                            if (fav.Protocol != EthProtocol.TCP && fav.Protocol != EthProtocol.UDP)
                                return null;
                            var eth = new Ethernet
                            {
                                RemoteIP = fav.IpAddress,
                                RemotePort = fav.Port,
                                Retry = comSettings.Retries,
                                TimeOut = comSettings.TimeOut,
                                Protocol = fav.Protocol == EthProtocol.TCP
                                    ? Evteria.ComDriver.EthProtocol.TCP
                                    : Evteria.ComDriver.EthProtocol.UDP
                            };
                            // Only this path reports a PLC name; every other return leaves plcName
                            // as "".
                            plcName = fav.PlcName;
                            return eth;
                        }
                        catch
                        {
                            // The fallback applies the same zero checks as case 0. An Enum.Parse
                            // failure here is thrown from inside the catch and reaches the caller.
                            if (comSettings.BaudRate == 0 || comSettings.TimeOut == 0)
                                return null;
                            return new Serial
                            {
                                BaudRate = (BaudRate)comSettings.BaudRate,
                                PortName = (SerialPortNames)Enum.Parse(typeof(SerialPortNames),
                                    "COM" + comSettings.CommPort),
                                Retry = comSettings.Retries,
                                TimeOut = comSettings.TimeOut
                            };
                        }
                    }

                // Unknown connection types give no channel.
                default:
                    return null;
            }
        }
    }
}
