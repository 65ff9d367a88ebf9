/*
 * Drives the erase and download sequences for a family of PLCs over a ComDriver PLC connection. It
 * turns byte arrays taken from download files into CLR-style binary requests. The constructor
 * stores per-family boot-mode strings, backup addresses and wait flags in one private struct,
 * m_Props; later steps read it, and a few helpers update it by ref. The entry points (EraseFlash,
 * DownloadSysBinData, DownloadMisc, DownloadApp) first switch the PLC into the boot or pre-boot
 * mode they need. They then erase sectors, send a download-start notice, stream the data, send a
 * download-end notice, and often poll or read back to confirm. Progress and status text leave only
 * through the two events, and the AbortMission flag, set by Abort from any thread, is checked
 * between steps so a run stops early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using Evteria;
using Evteria.ComDriver;
using Evteria.ComDriver.Messages.DataRequest;

using System.IO;

using static Evteria.Downloader.Downloaders.Global;

namespace Evteria.Downloader.Downloaders
{
    /// <summary>
    /// Implements IDownloader for the enhanced PLC families; one instance is bound to one PLC and
    /// one family for its lifetime, since both are fixed in the constructor and never reassigned.
    /// </summary>
    class EnhancedPlcDownloader : IDownloader
    {
        /// <summary>
        /// Command codes placed in BinaryRequest.CommandCode. DOWNLOAD_START and PROGRAM_END
        /// bracket the writes, ERASE_FLASH clears one sector per request, and PROGRAMMING carries
        /// the data of every write request in this class.
        /// </summary>
        internal const int CLR_COMMAND_DOWNLOAD_START = 0x9;
        internal const int CLR_COMMAND_ERASE_FLASH = 0xA;
        /// <summary>
        /// Status read used by waitForFlashIdle, which asks for 106 elements and decodes them in
        /// getFlashStatus.
        /// </summary>
        internal const int CLR_COMMAND_READ_STATUS = 0x07;
        internal const int CLR_COMMAND_PROGRAMMING = 0x41;
        /// <summary>
        /// End notice; its sub-command tells the PLC which kind of data was just written.
        /// </summary>
        internal const int CLR_COMMAND_PROGRAM_END = 0x45;
        internal const int CLR_COMMAND_GET_ID = 0xC;
        internal const int CLR_COMMAND_RUN_OS = 0xD;
        internal const int CLR_COMMAND_PREPARE_FPGA_DOWNLOAD = 0xE;
        internal const int CLR_COMMAND_SET_BAUD_RATE = 0xD;
        internal const int CLR_COMMAND_PREPARE_OS_DOWNLOAD = 0xF;
        /// <summary>
        /// Used by getStartAddress to ask the PLC for area addresses, with the area chosen by the
        /// SubCommand value.
        /// </summary>
        internal const int CLR_COMMAND_GET_UNIQUE_ID = 0x10;
        internal const int CLR_COMMAND_RESET = 0x46;

        /// <summary>
        /// End-notice sub-commands for system binaries; DownloadSysBinData receives one of these
        /// from its caller as downloadEndSubCommand.
        /// </summary>
        internal const int CLR_SUB_CMD_ELSE_DOWNLOAD_END = 0x0;
        internal const int CLR_SUB_CMD_FPGA_DOWNLOAD_END = 0x4;

        /// <summary>
        /// Asks the PLC to copy its downloaded DLUs to backup storage; sent on its own, with no
        /// data, by backupDlus.
        /// </summary>
        internal const int CLR_COMMAND_BACKUP_DLUS = 0x4A;

        internal const int SUB_COMMAND_EXT_FLASH = 0x3;

        /// <summary>
        /// Password commands used by handleAppWithPassword: VERIFY carries the password bytes, SET
        /// is sent with no payload.
        /// </summary>
        internal const int CLR_COMMAND_VERIFY_PASSWORD = 0x2;
        internal const int CLR_COMMAND_SET_PASSWORD = 0x42;

        /// <summary>
        /// Sub-commands for the start and end notices that name what was written;
        /// downloadBinStreamToPLC and the application topic methods pass these.
        /// </summary>
        internal const int END_COMMAND_PALETTE = 0x3;
        internal const int END_COMMAND_IMG_LIB = 0x2;
        internal const int END_COMMAND_FONTS = 0x1;
        internal const int END_COMMAND_OTHER = 0x0;

        /// <summary>
        /// Backup areas for palette, images and fonts in external flash on the larger families.
        /// They sit 0x20000 and 0x10000 apart, so the four 0x10000-byte sectors DownloadMisc erases
        /// from the palette address reach 0x100000 and cover all three.
        /// </summary>
        internal const int BKP_PALETTE_ADDRESS_V570 = 0xC0000;
        internal const int BKP_IMAGES_ADDRESS_V570 = 0xE0000;
        internal const int BKP_FONTS_ADDRESS_V570 = 0xF0000;

        /// <summary>
        /// Same three backup areas for the V350 group, each 0x80000 lower than the V570 set; four
        /// 0x10000-byte sectors from 0x40000 reach 0x80000 and cover images at 0x60000 and fonts at
        /// 0x70000.
        /// </summary>
        internal const int BKP_PALETTE_ADDRESS_V350 = 0x40000;
        internal const int BKP_IMAGES_ADDRESS_V350 = 0x60000;
        internal const int BKP_FONTS_ADDRESS_V350 = 0x70000;

        /// <summary>
        /// Start addresses of the string-library area per family, copied into StringLibAddress by
        /// the constructor and used by downloadStringStorage.
        /// </summary>
        internal const int STORAGE_FLASH_ADDR_V570 = 0x01800000;
        internal const int STORAGE_FLASH_ADDR_V130 = 0x00060000;
        internal const int STORAGE_FLASH_ADDR_V350 = 0x00C00000;

        internal const int STORAGE_FLASH_ADDR_SM35 = 0x00700000;
        internal const int STORAGE_FLASH_ADDR_V430 = 0x01000000;
        internal const int STORAGE_FLASH_ADDR_SM43 = 0x00B00000;
        internal const int STORAGE_FLASH_ADDR_SM70 = 0x00B00000;

        /// <summary>
        /// Sector sizes in bytes: 0x20000 is 131072 and 0x10000 is 65536. Every constructor branch
        /// sets SectorSize to the internal size, so the sector counts derived from data lengths
        /// divide by 65536.
        /// </summary>
        internal const int EXT_FLASH_SECTOR_SIZE = 0x20000;
        internal const int INT_FLASH_SECTOR_SIZE = 0x10000;

        internal const int CLR_COMMAND_GET_PARAMS = 26;

        internal const int CMD_WRITE_CELLS = 68;

        #region -- plc modes

        /// <summary>
        /// Model strings the PLC reports through PlcVersion.OPLCModel while in boot or factory boot
        /// mode. The code compares them with == and switch, so they must match the PLC's text
        /// exactly, case included.
        /// </summary>
        internal const string STR_PREBOOT_MODE = "FACTORY BOOT";
        internal const string STR_CLR_BOOT_MODE = "CLR BOOT";
        internal const string STR_BW_BOOT_MODE = "BOOT";
        internal const string STR_PREBOOT_MODE_V130 = "V130 FACTORY BOOT";
        internal const string STR_BOOT_MODE_V130 = "V130 BOOT";
        internal const string STR_PREBOOT_MODE_V350 = "V350 FACTORY BOOT";
        internal const string STR_BOOT_MODE_V350 = "V350 BOOT";
        internal const string STR_PREBOOT_MODE_V1040 = "V1040/V1210 FACTORY BOOT";
        internal const string STR_BOOT_MODE_V1040 = "V1040 BOOT";
        internal const string STR_BOOT_MODE_V1210 = "V1210 BOOT";
        /// <summary>
        /// Sent as ASCII bytes by handleAppWithPassword when checking the password state.
        /// </summary>
        internal const string DEFAULT_PASSWORD = "********";
        /// <summary>
        /// Threshold compared with getBootVersionAndBuildNumberAsInt, which computes major*100000 +
        /// minor*100 + build; under that formula this value is major 1, minor 1, build 5, and a
        /// boot loader at or above it gets the wait-for-idle flags turned on.
        /// </summary>
        internal const int BOOT_MIN_VER_SUPPORT_FLASH_OP = 100105;
        internal const string STR_PREBOOT_MODE_EXF = "EXF-RC15 FACTORY BOOT";
        internal const string STR_BOOT_MODE_EXF = "EXF-RC15 BOOT";
        internal const string STR_PREBOOT_MODE_SM35 = "SM35-J FACTORY BOOT";
        internal const string STR_BOOT_MODE_SM35 = "SM35-J BOOT";
        internal const string STR_PREBOOT_MODE_V430 = "V430 FACTORY BOOT";
        internal const string STR_BOOT_MODE_V430 = "V430 BOOT";
        internal const string STR_PREBOOT_MODE_SM43 = "SM43-J FACTORY BOOT";
        internal const string STR_BOOT_MODE_SM43 = "SM43-J BOOT";
        internal const string STR_PREBOOT_MODE_SM70 = "SM70-J FACTORY BOOT";
        internal const string STR_BOOT_MODE_SM70 = "SM70-J BOOT";
        internal const string STR_PREBOOT_MODE_SM70_OEM = "SM70-OEM FACTORY BOOT";
        internal const string STR_BOOT_MODE_SM70_OEM = "SM70-OEM BOOT";
        internal const string STR_PREBOOT_MODE_V700 = "V700-T20BJ FACTORY BOOT";
        internal const string STR_BOOT_MODE_V700 = "V700-T20BJ BOOT";
        internal const string STR_PREBOOT_MODE_SX43 = "SX43-J FACTORY BOOT";
        internal const string STR_BOOT_MODE_SX43 = "SX43-J BOOT";

        #endregion -- plc modes

        /// <summary>
        /// Holds all per-run configuration and state. Because it is a struct, passing it by value
        /// copies it, so erasePlcFlash, verifyMisc and the other helpers that take it by value work
        /// on a snapshot. Only setWaitForIdleAtFlashErase, setWaitForIdleAfterEachChunk and
        /// preparePlcForDownload, which take it by ref, change m_Props itself.
        /// </summary>
        private struct tyPropsUDT
        {
            public PLC Plc;
            public BaudRate BaudRate;
            public bool BurnUploadData;
            public byte[] BackupBlock;
            public string OsFilePath;
            public string SysFontsFilePath;
            public string BootFilePath;
            public string FpgaFilePath;
            public Plc_Type PlcFamily;
            public bool OnEndDownload;
            /// <summary>
            /// Backs the AbortMission property, which reads and writes it under lockObj.
            /// </summary>
            public bool AbortMission;
            /// <summary>
            /// Mode strings for this family: PlcBoot is what the PLC reports in boot mode, needed
            /// for internal flash; PlcPreBoot is what it reports in factory boot mode, needed for
            /// external and serial flash.
            /// </summary>
            public string PlcBoot;
            public string PlcPreBoot;
            /// <summary>
            /// External-flash addresses of the palette, image and font backups, used by
            /// DownloadMisc and verifyMisc; they stay 0 for families whose constructor branch does
            /// not set them.
            /// </summary>
            public int BackupPaletteAddress;
            public int BackupImagesAddress;
            public int BackupFontsAddress;
            /// <summary>
            /// Start of the string-library area, used by downloadStringStorage.
            /// </summary>
            public int StringLibAddress;
            public int SectorSize;
            /// <summary>
            /// Controls whether each erase request waits for idle and whether erasePlcFlash polls
            /// waitForFlashIdle after each external sector.
            /// </summary>
            public bool WaitForIdleAtErase;
            /// <summary>
            /// Copied into BinaryRequest.WaitForIdle for the data request in DownloadSysBinData.
            /// </summary>
            public bool WaitForIdleAfterEachChunk;
            /// <summary>
            /// Major and minor parsed from the OS version string, first in the constructor and
            /// again at the start of the V130/EXF-RC15 fonts path.
            /// </summary>
            public tyVersion BiosVersion;
            public tyVersion FontsVersion;
        }

        /// <summary>
        /// Display type code, "L1" by default, that picks the gamma numerator for the camera-color
        /// families in preparePaletteDataForDownload.
        /// </summary>
        private string _displayType;

        /// <summary>
        /// Raised with status text; every call in this class passes null as the sender.
        /// </summary>
        public event ActionDelegate OnCurrentActionChanged;

        /// <summary>
        /// Raised with a progress percentage as a float, also with a null sender.
        /// </summary>
        public event ProgressDelegate OnCurrentProgressChanged;

        private tyPropsUDT m_Props;

        /// <summary>
        /// Guards m_Props.AbortMission so that Abort on another thread and the checks inside the
        /// download loops see a consistent value.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Gamma numerator override: -1 means none, and any other value is divided by 10 to give
        /// the gamma used for every palette.
        /// </summary>
        internal int _gammaNumerator = -1;

        /// <summary>
        /// Fills m_Props from the family. The switch sets boot strings, backup and string-library
        /// addresses, sector size and wait flags. The OS version must contain a dot, or the vals[1]
        /// access throws. A part that is not a plain integer leaves 0, so "003.123(11043)" gives
        /// Major 3 and Minor 0, while "0.120" gives Major 0 and Minor 120.
        /// </summary>
        public EnhancedPlcDownloader(PLC plc, Plc_Type plcType, string displayType = "L1")
        {
            m_Props.Plc = plc;
            _displayType = displayType;
            // Only a serial channel has a baud rate to remember.
            if (plc.PLCChannel is Serial)
                m_Props.BaudRate = (plc.PLCChannel as Serial).BaudRate;

            m_Props.PlcFamily = plcType;
            // Defaults for families whose branch does not set the wait flags, such as V700.
            m_Props.WaitForIdleAfterEachChunk = true;
            m_Props.WaitForIdleAtErase = false;

            var vals = plc.Version.OSVersion.Split('.');
            int.TryParse(vals[0], out m_Props.BiosVersion.Major);
            int.TryParse(vals[1], out m_Props.BiosVersion.Minor);

            switch (plcType)
            {
                case Plc_Type.V130:
                    {
                        m_Props.PlcBoot = STR_BOOT_MODE_V130;
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE_V130;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V570;
                        m_Props.BackupImagesAddress = BKP_IMAGES_ADDRESS_V570;
                        m_Props.BackupPaletteAddress = BKP_PALETTE_ADDRESS_V570;
                        m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V130;
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.WaitForIdleAtErase = true;
                        m_Props.WaitForIdleAfterEachChunk = true;
                        break;
                    }
                // EXF-RC15 sets only the font backup address; its palette, image and
                // string-library addresses stay 0.
                case Plc_Type.EXF_RC15:
                    {
                        m_Props.PlcBoot = STR_BOOT_MODE_EXF;
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE_EXF;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V570;
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.WaitForIdleAtErase = true;
                        m_Props.WaitForIdleAfterEachChunk = true;
                        break;
                    }

                // The V350 group shares the V350 strings and backup addresses; the inner switch
                // then overrides the string-library address and mode strings per model. SM70_OEM
                // keeps the V350 string-library address, and V350 itself keeps every value set
                // here.
                case Plc_Type.V350:
                case Plc_Type.SM35_J:
                case Plc_Type.SM43_J:
                case Plc_Type.V430_J:
                case Plc_Type.SM70_J:
                case Plc_Type.SM70_OEM:
                case Plc_Type.SX43_J:
                    {
                        m_Props.PlcBoot = STR_BOOT_MODE_V350;
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE_V350;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V350;
                        m_Props.BackupImagesAddress = BKP_IMAGES_ADDRESS_V350;
                        m_Props.BackupPaletteAddress = BKP_PALETTE_ADDRESS_V350;
                        m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V350;
                        switch (plcType)
                        {
                            case Plc_Type.SM35_J:
                                {
                                    m_Props.StringLibAddress = STORAGE_FLASH_ADDR_SM35;
                                    m_Props.PlcBoot = STR_BOOT_MODE_SM35;
                                    m_Props.PlcPreBoot = STR_PREBOOT_MODE_SM35;
                                    break;
                                }
                            case Plc_Type.SM43_J:
                                {
                                    m_Props.StringLibAddress = STORAGE_FLASH_ADDR_SM43;
                                    m_Props.PlcBoot = STR_BOOT_MODE_SM43;
                                    m_Props.PlcPreBoot = STR_PREBOOT_MODE_SM43;
                                    break;
                                }
                            case Plc_Type.SX43_J:
                                {
                                    // SX43-J reuses the V430 string-library address.
                                    m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V430;
                                    m_Props.PlcBoot = STR_BOOT_MODE_SX43;
                                    m_Props.PlcPreBoot = STR_PREBOOT_MODE_SX43;
                                    break;
                                }
                            case Plc_Type.V430_J:
                                {
                                    m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V430;
                                    m_Props.PlcBoot = STR_BOOT_MODE_V430;
                                    m_Props.PlcPreBoot = STR_PREBOOT_MODE_V430;
                                    break;
                                }
                            case Plc_Type.SM70_J:
                                {
                                    m_Props.StringLibAddress = STORAGE_FLASH_ADDR_SM70;
                                    m_Props.PlcBoot = STR_BOOT_MODE_SM70;
                                    m_Props.PlcPreBoot = STR_PREBOOT_MODE_SM70;
                                    break;
                                }
                            case Plc_Type.SM70_OEM:
                                {
                                    m_Props.PlcBoot = STR_BOOT_MODE_SM70_OEM;
                                    m_Props.PlcPreBoot = STR_PREBOOT_MODE_SM70_OEM;
                                    break;
                                }
                        }
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.WaitForIdleAtErase = true;
                        m_Props.WaitForIdleAfterEachChunk = true;
                        break;
                    }
                case Plc_Type.V1040:
                    {
                        m_Props.PlcBoot = STR_BOOT_MODE_V1040;
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE_V1040;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V570;
                        m_Props.BackupImagesAddress = BKP_IMAGES_ADDRESS_V570;
                        m_Props.BackupPaletteAddress = BKP_PALETTE_ADDRESS_V570;
                        m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V570;
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.WaitForIdleAtErase = true;
                        m_Props.WaitForIdleAfterEachChunk = true;
                        break;
                    }
                case Plc_Type.V1210:
                    {
                        m_Props.PlcBoot = STR_BOOT_MODE_V1210;
                        // V1210 has its own boot string but shares the V1040/V1210 factory boot
                        // string, which is why IsPlcTypesIdentical accepts a V1040 match for it in
                        // factory boot.
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE_V1040;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V570;
                        m_Props.BackupImagesAddress = BKP_IMAGES_ADDRESS_V570;
                        m_Props.BackupPaletteAddress = BKP_PALETTE_ADDRESS_V570;
                        m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V570;
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.WaitForIdleAtErase = true;
                        m_Props.WaitForIdleAfterEachChunk = true;
                        break;
                    }
                // V700 leaves both wait flags at the defaults set above the switch.
                case Plc_Type.V700:
                    {
                        m_Props.PlcBoot = STR_BOOT_MODE_V700;
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE_V700;
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V570;
                        m_Props.BackupImagesAddress = BKP_IMAGES_ADDRESS_V570;
                        m_Props.BackupPaletteAddress = BKP_PALETTE_ADDRESS_V570;
                        m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V570;
                        break;
                    }
                // Any other family, VColor_290_570 included, gets the CLR boot strings and the
                // V570 addresses.
                default:
                    {
                        m_Props.PlcBoot = STR_CLR_BOOT_MODE;
                        m_Props.PlcPreBoot = STR_PREBOOT_MODE;
                        m_Props.BackupFontsAddress = BKP_FONTS_ADDRESS_V570;
                        m_Props.BackupImagesAddress = BKP_IMAGES_ADDRESS_V570;
                        m_Props.BackupPaletteAddress = BKP_PALETTE_ADDRESS_V570;
                        m_Props.StringLibAddress = STORAGE_FLASH_ADDR_V570;
                        m_Props.SectorSize = INT_FLASH_SECTOR_SIZE;
                        m_Props.WaitForIdleAtErase = true;
                        m_Props.WaitForIdleAfterEachChunk = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Erases up to three areas in a fixed order: O/S internal flash in boot mode, the boot
        /// area in factory boot mode, then binary libraries in serial flash. Each phase runs only
        /// if its flag is set and the earlier phases succeeded, and it checks AbortMission first. A
        /// phase returns false when the PLC does not report the expected mode string. An exception
        /// anywhere returns false. osFileLength limits how many O/S banks are erased, and 0 erases
        /// the whole bank table.
        /// </summary>
        public bool EraseFlash(bool eraseFpga, bool eraseBoot, bool eraseOs, bool eraseApp, int osFileLength)
        {
            PlcVersion plcVer;
            // Set once the serial link has been reopened at 115200, so the boot and library phases
            // reconnect at most once between them.
            bool startedOS = false;
            int filesAreas;
            bool result = true;

            try
            {
                if (eraseOs)//from the begining
                {

                    // Each phase checks for abort before it touches the PLC.
                    if (AbortMission)
                        return false;
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Verifying PLC Model...");
                    //start the plc
                    plcVer = m_Props.Plc.Version;
                    // Only models accepted by isEnhancedPlcModel are stopped into boot mode;
                    // EXF-RC15 uses a 1 s silent stop, the others a 5 s stop with messages.
                    if (isEnhancedPlcModel(plcVer.OPLCModel))
                    {
                        if (m_Props.PlcFamily == Plc_Type.EXF_RC15)
                            m_Props.Plc.StopAt(PlcStartMode.Boot, 1000, true); //silent=true
                        else
                            m_Props.Plc.StopAt(PlcStartMode.Boot, 5000, false); //silent=false

                        // On a serial link the connection is dropped and the baud rate set to
                        // 115200, so later traffic on this channel uses that rate.
                        if (m_Props.Plc.PLCChannel is Serial)
                        {
                            m_Props.Plc.Disconnect();
                            (m_Props.Plc.PLCChannel as Serial).BaudRate = BaudRate.BaudRate_115200;
                        }

                    }
                    else
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, @"PLC families mismatch: configuration file is for PLC of family");
                        result = false;
                        return result;
                    }
                    //verify plc properties are the same as in the file's
                    plcVer = m_Props.Plc.Version;

                    // The O/S area is erased only when the PLC reports this family's boot string.
                    if (plcVer.OPLCModel == m_Props.PlcBoot && isEnhancedPlcModel(plcVer.OPLCModel))
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "Erasing O/S Flash memory...");
                        // In boot mode this sets WaitForIdleAtErase from the boot version, so boot
                        // loaders below the threshold are not polled for idle during the erase.
                        setWaitForIdleAtFlashErase(plcVer, ref m_Props);
                        result = eraseFlashBeforeOsDownload(m_Props, osFileLength);
                    }
                    else
                    {
                        result = false;
                        return result;
                    }
                }

                // Boot erase needs factory boot mode; a PLC already reporting PlcPreBoot is not
                // stopped again.
                if (eraseBoot && result)
                {

                    if (AbortMission)
                        return false;

                    // changePlcBaudRate reconnects at 115200 and returns true on success, so this
                    // reconnect happens once across the boot and library phases.
                    if (!startedOS)
                        startedOS = changePlcBaudRate(BaudRate.BaudRate_115200, m_Props.Plc);

                    plcVer = m_Props.Plc.Version;
                    // Stops into full factory boot only if the PLC is not already there; EXF-RC15
                    // again uses the short silent stop.
                    if (plcVer.OPLCModel != m_Props.PlcPreBoot)
                    {
                        if (m_Props.PlcFamily == Plc_Type.EXF_RC15)
                            m_Props.Plc.StopAt(PlcStartMode.PreBootFull, 1000, true); //silent=true
                        else
                            m_Props.Plc.StopAt(PlcStartMode.PreBootFull, 5000, false); //silent=false
                    }

                    plcVer = m_Props.Plc.Version;
                    if (plcVer.OPLCModel == m_Props.PlcPreBoot && isEnhancedPlcModel(plcVer.OPLCModel))
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "Erasing BOOT Flash memory...");
                        setWaitForIdleAtFlashErase(plcVer, ref m_Props);

                        // Sector layout per family: the color and large-panel families erase two
                        // 0x20000-byte sectors from 0, and the V350 group erases four 0x10000-byte
                        // sectors. V130 and EXF-RC15 erase the uneven sectors in
                        // erasePlcBootFlashV130. A family not listed keeps result true and erases
                        // nothing here.
                        switch (m_Props.PlcFamily)
                        {
                            case Plc_Type.VColor_290_570:
                            case Plc_Type.V1040:
                            case Plc_Type.V1210:
                            case Plc_Type.V700:
                                result = erasePlcFlash(m_Props, MemoryAccessType.ExternalFlash, 0, EXT_FLASH_SECTOR_SIZE, 2);
                                break;
                            case Plc_Type.V130:
                            case Plc_Type.EXF_RC15:
                                result = erasePlcBootFlashV130(m_Props);
                                break;
                            case Plc_Type.V350:
                            case Plc_Type.SM35_J:
                            case Plc_Type.SM43_J:
                            case Plc_Type.V430_J:
                            case Plc_Type.SM70_J:
                            case Plc_Type.SM70_OEM:
                            case Plc_Type.SX43_J:
                                // try erasing all the sectors, so that now if Fpga is not loaded it'll erased too.
                                result = erasePlcFlash(m_Props, MemoryAccessType.ExternalFlash, 0, INT_FLASH_SECTOR_SIZE, 4);
                                break;
                        }
                    }
                    else
                    {
                        result = false;
                        return result;
                    }
                }

                // Library phase; it runs after the boot phase, so both phases use the factory boot
                // mode entered once.
                if (eraseFpga && result)
                {
                    if (AbortMission)
                        return false;

                    // Default area count for serial flash; raised to 8 below when a binary library
                    // type or the model string calls for it.
                    filesAreas = 4; //4 - string libraries, [12 - binary libraries]
                    if (!startedOS)
                        startedOS = changePlcBaudRate(BaudRate.BaudRate_115200, m_Props.Plc);
                    plcVer = m_Props.Plc.Version;

                    if (plcVer.OPLCModel != m_Props.PlcPreBoot)
                    {
                        if (m_Props.PlcFamily == Plc_Type.EXF_RC15)
                            m_Props.Plc.StopAt(PlcStartMode.PreBootFull, 1000, true); //silent=true
                        else
                            m_Props.Plc.StopAt(PlcStartMode.PreBootFull, 5000, false); //silent=false
                    }

                    plcVer = m_Props.Plc.Version;
                    if (plcVer.OPLCModel == m_Props.PlcPreBoot && isEnhancedPlcModel(plcVer.OPLCModel))
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "Erasing Binary Libraries Flash memory...");
                        setWaitForIdleAtFlashErase(plcVer, ref m_Props);

                        // Either library type strictly between 870 and 972 selects 8 areas; 870
                        // and 972 themselves keep the default.
                        if (plcVer.BinLibType2 > 870 && plcVer.BinLibType2 < 972 || plcVer.BinLibType1 > 870 && plcVer.BinLibType1 < 972)
                            filesAreas = 8;
                        // Here OPLCModel equals PlcPreBoot. For example, "V1040/V1210 FACTORY
                        // BOOT" reaches the prefix switch as "V104" and "V700-T20BJ FACTORY BOOT"
                        // as "V700", and both give 8 areas.
                        switch (plcVer.OPLCModel)
                        {
                            case "V570-57-T34 / V290-19-T34":
                            case "V560-56-T34":
                            case "V1040":
                            case "V1210":
                                filesAreas = 8;//bl1, bl2, 5 img camera/canbus libs, ldr
                                break;
                            default:
                                // Substring(0, 4) needs at least four characters; the factory boot
                                // strings reaching this point are all longer.
                                switch (plcVer.OPLCModel.Substring(0, 4))
                                {
                                    case "V104":
                                    case "V121":
                                    case "V700":
                                        filesAreas = 8;//bl1, bl2, 5 img camera/canbus libs, ldr
                                        break;
                                }
                                break;
                        }
                        // Erases filesAreas sectors of 0x10000 bytes from address 0 of serial
                        // flash, so 4 areas clear 0x40000 bytes and 8 clear 0x80000.
                        result = erasePlcFlash(m_Props, MemoryAccessType.SerialFlash, 0, INT_FLASH_SECTOR_SIZE, filesAreas);
                    }
                    else
                    {
                        result = false;
                        return result;
                    }
                }

                // One summary message covers a failure in any phase that did not already return
                // early.
                if (!result)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Error(s) occurred during PLC System Memory Erase");
                }

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one system binary in a single BinaryRequest. It puts the PLC into the mode
        /// memoryType needs, sends a download start carrying the CRC, forces the chunk buffer size
        /// and streams the data. It then sends the given end sub-command and sleeps finalSleepDelay
        /// milliseconds. Abort, a failed mode switch, a failed transfer and any exception all
        /// return false; exception messages go out as status text. The progress handler is detached
        /// in finally.
        /// </summary>
        internal bool DownloadSysBinData(byte[] binData, int Crc, int address, MemoryAccessType memoryType, string downloadText, int bufferSize, int downloadEndSubCommand, int finalSleepDelay, string notReadyText)
        {
            ReadWriteRequest[] requests = null;
            byte[] moddedData;
            try
            {
                if (AbortMission)
                    return false;
                // preparePlcForDownload also refreshes WaitForIdleAfterEachChunk in m_Props
                // through ref, and the request below reads that flag.
                if (preparePlcForDownload(ref m_Props, memoryType))
                {
                    // Start Sending OS download
                    if (sendDownloadStart(m_Props.Plc, true, 0, Crc))
                    {
                        // Sending OS binary file
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, downloadText);
                        // Forces the transfer buffer size for this download; the later ForceParams
                        // call with a default ForcedParams replaces it once the data is written.
                        m_Props.Plc.ForceParams(new ForcedParams() { BufferSize = (ushort)bufferSize, CalcBinaryExecuterForcedBufferSizeOnDataOnly = true });

                        if (memoryType == MemoryAccessType.InternalFlash)
                        {
                            // Internal flash takes data in 8-byte units, so the data is padded
                            // with 0xFF up to the next multiple of 8: 13 bytes become 16, with
                            // bytes 13 to 15 set to 0xFF. A length already divisible by 8 is sent
                            // as is.
                            if (binData.Length % 8 != 0)
                            {
                                moddedData = new byte[binData.Length + 8 - binData.Length % 8];
                                for (int i = binData.Length; i < moddedData.Length; i++)
                                    moddedData[i] = 0xFF;
                                Array.Copy(binData, 0, moddedData, 0, binData.Length);
                            }
                            else
                                moddedData = binData;
                        }
                        else
                            moddedData = binData;


                        if (AbortMission)
                            return false;
                        // One request carries the whole buffer; its progress events reach
                        // OnCurrentProgressChanged through the handler attached below.
                        requests = new ReadWriteRequest[]{
                                new BinaryRequest
                                {
                                    Address = address,
                                    OutgoingBuffer = moddedData,
                                    CommandCode = CLR_COMMAND_PROGRAMMING,
                                    SubCommand = (byte)memoryType,
                                    ChunkSizeAlignment = 2,
                                    FlashBankSize = INT_FLASH_SECTOR_SIZE,
                                    WaitForIdle = m_Props.WaitForIdleAfterEachChunk,
                                    DecodeValue = Crc
                                }
                            };
                        (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                        if (AbortMission)
                            return false;
                        // ReadWrite fills PlcReceiveResult on the request; any result other than
                        // Success returns false before the end notice is sent.
                        m_Props.Plc.ReadWrite(ref requests);
                        BinaryRequest.ePlcReceiveResult plcReceiveResult = (requests[0] as BinaryRequest).PlcReceiveResult;

                        if (AbortMission)
                            return false;

                        if (plcReceiveResult != BinaryRequest.ePlcReceiveResult.Success)
                            return false;

                        // A failing end notice gets its own status message, separate from the
                        // general exception path.
                        try
                        {
                            sendDownloadEnd(m_Props.Plc, downloadEndSubCommand, true);
                        }
                        catch
                        {
                            if (OnCurrentActionChanged != null)
                                OnCurrentActionChanged(null, "PLC Communication Error - Can't send 'Download End'");
                            return false;
                        }
                        // finalSleepDelay is in milliseconds and comes from the caller.
                        Thread.Sleep(finalSleepDelay);
                    }
                    else
                        return false;

                    // Clears the forced buffer size; a failure here is ignored, since the data has
                    // already been written.
                    try
                    {
                        m_Props.Plc.ForceParams(new ForcedParams());
                    }
                    catch
                    {
                    }

                    return true;
                }
                else
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "PLC is not ready for " + notReadyText);
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, ex.Message);
                return false;
            }
            finally
            {
                // Detaches the progress handler on every exit that happened after the request was
                // built.
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Rewrites the system images, fonts and palette backups in external flash, then reads all
        /// three back. The order is fixed: blind and stop the PLC, check the default password,
        /// erase from the palette address, then write images, fonts and palette, then verify. Each
        /// stage runs only if the previous one succeeded, and each result is reported as status
        /// text. The palette is rebuilt with gamma correction before download, so verification
        /// compares against the rebuilt array, not the input.
        /// </summary>
        internal bool DownloadMisc(byte[] paletteBinData, byte[] imagesBinData, byte[] fontsBinData)
        {
            try
            {
                if (AbortMission)
                    return false;

                // Sends the text request "ID" before blinding; its reply is not used here.
                m_Props.Plc.SendString("ID");
                // Blinds the PLC, then stops it, before any erase in this sequence.
                Plc_Blind(m_Props.Plc);
                m_Props.Plc.Stop();

                //load app if any.
                var success = handleAppWithPassword(m_Props.Plc);
                if (!success)
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "PLC Communication Error");

                // Sector count from the palette address: 4 sectors of 65536 bytes cover 0x40000
                // bytes, which reaches past the fonts backup in both address sets.
                int eraseFlashSectorNum = 2;
                if (m_Props.SectorSize == 65536)
                    eraseFlashSectorNum = 4;
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Erasing Flash...");

                // Forces idle waits for this whole sequence, whatever the constructor chose for
                // the family.
                m_Props.WaitForIdleAtErase = true;
                m_Props.WaitForIdleAfterEachChunk = true;

                if (AbortMission)
                    return false;
                // Erases from the palette backup address, the lowest of the three backup addresses
                // in each set.
                success = erasePlcFlash(m_Props, MemoryAccessType.ExternalFlash, m_Props.BackupPaletteAddress, m_Props.SectorSize, eraseFlashSectorNum);
                if (AbortMission)
                    return false;

                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Misc Flash erased successfully");
                }
                else
                    if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Misc Flash erase failed");

                // Download images
                if (success)
                {
                    if (AbortMission)
                        return false;
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading System Images...");

                    // Each stream gets its own start and end notice inside downloadBinStreamToPLC;
                    // the end sub-command tells the PLC which library was written.
                    success = downloadBinStreamToPLC(m_Props, imagesBinData, m_Props.BackupImagesAddress, END_COMMAND_IMG_LIB);
                    if (AbortMission)
                        return false;
                    // Waits until the PLC reports idle flash before the next stage starts.
                    waitForFlashIdle(m_Props.Plc);
                    if (success)
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "System Images downloaded successfully");
                    }
                    else
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "System Images download failed");
                    }
                }

                // Download Fonts
                if (success)
                {
                    if (AbortMission)
                        return false;
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading System Fonts...");
                    Thread.Sleep(500);
                    success = downloadBinStreamToPLC(m_Props, fontsBinData, m_Props.BackupFontsAddress, END_COMMAND_FONTS);
                    if (AbortMission)
                        return false;
                    waitForFlashIdle(m_Props.Plc);
                    if (success)
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "System Fonts downloaded successfully");
                    }
                    else
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "System Fonts download failed");
                    }
                }

                //Download Palette
                if (success)
                {
                    if (AbortMission)
                        return false;
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading Palette...");
                    Thread.Sleep(500);

                    int CRC;
                    // Rebuilds the palette as a header plus two gamma-corrected copies of each
                    // palette, and returns the CRC of the palette part.
                    paletteBinData = preparePaletteDataForDownload(m_Props, paletteBinData, out CRC);
                    if (AbortMission)
                        return false;
                    waitForFlashIdle(m_Props.Plc);
                    // Writes the CRC into bytes 4 to 7 of the header, over the 0xFF placeholder
                    // that preparePaletteDataForDownload left there.
                    Array.Copy(BitConverter.GetBytes(CRC), 0, paletteBinData, 4, sizeof(int));
                    success = downloadBinStreamToPLC(m_Props, paletteBinData, m_Props.BackupPaletteAddress, END_COMMAND_PALETTE);

                    if (success)
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "Palette downloaded successfully");
                    }
                    else
                    {
                        if (OnCurrentActionChanged != null)
                            OnCurrentActionChanged(null, "Palette download failed");
                    }
                }

                // Verify data
                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Verifying downloaded MISC data...");
                    // Reads back palette, fonts and images in that order and compares them byte by
                    // byte.
                    success = verifyMisc(m_Props, paletteBinData, fontsBinData, imagesBinData);
                }

                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits an application image into topics using the offset table at its start, and
        /// downloads them in order through downloadApp. It first checks that the PLC matches the
        /// family, then resets the password state. The table version decides which topics exist: 0
        /// has fonts, images, DLUs and VLP; 1 adds string libraries; 2 adds web server data; 3 adds
        /// data tables. It returns Undefined on abort, mismatch, unknown version or exception,
        /// Success when all needed topics pass, and otherwise the failing topic's result.
        /// </summary>
        internal DownloadResult DownloadApp(byte[] appData, DownloadFlags downloadFlags)
        {
            DownloadResult result = DownloadResult.Undefined;
            OffsetAddresses offsetAddresses;

            try
            {
                if (AbortMission)
                    return result;
                PlcVersion plcVersion = m_Props.Plc.Version;

                if (!IsPlcTypesIdentical())
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, @"PLC type mismatch, this application is devoted to " + PlcTypeToString(m_Props.PlcFamily) + @" PLC type.");
                    return result;
                }

                // Application downloads always wait for idle after each chunk and at each erase.
                m_Props.WaitForIdleAfterEachChunk = true;
                m_Props.WaitForIdleAtErase = true;
                // Reads the offset table; a file without the 0xFF 0xFF marker is treated as
                // version 0.
                offsetAddresses = new OffsetAddresses(appData);
                List<TopicDownloadDetails> topicsList = new List<TopicDownloadDetails>();
                TopicDownloadDetails topic;

                // Each topic slices appData between two offsets, so the ranges imply the file
                // order. In version 3 that is DLUs, fonts, images, string libraries, web server
                // data, VLP, then data tables up to the end. Topics are added in download order:
                // fonts first, DLUs after the flash areas, and backup and VLP last.
                switch (offsetAddresses.Version)
                {
                    case 0:
                        topic = new TopicDownloadDetails(offsetAddresses.FontsOffset, offsetAddresses.ImagesOffset, appData, "Fonts", DownloadResult.FailedToDownloadFonts, downloadFonts);
                        topicsList.Add(topic);
                        // EXF-RC15 never gets an images topic.
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.ImagesOffset, offsetAddresses.VlpOffset, appData, "Images", DownloadResult.FailedToDownloadImages, downloadImages);
                            topicsList.Add(topic);
                        }
                        topic = new TopicDownloadDetails(offsetAddresses.DLUsOffset, offsetAddresses.FontsOffset, appData, "DLUs", DownloadResult.FailedToDownloadDlus, downloadDlus);
                        topicsList.Add(topic);

                        // The backup topic carries a 2-byte dummy slice only so that
                        // NeedToDownload is true; backupDlus ignores its data.
                        if ((downloadFlags & DownloadFlags.Burn) > 0)
                        {
                            topic = new TopicDownloadDetails(0, 2, appData, "DLUs Backup", DownloadResult.FailedToBurnDlus, backupDlus);
                            topicsList.Add(topic);
                        }

                        if ((downloadFlags & DownloadFlags.Vlp) > 0)//there is no back-up for VLP
                        {
                            // In versions 0 to 2, VLP runs from its offset to the end of the file.
                            topic = new TopicDownloadDetails(offsetAddresses.VlpOffset, appData.Length, appData, "VLP data", DownloadResult.FailedToDownloadVlp, downloadVlp);
                            topicsList.Add(topic);
                        }
                        break;
                    case 1://V 1040/V1210/V700, also needed for back compatibility purposes - donot erase!!!
                        topic = new TopicDownloadDetails(offsetAddresses.FontsOffset, offsetAddresses.ImagesOffset, appData, "Fonts", DownloadResult.FailedToDownloadFonts, downloadFonts);
                        topicsList.Add(topic);
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.ImagesOffset, offsetAddresses.StringStorageOffset, appData, "Images", DownloadResult.FailedToDownloadImages, downloadImages);
                            topicsList.Add(topic);
                        }
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.StringStorageOffset, offsetAddresses.VlpOffset, appData, "String Libraries", DownloadResult.FailedToDownloadSS, downloadStringStorage);
                            topicsList.Add(topic);
                        }
                        topic = new TopicDownloadDetails(offsetAddresses.DLUsOffset, offsetAddresses.FontsOffset, appData, "DLUs", DownloadResult.FailedToDownloadDlus, downloadDlus);
                        topicsList.Add(topic);

                        if ((downloadFlags & DownloadFlags.Burn) > 0)
                        {
                            topic = new TopicDownloadDetails(0, 2, appData, "DLUs Backup", DownloadResult.FailedToBurnDlus, backupDlus);
                            topicsList.Add(topic);
                        }

                        if ((downloadFlags & DownloadFlags.Vlp) > 0)//there is no back-up for VLP
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.VlpOffset, appData.Length, appData, "VLP data", DownloadResult.FailedToDownloadVlp, downloadVlp);
                            topicsList.Add(topic);
                        }
                        break;
                    case 2://FW 1110
                        topic = new TopicDownloadDetails(offsetAddresses.FontsOffset, offsetAddresses.ImagesOffset, appData, "Fonts", DownloadResult.FailedToDownloadFonts, downloadFonts);
                        topicsList.Add(topic);
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.ImagesOffset, offsetAddresses.StringStorageOffset, appData, "Images", DownloadResult.FailedToDownloadImages, downloadImages);
                            topicsList.Add(topic);
                        }
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.StringStorageOffset, offsetAddresses.WebServerDataOffset, appData, "String Libraries", DownloadResult.FailedToDownloadSS, downloadStringStorage);
                            topicsList.Add(topic);
                        }
                        topic = new TopicDownloadDetails(offsetAddresses.WebServerDataOffset, offsetAddresses.VlpOffset, appData, "Web Server Configuration Data", DownloadResult.FailedToDownloadWebSrvData, downloadWebServer);
                        topicsList.Add(topic);

                        topic = new TopicDownloadDetails(offsetAddresses.DLUsOffset, offsetAddresses.FontsOffset, appData, "DLUs", DownloadResult.FailedToDownloadDlus, downloadDlus);
                        topicsList.Add(topic);

                        if ((downloadFlags & DownloadFlags.Burn) > 0)
                        {
                            topic = new TopicDownloadDetails(0, 2, appData, "DLUs Backup", DownloadResult.FailedToBurnDlus, backupDlus);
                            topicsList.Add(topic);
                        }

                        if ((downloadFlags & DownloadFlags.Vlp) > 0)//there is no back-up for VLP
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.VlpOffset, appData.Length, appData, "VLP data", DownloadResult.FailedToDownloadVlp, downloadVlp);
                            topicsList.Add(topic);
                        }
                        break;
                    case 3://FW 1130/1140
                        topic = new TopicDownloadDetails(offsetAddresses.FontsOffset, offsetAddresses.ImagesOffset, appData, "Fonts", DownloadResult.FailedToDownloadFonts, downloadFonts);
                        topicsList.Add(topic);
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.ImagesOffset, offsetAddresses.StringStorageOffset, appData, "Images", DownloadResult.FailedToDownloadImages, downloadImages);
                            topicsList.Add(topic);
                        }
                        if (m_Props.PlcFamily != Plc_Type.EXF_RC15)
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.StringStorageOffset, offsetAddresses.WebServerDataOffset, appData, "String Libraries", DownloadResult.FailedToDownloadSS, downloadStringStorage);
                            topicsList.Add(topic);
                        }
                        topic = new TopicDownloadDetails(offsetAddresses.WebServerDataOffset, offsetAddresses.VlpOffset, appData, "Web Server Configuration Data", DownloadResult.FailedToDownloadWebSrvData, downloadWebServer);
                        topicsList.Add(topic);

                        topic = new TopicDownloadDetails(offsetAddresses.DLUsOffset, offsetAddresses.FontsOffset, appData, "DLUs", DownloadResult.FailedToDownloadDlus, downloadDlus);
                        topicsList.Add(topic);

                        // In version 3, data tables run to the end of the file, so VLP ends at
                        // DataTablesOffset.
                        topic = new TopicDownloadDetails(offsetAddresses.DataTablesOffset, appData.Length, appData, "Data Tables", DownloadResult.FailedToDownloadDataTables, downloadDataTables);
                        topicsList.Add(topic);

                        // EXF-RC15 always gets the DLU backup in version 3, even without the Burn
                        // flag.
                        if (((downloadFlags & DownloadFlags.Burn) > 0) || (m_Props.PlcFamily == Plc_Type.EXF_RC15))
                        {
                            topic = new TopicDownloadDetails(0, 2, appData, "DLUs Backup", DownloadResult.FailedToBurnDlus, backupDlus);
                            topicsList.Add(topic);
                        }

                        if ((downloadFlags & DownloadFlags.Vlp) > 0) 
                        {
                            topic = new TopicDownloadDetails(offsetAddresses.VlpOffset, offsetAddresses.DataTablesOffset, appData, "VLP data", DownloadResult.FailedToDownloadVlp, downloadVlp);
                            topicsList.Add(topic);
                        }
                        break;
                    default:
                        // An unknown table version downloads nothing and returns Undefined.
                        return result;
                }

                if (AbortMission)
                    return result;
                // Its result is ignored here; the topics run either way.
                handleAppWithPassword(m_Props.Plc);
                result = downloadApp(appData, downloadFlags, topicsList);
                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Runs the topics in list order and stops at the first one whose delegate returns false,
        /// reporting its FailText and returning its OnFailResult. Topics built from an empty slice
        /// are skipped. Abort returns Undefined, and an empty or fully skipped list returns
        /// Success.
        /// </summary>
        private DownloadResult downloadApp(byte[] appBinData, DownloadFlags downloadFlags, List<TopicDownloadDetails> downloadTopics)
        {
            DownloadResult result = DownloadResult.Undefined;

            foreach (var item in downloadTopics)
            {
                if (AbortMission)
                    return result;

                if (item.NeedToDownload && !item.DownloadTopicFunction(item.binData))
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Failed to download " + item.FailText);
                    result = item.OnFailResult;
                    return result;
                }
            }

            return DownloadResult.Success;
        }
        #region --- download methods ---

        /// <summary>
        /// Erases and rewrites the fonts area, whose address the PLC supplies through
        /// getStartAddress. V130 and EXF-RC15 need extra handling. With older OS versions the fonts
        /// go to internal flash; with newer ones the lookup tables in binData are relocated and
        /// re-checksummed before sending. The method returns true only when the erase, the start
        /// notice and the transfer all succeed. The end notice is sent whatever the transfer
        /// result.
        /// </summary>
        private bool downloadFonts(byte[] binData)
        {
            bool success = false;
            ReadWriteRequest[] requests = null;
            int startAddress;
            MemoryAccessType memoryType;

            try
            {
                memoryType = MemoryAccessType.ExternalFlash;

                // Asks the PLC for the flash and SRAM addresses of the fonts; an OS that does not
                // answer gives 8388608 for both.
                startAddress = getStartAddress(EnhanchedPlcsAddresses.FlashFonts, 0);
                int sramFontsStartAddress = getStartAddress(EnhanchedPlcsAddresses.SRamFonts, 0);
                if ((m_Props.PlcFamily == Plc_Type.V130) || (m_Props.PlcFamily == Plc_Type.EXF_RC15))
                {
                    // Re-parses the OS version at download time with the same rule as the
                    // constructor, overwriting BiosVersion.
                    var vals = m_Props.Plc.Version.OSVersion.Split('.');//003.123(11043)//0.120
                    int.TryParse(vals[0], out m_Props.BiosVersion.Major);
                    int.TryParse(vals[1], out m_Props.BiosVersion.Minor);
                    // Both parts must be small. "0.120" gives Minor 120 and takes the relocation
                    // path, while "003.123(11043)" parses Minor as 0 and so selects internal
                    // flash.
                    if ((m_Props.BiosVersion.Major <= 3) && (m_Props.BiosVersion.Minor <= 2))
                    {
                        memoryType = MemoryAccessType.InternalFlash;
                    }
                    else
                    {
                        int lutQty = binData[24]; //this is the is the variation count, if>0 need to adjust font addresses to base library's start address. If 0, no need
                        // The lookup area is one 0x800 block plus one per variation, so lutQty 2
                        // gives 0x1800 bytes.
                        int adjLutSize = 0x800 + 0x800 * lutQty;
                        // The first entry's address at 0x804, minus the fonts start and the lookup
                        // size, gives the shift to apply. If the value at 0x804 is start + 0x1800
                        // + 0x100 with lutQty 2, the adjustment is 0x100, and every non-zero entry
                        // drops by 0x100.
                        int libAddressAdjustment = BitConverter.ToInt32(binData, 0x800 + 0x4) - startAddress - adjLutSize;
                        if (libAddressAdjustment != 0)
                        {
                            for (int lib = 0; lib < lutQty; lib++)
                            {
                                for (int i = 0; i < 255; i++)
                                {
                                    // Entry i of table lib is 8 bytes at 0x800 + lib*0x800 + i*8,
                                    // with its address in the last 4 bytes; zero addresses mark
                                    // unused entries and are left as they are.
                                    int lutEntryOffset = 0x800 + lib * 0x800 + i * 0x8 + 0x4;
                                    int libInternalAddress = BitConverter.ToInt32(binData, lutEntryOffset);
                                    if (libInternalAddress != 0)
                                    {
                                        libInternalAddress = libInternalAddress - libAddressAdjustment;
                                        Array.Copy(BitConverter.GetBytes(libInternalAddress), 0, binData, lutEntryOffset, sizeof(int));
                                    }
                                }
                                // Stores each table's SRAM location as a 4-byte value starting at
                                // byte 34 of the header: 0x800 past the SRAM fonts start, plus
                                // 0x800 per table.
                                Array.Copy(BitConverter.GetBytes(0x800 + sramFontsStartAddress + lib * 0x800), 0, binData, lib * 4 + 34, sizeof(int));
                            }
                            //prepare plc adjust block
                            byte[] tmpLib = new byte[adjLutSize];
                            Array.Copy(binData, 0, tmpLib, 0, tmpLib.Length);
                            // Bytes 26 to 29, where the checksum is stored, are zeroed in the copy
                            // so the old value does not count toward the new sum.
                            for (int i = CLR_COMMAND_GET_PARAMS; i < 30; i++)
                                tmpLib[i] = 0;
                            // Sums the header and lookup tables as signed 16-bit words in
                            // BitConverter order and keeps the low 24 bits; the result is written
                            // back into bytes 26 to 29 of binData.
                            int checksum = 0;
                            for (int i = 0; i < tmpLib.Length; i += 2)
                                checksum += BitConverter.ToInt16(tmpLib, i);
                            checksum = checksum & 0xffffff;
                            Array.Copy(BitConverter.GetBytes(checksum), 0, binData, CLR_COMMAND_GET_PARAMS, sizeof(int));
                        }
                    }
                }

                // The sector count rounds up: 150000 bytes with 65536-byte sectors is 2 full
                // sectors plus 18928 bytes, so 3 sectors.
                int sectorsNum = (binData.Length - binData.Length % m_Props.SectorSize) / m_Props.SectorSize;
                if (binData.Length % m_Props.SectorSize != 0)
                    sectorsNum++;
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Erasing flash for Fonts");
                success = erasePlcFlash(m_Props, memoryType, startAddress, m_Props.SectorSize, sectorsNum);
                if (success)
                    success = sendDownloadStart(m_Props.Plc, true, END_COMMAND_FONTS);
                if (AbortMission)
                    return false;
                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading Fonts to PLC");
          
                    BinaryRequest tmpBinary = new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_PROGRAMMING,
                        Address = startAddress,
                        SubCommand = (int)memoryType,
                        FlashBankSize = INT_FLASH_SECTOR_SIZE,
                        ChunkSizeAlignment = 2,
                        OutgoingBuffer = binData,
                        WaitForIdle = true
                    };
                    requests = new ReadWriteRequest[] { tmpBinary };

                    // Internal flash needs 8-byte chunks and a buffer length that is a multiple of
                    // 8, padded with 0xFF as in DownloadSysBinData.
                    if (memoryType == MemoryAccessType.InternalFlash)
                    {
                        tmpBinary.ChunkSizeAlignment = 8;

                        if (tmpBinary.OutgoingBuffer.Length % 8 != 0)
                        {
                            byte[] newOutgoingBuffer = new byte[tmpBinary.OutgoingBuffer.Length + 8 - tmpBinary.OutgoingBuffer.Length % 8];
                            for (int i = tmpBinary.OutgoingBuffer.Length; i < newOutgoingBuffer.Length; i++)
                                newOutgoingBuffer[i] = 0xFF;
                            Array.Copy(tmpBinary.OutgoingBuffer, 0, newOutgoingBuffer, 0, tmpBinary.OutgoingBuffer.Length);
                            tmpBinary.OutgoingBuffer = newOutgoingBuffer;
                        }
                    }
                    (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                    
                    if (AbortMission)
                        return false;
                    m_Props.Plc.ReadWrite(ref requests);
                    
                    if (AbortMission)
                        return false;
                    // The end notice goes out before the result is checked, so it is sent even
                    // after a failed transfer.
                    sendDownloadEnd(m_Props.Plc, END_COMMAND_FONTS, true);

                    success = tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success;
                }

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Erases the images area and writes the image library in two steps. First the whole buffer
        /// goes out with its length field, bytes 4 to 7, set to 0xFF. Then only those four bytes
        /// are written with the real length, under the same MessageKey. Erased flash reads 0xFF, so
        /// the length field holds its real value only after the body has been written. binData is
        /// changed in place.
        /// </summary>
        private bool downloadImages(byte[] binData)
        {
            bool success = false;
            ReadWriteRequest[] requests = null;
            int startAddress, oldBinDataLength;
            MemoryAccessType memoryType;

            try
            {
                memoryType = MemoryAccessType.ExternalFlash;

                int sectorsNum = (binData.Length - binData.Length % m_Props.SectorSize) / m_Props.SectorSize;
                if (binData.Length % m_Props.SectorSize != 0)
                    sectorsNum++;
                startAddress = getStartAddress(EnhanchedPlcsAddresses.FlashImages, 0);
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Erasing flash for Images");
                // The erase result gates the writes below; the result of the start notice is not
                // used.
                success = erasePlcFlash(m_Props, memoryType, startAddress, m_Props.SectorSize, sectorsNum);

                oldBinDataLength = BitConverter.ToInt32(binData, 4);
                // The real length was saved just above before being masked with 0xFF; the saved
                // value goes out in the second write.
                binData[4] = 0xFF;
                binData[4 + 1] = 0xFF;
                binData[4 + 2] = 0xFF;
                binData[4 + 3] = 0xFF;

                if (success)
                    sendDownloadStart(m_Props.Plc, true, END_COMMAND_IMG_LIB);
                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading Images to PLC");

                    BinaryRequest tmpBinary = new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_PROGRAMMING,
                        Address = startAddress,
                        SubCommand = (int)memoryType,
                        FlashBankSize = INT_FLASH_SECTOR_SIZE,
                        ChunkSizeAlignment = 2,
                        OutgoingBuffer = binData,
                        WaitForIdle = true,
                    };
                    requests = new ReadWriteRequest[1] { tmpBinary };

                    (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                    if (AbortMission)
                        return false;
                    m_Props.Plc.ReadWrite(ref requests);
                    if (AbortMission)
                        return false;
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
                    // The message key from the bulk write is passed to the follow-up length write.
                    int messageKey = tmpBinary.MessageKey;
                    success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);

                    if (success)
                    {
                        byte[] newData = BitConverter.GetBytes(oldBinDataLength);
                        tmpBinary = new BinaryRequest()
                        {
                            CommandCode = CLR_COMMAND_PROGRAMMING,
                            Address = startAddress + 4,
                            SubCommand = (int)memoryType,
                            FlashBankSize = INT_FLASH_SECTOR_SIZE,
                            ChunkSizeAlignment = 2,
                            OutgoingBuffer = newData,
                            WaitForIdle = true,
                            MessageKey = messageKey
                        };
                        requests = new ReadWriteRequest[1] { tmpBinary };
                        if (AbortMission)
                            return false;
                        m_Props.Plc.ReadWrite(ref requests);

                        if (AbortMission)
                            return false;
                        success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);

                        // The end notice is sent only after the length patch succeeds.
                        if (success)
                            sendDownloadEnd(m_Props.Plc, END_COMMAND_IMG_LIB, true);
                    }
                }

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Writes DLU blocks to SRAM, then reads each one back. binData starts with a 4-byte total
        /// size, followed by blocks of [length][address][length-4 data bytes]. Blocks are skipped
        /// until one whose address equals the SRAM DLU start plus four array elements. From there
        /// every block is written, and each request reuses the previous MessageKey. If no block
        /// matches, nothing is written and false is returned.
        /// </summary>
        private bool downloadDlus(byte[] binData)
        {
            bool success = false, started = false;
            int startAddress, offset, dlusArraySize, messageKey = 0, totalProgress = 0, currentProgress = 0, arrayElementSize;
            MemoryAccessType memoryType = MemoryAccessType.SRAM;
            DluBlock dluBlock;
            BinaryRequest tmpBinary;
            ReadWriteRequest[] requests;

            try
            {
                offset = 0;
                // Total size from the first 4 bytes; both loops stop once the offset reaches it.
                dlusArraySize = BitConverter.ToInt32(binData, 0);

                startAddress = getStartAddress(EnhanchedPlcsAddresses.SRamDlu, 0);
                // Reads the element size from byte 4 of the reply. With an SRAM start of 0x1000
                // and 8-byte elements, the first block written is the one for 0x1020.
                arrayElementSize = getStartAddress(EnhanchedPlcsAddresses.ArraySize, 4);
                offset = 4;
                startAddress = startAddress + offset * arrayElementSize;

                sendDownloadStart(m_Props.Plc, true, 0);

                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Downloading DLUs");
                if (OnCurrentProgressChanged != null)
                    OnCurrentProgressChanged(null, 0);

                started = false;
                do
                {
                    dluBlock = new DluBlock(binData, offset);
                    // Moves past the 8-byte header and the data: a block with BlockLength 20 holds
                    // 16 data bytes, so the next block starts 24 bytes later.
                    offset += sizeof(int) * 2;
                    offset += (dluBlock.BlockLength - sizeof(int)); // Calculates the offset for the next block

                    // Once the start block is found, every later block is written, whatever its
                    // address.
                    if (!started)
                        started = (startAddress == dluBlock.DownloadAddress);

                    if (started)
                    {
                        tmpBinary = new BinaryRequest
                        {
                            CommandCode = CLR_COMMAND_PROGRAMMING,
                            Address = dluBlock.DownloadAddress,
                            SubCommand = (int)memoryType,
                            FlashBankSize = INT_FLASH_SECTOR_SIZE,
                            ChunkSizeAlignment = 2,
                            OutgoingBuffer = dluBlock.BlockData,
                            WaitForIdle = true,
                            MessageKey = messageKey
                        };

                        requests = new ReadWriteRequest[] { tmpBinary };
                        if (AbortMission)
                            return false;
                        m_Props.Plc.ReadWrite(ref requests);

                        if (AbortMission)
                            return false;
                        messageKey = tmpBinary.MessageKey;
                        success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);
                    }

                    if (started && !success)
                        return false;

                    // Progress is the share of the array consumed so far.
                    if (OnCurrentProgressChanged != null)
                        OnCurrentProgressChanged(null, (float)(100 * offset) / dlusArraySize);

                    // Counts blocks so the verification pass can report progress per block.
                    totalProgress++;
                }
                while (offset < dlusArraySize);

                // Closes the write phase whether or not any block was written.
                sendDownloadEnd(m_Props.Plc, END_COMMAND_OTHER, true);

                // Resets the walk so the verification pass scans the same blocks from the first
                // one.
                offset = 4;
                currentProgress = 0;
                started = false;

                if (success) // Verify dlu values
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Verifying downloaded DLUs");
                    if (OnCurrentProgressChanged != null)
                        OnCurrentProgressChanged(null, 0);

                    do
                    {
                        dluBlock = new DluBlock(binData, offset);
                        offset += sizeof(int) * 2;
                        offset += (dluBlock.BlockLength - sizeof(int)); // Calculates the offset for the next block

                        if (!started)
                            started = (startAddress == dluBlock.DownloadAddress);

                        // Blocks before the start block count as verified without a read-back.
                        success = !started || verifyDataInPlc(m_Props.Plc, dluBlock.BlockData, dluBlock.DownloadAddress, (int)memoryType);
                        if (!success)
                            return false;

                        currentProgress++;
                        if (OnCurrentProgressChanged != null)
                            OnCurrentProgressChanged(null, (float)(100 * currentProgress) / totalProgress);
                    }
                    while (offset < dlusArraySize);
                }

                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Erases and rewrites the string-library area at the family's StringLibAddress. Data
        /// needing more than 128 sectors, that is more than 8388608 bytes with 65536-byte sectors,
        /// is refused with false. The end notice follows only a successful transfer.
        /// </summary>
        private bool downloadStringStorage(byte[] binData)
        {
            bool success = false;
            ReadWriteRequest[] requests = null;
            int startAddress;
            MemoryAccessType memoryType;

            try
            {
                memoryType = MemoryAccessType.ExternalFlash;
                int sectorsNum = (binData.Length - binData.Length % m_Props.SectorSize) / m_Props.SectorSize;
                if (binData.Length % m_Props.SectorSize != 0)
                    sectorsNum++;
                // Checked before erasing, so oversize data leaves the flash untouched.
                if (sectorsNum > 128)
                    return false;

                startAddress = m_Props.StringLibAddress;

                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Erasing flash for String Libraries");
                success = erasePlcFlash(m_Props, memoryType, startAddress, m_Props.SectorSize, sectorsNum);

                if (success)
                    success = sendDownloadStart(m_Props.Plc, true, END_COMMAND_OTHER);
                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading String Libraries to PLC");

                    BinaryRequest tmpBinary = new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_PROGRAMMING,
                        Address = startAddress,
                        SubCommand = (int)memoryType,
                        FlashBankSize = INT_FLASH_SECTOR_SIZE,
                        ChunkSizeAlignment = 2,
                        OutgoingBuffer = binData,
                        WaitForIdle = true,
                    };
                    requests = new ReadWriteRequest[] { tmpBinary };

                    (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                    if (AbortMission)
                        return false;
                    m_Props.Plc.ReadWrite(ref requests);
                    
                    if (AbortMission)
                        return false;
                    success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);
                    if (success)
                        sendDownloadEnd(m_Props.Plc, END_COMMAND_OTHER, true);
                }

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Writes web server configuration data to the area the PLC reports for FlashLog. The
        /// erase, and with it the whole download, happens only if the size in bytes 4 to 7 of the
        /// same reply is at least the data length. Otherwise success stays false and the method
        /// returns false without writing.
        /// </summary>
        private bool downloadWebServer(byte[] binData)
        {
            bool success = false;
            ReadWriteRequest[] requests = null;
            int startAddress;
            MemoryAccessType memoryType;

            try
            {
                memoryType = MemoryAccessType.ExternalFlash;
                int sectorsNum = (binData.Length - binData.Length % m_Props.SectorSize) / m_Props.SectorSize;
                if (binData.Length % m_Props.SectorSize != 0)
                    sectorsNum++;
                startAddress = getStartAddress(EnhanchedPlcsAddresses.FlashLog, 0);

                // For 20000 bytes of data, the size the PLC reports here must be 20000 or more.
                if (getStartAddress(EnhanchedPlcsAddresses.FlashLog, 0x4) >= binData.Length)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Erasing flash for Web Server Configuration");
                    success = erasePlcFlash(m_Props, memoryType, startAddress, m_Props.SectorSize, sectorsNum);
                }


                if (success)
                    success = sendDownloadStart(m_Props.Plc, true, END_COMMAND_OTHER);
                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading Web Server Configuration to PLC");

                    BinaryRequest tmpBinary = new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_PROGRAMMING,
                        Address = startAddress,
                        SubCommand = (int)memoryType,
                        FlashBankSize = INT_FLASH_SECTOR_SIZE,
                        ChunkSizeAlignment = 2,
                        OutgoingBuffer = binData,
                        WaitForIdle = true,
                    };
                    requests = new ReadWriteRequest[] { tmpBinary };

                    (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                    if (AbortMission)
                        return false;
                    m_Props.Plc.ReadWrite(ref requests);
                    if (AbortMission)
                        return false;
                    success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);
                    if (success)
                        sendDownloadEnd(m_Props.Plc, END_COMMAND_OTHER, true);
                }

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Writes each data table in binData to the PLC's data-table memory, packed back to back
        /// from address 0. binData[0] is the table count, and table 1's record starts at count*2.
        /// The record offset of each later table is a 16-bit value at 2 + (n-2)*2. Each record
        /// holds a 16-bit size, and its data starts 32 bytes in. The method returns true unless it
        /// is aborted or an exception occurs.
        /// </summary>
        private bool downloadDataTables(byte[] binData)
        {
            ReadWriteRequest[] requests = null;
            int tbln, lastAddr = 0, tsiz, startAddress;

            byte[] data;
            try
            {
                tbln = binData[0];
                startAddress = 0;

                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Downloading Data Tables");

                for (int n = 1; n <= tbln; n++)
                {
                    // With 3 tables, table 1 starts at offset 6, and the record offsets of tables
                    // 2 and 3 sit at bytes 2 and 4.
                    if (n == 1)
                        lastAddr = tbln * 2;
                    else
                        lastAddr = BitConverter.ToUInt16(binData, 2 + (n - 2) * 2);
                    tsiz = BitConverter.ToUInt16(binData, lastAddr);


                    // A zero-size table writes nothing, and the running address does not move for
                    // it.
                    if (tsiz != 0)
                    {
                        data = new byte[tsiz];
                        Array.Copy(binData, lastAddr + 32, data, 0, tsiz);

                        if (tsiz <= UInt16.MaxValue)
                        {

                            // One row of tsiz bytes, written at the running address.
                            WriteDataTables writeDataTable = new WriteDataTables()
                            {
                                StartAddress = (uint)startAddress,
                                RowSizeInBytes = (uint)tsiz,
                                NumberOfRowsToWrite = 1,
                                NumberOfBytesToWriteInRow = (ushort)tsiz,
                                Values = data.ToList()
                            };

                            requests = new ReadWriteRequest[] { writeDataTable };
                            (requests[0] as WriteDataTables).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                            if (AbortMission)
                                return false;
                            m_Props.Plc.ReadWrite(ref requests);
                            if (AbortMission)
                                return false;

                        }
                        else
                        {
                            byte[] data1 = new byte[UInt16.MaxValue];
                            byte[] data2 = new byte[tsiz- UInt16.MaxValue];

                            Array.Copy(data, 0, data1, 0, data1.Length);
                            Array.Copy(data, UInt16.MaxValue, data2, 0, data2.Length);

                            WriteDataTables writeDataTable1 = new WriteDataTables()
                            {
                                StartAddress = (uint)startAddress,
                                RowSizeInBytes = UInt16.MaxValue,
                                NumberOfRowsToWrite = 1,
                                NumberOfBytesToWriteInRow = UInt16.MaxValue,
                                Values = data1.ToList()
                            };

                            requests = new ReadWriteRequest[] { writeDataTable1 };
                            (requests[0] as WriteDataTables).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                            if (AbortMission)
                                return false;
                            m_Props.Plc.ReadWrite(ref requests);
                            (requests[0] as WriteDataTables).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
                            if (AbortMission)
                                return false;

                            WriteDataTables writeDataTable2 = new WriteDataTables()
                            {
                                StartAddress = (uint)(startAddress + UInt16.MaxValue),
                                RowSizeInBytes = (uint)(tsiz - UInt16.MaxValue),
                                NumberOfRowsToWrite = 1,
                                NumberOfBytesToWriteInRow = (UInt16)(tsiz - UInt16.MaxValue),
                                Values = data2.ToList()
                            };

                            requests = new ReadWriteRequest[] { writeDataTable2 };
                            (requests[0] as WriteDataTables).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                            if (AbortMission)
                                return false;
                            m_Props.Plc.ReadWrite(ref requests);
                            if (AbortMission)
                                return false;
                        }

                    }
                    // The next table starts right after this one's bytes, so tables of 100 and 40
                    // bytes go to addresses 0 and 100, and a third goes to 140.
                    startAddress += tsiz;
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is WriteDataTables)
                    (requests[0] as WriteDataTables).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Asks the PLC to back up its DLUs. It waits for idle flash before the request, then after
        /// it, with a 100 ms pause between the reply and the final wait. The parameter exists only
        /// to match DownloadTopicDelegate and is never read.
        /// </summary>
        private bool backupDlus(byte[] dummyJustForDelegateSignature)
        {
            ReadWriteRequest[] requests = null;
            BinaryRequest tmpBinary;
            bool success;

            try
            {
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Waiting for DLUs Back-Up End");
                waitForFlashIdle(m_Props.Plc);

                tmpBinary = new BinaryRequest()
                {
                    CommandCode = CLR_COMMAND_BACKUP_DLUS,
                    WaitForIdle = true,
                };
                requests = new ReadWriteRequest[] { tmpBinary };
                (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                if (AbortMission)
                    return false;
                m_Props.Plc.ReadWrite(ref requests);
                if (AbortMission)
                    return false;

                success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);

                Thread.Sleep(100);

                waitForFlashIdle(m_Props.Plc);

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Writes VLP data to the flash area the PLC reports, then programs two 0xAA bytes at
        /// offset 0x28 under the same MessageKey. The bulk write goes first, so those two bytes
        /// change from their erased 0xFF only after the rest is in place. The PLC is blinded and
        /// sent a download start before the erase, and no end notice is sent in this method.
        /// </summary>
        private bool downloadVlp(byte[] binData)
        {
            bool success = false;
            ReadWriteRequest[] requests = null;
            int startAddress, messageKey, sectorNum;
            MemoryAccessType memoryType;
            BinaryRequest tmpBinary;

            try
            {
                memoryType = MemoryAccessType.ExternalFlash;

                sectorNum = (binData.Length - binData.Length % m_Props.SectorSize) / m_Props.SectorSize;
                if (binData.Length % m_Props.SectorSize != 0)
                    sectorNum++;

                // Blinds the PLC, then waits for idle flash before anything is erased.
                Plc_Blind(m_Props.Plc);

                waitForFlashIdle(m_Props.Plc);

                sendDownloadStart(m_Props.Plc, true, 0);

                startAddress = getStartAddress(EnhanchedPlcsAddresses.FlashVlp, 0);

                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Erasing Flash Sectors");
                success = erasePlcFlash(m_Props, memoryType, startAddress, m_Props.SectorSize, sectorNum);

                if (success)
                {
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Downloading the VLP data to PLC");

                    waitForFlashIdle(m_Props.Plc);

                    tmpBinary = new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_PROGRAMMING,
                        Address = startAddress,
                        SubCommand = (int)memoryType,
                        FlashBankSize = INT_FLASH_SECTOR_SIZE,
                        ChunkSizeAlignment = 2,
                        OutgoingBuffer = binData,
                        WaitForIdle = true,
                    };
                    requests = new ReadWriteRequest[] { tmpBinary };

                    (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                    if (AbortMission)
                        return false;
                    m_Props.Plc.ReadWrite(ref requests);
                    if (AbortMission)
                        return false;
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;

                    messageKey = tmpBinary.MessageKey;
                    success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);

                    if (success)
                    {
                        byte[] validatorData = new byte[2];
                        validatorData[0] = 0xAA;
                        validatorData[1] = 0xAA;
                        waitForFlashIdle(m_Props.Plc);
                        tmpBinary = new BinaryRequest()
                        {
                            CommandCode = CLR_COMMAND_PROGRAMMING,
                            Address = startAddress + 0x28,
                            SubCommand = (int)memoryType,
                            ChunkSizeAlignment = 2,
                            OutgoingBuffer = validatorData,
                            WaitForIdle = true,
                            MessageKey = messageKey
                        };
                        requests = new ReadWriteRequest[] { tmpBinary };

                        (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                        if (AbortMission)
                            return false;
                        m_Props.Plc.ReadWrite(ref requests);
                        if (AbortMission)
                            return false;
                        waitForFlashIdle(m_Props.Plc);
                        
                        success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);
                    }
                }

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        /// <summary>
        /// Asks the PLC for a memory area descriptor, choosing the area by SubCommand, and reads a
        /// 4-byte integer at offsetInData from the reply. Offset 0 is the start address; callers
        /// read offset 4 as a size or an element size. Any non-success reply gives the same
        /// fallback, whatever offset was asked for.
        /// </summary>
        private int getStartAddress(EnhanchedPlcsAddresses addressType, int offsetInData)
        {
            BinaryRequest tmpBinary = new BinaryRequest()
            {
                CommandCode = CLR_COMMAND_GET_UNIQUE_ID,
                SubCommand = (int)addressType,
            };
            ReadWriteRequest[] requests = new ReadWriteRequest[] { tmpBinary };
            m_Props.Plc.ReadWrite(ref requests);

            if (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success)
                return BitConverter.ToInt32(tmpBinary.IncomingBuffer, offsetInData);
            else
                return 8388608;  // OS version doesn't support this freature - default use highbyte 0x800000
        }

        #endregion --- download methods ---

        #region --- verify functions ---

        /// <summary>
        /// Reads back the palette, fonts and images from their backup addresses in external flash
        /// and compares each with the data sent, stopping at the first mismatch. Each step first
        /// waits 500 ms and for idle flash. props is a copy of m_Props, so the addresses are the
        /// ones in force when DownloadMisc made the call.
        /// </summary>
        private bool verifyMisc(tyPropsUDT props, byte[] paletteData, byte[] fontsData, byte[] imagesData)
        {
            try
            {
                if (AbortMission)
                    return false;
                Thread.Sleep(500);
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Verifying downloaded Palette...");
                waitForFlashIdle(props.Plc);
                bool success = verifyDataInPlc(props.Plc, paletteData, props.BackupPaletteAddress, (int)MemoryAccessType.ExternalFlash);

                if (success)
                {
                    if (AbortMission)
                        return false;
                    Thread.Sleep(500);
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Verifying downloaded System Fonts...");
                    waitForFlashIdle(m_Props.Plc);

                    success = verifyDataInPlc(props.Plc, fontsData, props.BackupFontsAddress, (int)MemoryAccessType.ExternalFlash);
                }

                if (success)
                {
                    if (AbortMission)
                        return false;
                    Thread.Sleep(500);
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Verifying downloaded System Images...");
                    waitForFlashIdle(m_Props.Plc);

                    success = verifyDataInPlc(props.Plc, imagesData, props.BackupImagesAddress, (int)MemoryAccessType.ExternalFlash);
                }

                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads binData.Length bytes from address and compares them byte by byte; a reply of a
        /// different length, an abort or any exception gives false.
        /// </summary>
        private bool verifyDataInPlc(PLC plc, byte[] binData, int address, int subCommand)
        {
            try
            {
                if (AbortMission)
                    return false;
                bool success = false;
                byte[] receivedBinaryData = getPlcFlashData(plc, address, binData.Length, subCommand);

                // The lengths must match exactly before any byte is compared.
                if (receivedBinaryData.Length == binData.Length)
                {
                    success = true;
                    for (int i = 0; i < binData.Length; i++)
                        if (receivedBinaryData[i] != binData[i])
                        {
                            success = false;
                            break;
                        }
                }

                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads length bytes from the given memory with CommandCode 1 and returns the request's
        /// IncomingBuffer. Exceptions propagate to the caller, and the progress handler is detached
        /// in finally either way.
        /// </summary>
        private byte[] getPlcFlashData(PLC plc, int address, int length, int subCommand)
        {
            ReadWriteRequest[] requests = null;

            try
            {
                requests = new ReadWriteRequest[] { 
                                                    new BinaryRequest
                                                        {
                                                            CommandCode = 1,
                                                            Address = address,
                                                            ElementsCount = length,
                                                            FlashBankSize = BKP_PALETTE_ADDRESS_V350,
                                                            ChunkSizeAlignment = 2,
                                                            SubCommand = subCommand
                                                        }
                };
                (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                plc.ReadWrite(ref requests);

                return (requests[0] as BinaryRequest).IncomingBuffer;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        #endregion --- verify functions ---

        #region --- gamma correction functions ---

        /// <summary>
        /// Builds the palette download image: a 24-byte header, then each input palette twice, each
        /// copy as a 1028-byte block from generateSinglePalette. Only whole 1024-byte palettes
        /// count, so trailing bytes are dropped. For example, 2048 input bytes give 2 palettes, 4
        /// blocks of 1028 bytes, and 24 + 4112 = 4136 bytes out. crc covers only the blocks, not
        /// the header.
        /// </summary>
        private byte[] preparePaletteDataForDownload(tyPropsUDT props, byte[] binData, out int crc)
        {
            int palettesQty = binData.Length / 1024;
            List<byte> palettesList = new List<byte>();
            List<byte> binPalette = new List<byte>();
            for (int i = 0; i < palettesQty; i++)
            {
                // Numerator 10 means no correction; 6 gives gamma 0.6.
                int gammaNumerator = 10;
                //V350 cameras colors
                if (props.PlcFamily == Plc_Type.SM35_J
                || props.PlcFamily == Plc_Type.V350
                || props.PlcFamily == Plc_Type.V430_J
                || props.PlcFamily == Plc_Type.SM43_J
                || props.PlcFamily == Plc_Type.SX43_J
                || props.PlcFamily == Plc_Type.SM70_J
                || props.PlcFamily == Plc_Type.SM70_OEM
                || props.PlcFamily == Plc_Type.V700)
                {
                    // For the camera-color families the display type picks the numerator; any
                    // other display type keeps 10.
                    if ((_displayType == "L1") || (_displayType == "L2"))
                        gammaNumerator = 6;
                    else if (_displayType == "L3")
                        gammaNumerator = 10;
                }

                // This is here to override gamma correction for V350J
                // Should not be configured via sysFonts
                if (_gammaNumerator != -1)
                {
                    gammaNumerator = _gammaNumerator;
                }
                else if (props.PlcFamily == Plc_Type.V350 || props.PlcFamily == Plc_Type.V430_J)
                {
                    gammaNumerator = 6;
                }

                // Each palette is added twice in a row.
                byte[] paletteData = generateSinglePalette(props, gammaNumerator, binData, i);
                palettesList.AddRange(paletteData);
                palettesList.AddRange(paletteData);
            }
            byte[] palettes = palettesList.ToArray();

            // The value returned through crc is copied into the header by DownloadMisc.
            crc = CalcCrc(palettes);

            binPalette.Add(80); // P
            binPalette.Add(84); // T
            binPalette.Add(1);
            // Palette count is stored as one byte, so a count above 255 keeps only its low 8 bits.
            binPalette.Add((Byte)palettesQty);
            // Four 0xFF bytes hold the CRC's place at offset 4.
            binPalette.AddRange(BitConverter.GetBytes(UInt32.MaxValue));
            binPalette.AddRange(new byte[16]);

            List<byte> binDataFinal = new List<byte>();
            binDataFinal.AddRange(binPalette);
            binDataFinal.AddRange(palettes);

            return binDataFinal.ToArray();
        }

        /// <summary>
        /// Returns one 1028-byte block: three header bytes (two markers and the gamma numerator), a
        /// zero byte, then the 1024 bytes of palette number index from binData. When the numerator
        /// is not 10, all of binData is gamma-corrected first, and the block is cut from the
        /// corrected copy. The caller's array is left unchanged.
        /// </summary>
        private byte[] generateSinglePalette(tyPropsUDT props, int gammaNumerator, byte[] binData, int index)
        {
            byte[] normalBinPalette = new byte[1028];

            normalBinPalette[0] = 80; // P
            normalBinPalette[1] = 72; // H
            normalBinPalette[2] = (byte)gammaNumerator;

            if (gammaNumerator != 10)
            {
                // Numerator 6 gives gamma 0.6, which gammaCorrectedPalette turns into an exponent
                // of about 1.667.
                float gamma = (float)(gammaNumerator / 10f);

                binData = gammaCorrectedPalette(props, binData, gamma);
            }

            Array.Copy(binData, index * 1024, normalBinPalette, 4, 1024);

            return normalBinPalette;
        }

        /// <summary>
        /// Applies a luminance-only gamma curve to every 4-byte colour entry. Bytes 0 to 2 become a
        /// luma value and two colour-difference values; the normalized luma is raised to 1/gamma
        /// and, for some entries, scaled. The values are converted back and clamped to 0..255. Byte
        /// 3 is copied unchanged, and the output is a new array of the same length.
        /// </summary>
        private byte[] gammaCorrectedPalette(tyPropsUDT props, byte[] palette, float gammaValue)
        {
            float gammaCorrection = 1 / gammaValue;
            byte[] correctedPalette = new byte[palette.Length];

            for (int i = 0; i < palette.Length / 4; i++)
            {
                byte[] color = new byte[4]; //BGRA
                float[] res = new float[3];
                Array.Copy(palette, i * 4, color, 0, 4);

                // BGRA don't touch alpha

                float[] yuv = new float[3];

                // Calculate YUV
                yuv[0] = (float)0.299 * color[0] + (float)0.587 * color[1] + (float)0.114 * color[2];
                yuv[1] = (float)0.596 * color[0] - (float)0.275 * color[1] - (float)0.321 * color[2];
                yuv[2] = (float)0.212 * color[0] - (float)0.523 * color[1] + (float)0.311 * color[2];

                // Correct the Luminance by (Y[0]/255)^(1/Gamma)*255 => (Y[0]/255)
                float normalizedY = yuv[0] / 255;
                // With gamma 0.6 the exponent is 1/0.6 ≈ 1.667. A luma of 127.5 normalizes to 0.5,
                // and 0.5^1.667 ≈ 0.315 gives about 80.3, so mid-tones get darker.
                float correctedY = (float)(Math.Pow(normalizedY, gammaCorrection) * 255);
                yuv[0] = correctedY;

                //V350 cameras colors
                if (props.PlcFamily == Plc_Type.V350
                || props.PlcFamily == Plc_Type.SM35_J
                || props.PlcFamily == Plc_Type.V430_J
                || props.PlcFamily == Plc_Type.SM43_J
                || props.PlcFamily == Plc_Type.SX43_J
                || props.PlcFamily == Plc_Type.SM70_J
                || props.PlcFamily == Plc_Type.SM70_OEM
                || props.PlcFamily == Plc_Type.V700)
                {
                    // i % 256 is the entry's position inside its 256-entry palette (1024 bytes /
                    // 4), so the same entries are adjusted in every palette. The factors scale the
                    // corrected luma before the conversion back.
                    switch (i % 256)
                    {
                        case 0x8:
                            yuv[0] = yuv[0] * 0.8f;
                            break;

                        case 0x0D:
                        case 0x0C:
                            yuv[0] = yuv[0] * 0.9f;
                            break;

                        case 0x14:
                            yuv[0] = yuv[0] * 1.1f;
                            break;

                        case 0x0F:
                        case 0x15:
                        case 0x16:
                        case 0x17:
                        case 0x18:
                            yuv[0] = yuv[0] * 1.05f;
                            break;

                        case 0x21:
                            yuv[0] = yuv[0] * 1.03f;
                            break;

                        case 0x22:
                            yuv[0] = yuv[0] * 1.05f;
                            break;

                        case 0x23:
                            yuv[0] = yuv[0] * 1.07f;
                            break;

                        case 0x25:
                            yuv[0] = yuv[0] * 1.08f;
                            break;

                        case 0x26:
                            yuv[0] = yuv[0] * 1.05f;
                            break;

                        case 0x27:
                            yuv[0] = yuv[0] * 1.03f;
                            break;

                        case 0x034:
                            yuv[0] = yuv[0] * 0.85f;
                            break;

                        case 0x035:
                        case 0x036:
                        case 0x037:
                            yuv[0] = yuv[0] * 0.84f;
                            break;

                        case 0x38:
                            yuv[0] = yuv[0] * 0.83f;
                            break;

                        case 0x039:
                        case 0x03A:
                            yuv[0] = yuv[0] * 1.06f;
                            break;

                        case 0x3C:
                        case 0x3D:
                        case 0x3E:
                        case 0x3f:
                        case 0x40:
                        case 0x41:
                            yuv[0] = yuv[0] * 0.92f;
                            break;

                        case 0x42:
                            yuv[0] = yuv[0] * 1.09f;
                            break;

                        case 0x58:
                            yuv[0] = yuv[0] * 1.05f;
                            break;

                        case 0x075:
                            yuv[0] = yuv[0] * 0.73f;
                            break;

                        case 0x076:
                        case 0x077:
                        case 0x078:
                            yuv[0] = yuv[0] * 0.78f;
                            break;

                        case 0x079:
                        case 0x07A:
                            yuv[0] = yuv[0] * 0.88f;
                            break;

                        case 0x7C:
                        case 0x7D:
                            yuv[0] = yuv[0] * 0.92f;
                            break;

                        default:
                            break;
                    }
                }

                // Back to RGB
                res[0] = yuv[0] + (float)0.956 * yuv[1] + (float)0.62 * yuv[2];
                res[1] = yuv[0] - (float)0.272 * yuv[1] - (float)0.647 * yuv[2];
                res[2] = yuv[0] - (float)1.108 * yuv[1] + (float)1.705 * yuv[2];

                // Handle overflow
                for (int j = 0; j < 0x003; j++)
                {
                    if (res[j] > 255)
                        res[j] = 255;

                    if (res[j] < 0)
                        res[j] = 0;

                    // Values are clamped first, so Convert.ToByte never sees a value outside
                    // 0..255 and only rounds to the nearest integer.
                    color[j] = Convert.ToByte(res[j]);
                }
                Array.Copy(color, 0, correctedPalette, i * 4, 4);
            }

            return correctedPalette;
        }

        #endregion --- gamma correction functions ---

        #region --- bin stream functions ---

        /// <summary>
        /// Writes one stream to external flash at address, between a start notice and an end
        /// notice. The start notice and the programming request both carry sub-command 1, the same
        /// number as MemoryAccessType.ExternalFlash; only the end notice carries
        /// downloadEndCommand. The end notice is sent whether or not the transfer succeeded, and
        /// the return value is the transfer's result.
        /// </summary>
        private bool downloadBinStreamToPLC(tyPropsUDT props, byte[] dataStream, int address, int downloadEndCommand)
        {
            ReadWriteRequest[] requests = null;
            bool success;

            try
            {
                if (AbortMission)
                    return false;
                success = false;

                success = sendDownloadStart(props.Plc, true, END_COMMAND_FONTS);
                if (success)
                {
                    BinaryRequest tmpBinary = new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_PROGRAMMING,
                        Address = address,
                        SubCommand = END_COMMAND_FONTS,
                        OutgoingBuffer = dataStream,
                        ChunkSizeAlignment = 2,
                        WaitForIdle = true
                    };
                    requests = new ReadWriteRequest[] { tmpBinary };

                    (requests[0] as BinaryRequest).OnProgressStatusChanged += EnhancedPlcDownloader_OnProgressStatusChanged;
                    if (AbortMission)
                        return false;
                    props.Plc.ReadWrite(ref requests);
                    if (AbortMission)
                        return false;
                    success = (tmpBinary.PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success);
                    sendDownloadEnd(props.Plc, downloadEndCommand, true);
                }

                return success;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (requests != null && requests[0] is BinaryRequest)
                    (requests[0] as BinaryRequest).OnProgressStatusChanged -= EnhancedPlcDownloader_OnProgressStatusChanged;
            }
        }

        #endregion --- bin stream functions ---

        #region --- plc helper functions ---

        /// <summary>
        /// Sends command 11 with sub-command 2, then sleeps 200 ms. It returns false only if
        /// sending throws; the reply is not inspected.
        /// </summary>
        internal bool Plc_Blind(PLC plc)
        {
            ReadWriteRequest[] requests;

            try
            {
                requests = new ReadWriteRequest[1]{
                    new BinaryRequest
                        {
                            CommandCode = 11, // Blind the PLC before flash access
                            SubCommand = 2
                        }
                };
                plc.ReadWrite(ref requests);

                Thread.Sleep(200); // Giving the Plc time to get ready after 'blind'

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends command 19 with sub-command 0; as with Plc_Blind, the reply is not inspected.
        /// </summary>
        internal bool Plc_Unblind(PLC plc)
        {
            ReadWriteRequest[] requests;

            try
            {
                requests = new ReadWriteRequest[]{
                    new BinaryRequest
                        {
                            CommandCode = 19, // Removing the temporary blinding
                            SubCommand = 0
                        }
                };
                plc.ReadWrite(ref requests);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks that the PLC accepts the default password. If verification fails for any reason
        /// other than PasswordVerificationFailed, the password is reset and verified again. A
        /// success, or a PasswordVerificationFailed reply on the first try, returns true;
        /// exceptions give false.
        /// </summary>
        private bool handleAppWithPassword(PLC plc)
        {
            try
            {
                byte[] pass;
                bool result = false;
                BinaryRequest.ePlcReceiveResult plcReceiveResult = BinaryRequest.ePlcReceiveResult.Undefined;

                pass = Encoding.ASCII.GetBytes(DEFAULT_PASSWORD);
                if (!verifyPassword(plc, pass, out plcReceiveResult) && plcReceiveResult != BinaryRequest.ePlcReceiveResult.PasswordVerificationFailed) // Verify password to ensure defualt password is set
                {
                    resetPassword(plc);
                    result = verifyPassword(plc, pass, out plcReceiveResult);
                    // After a reset, true needs both a successful verify and no
                    // PasswordVerificationFailed reply.
                    result &= (plcReceiveResult != BinaryRequest.ePlcReceiveResult.PasswordVerificationFailed);
                }
                else
                    result = true;

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the password bytes with the verify command and returns true only on Success. The
        /// reply code goes out through plcReceiveResult, or Undefined if sending threw.
        /// </summary>
        private bool verifyPassword(PLC plc, byte[] password, out BinaryRequest.ePlcReceiveResult plcReceiveResult)
        {
            BinaryRequest tmpBinary;
            ReadWriteRequest[] requests;

            try
            {
                tmpBinary = new BinaryRequest()
                {
                    CommandCode = CLR_COMMAND_VERIFY_PASSWORD,
                    OutgoingBuffer = password
                };
                requests = new ReadWriteRequest[] { tmpBinary };
                plc.ReadWrite(ref requests);

                plcReceiveResult = tmpBinary.PlcReceiveResult;

                if (plcReceiveResult == BinaryRequest.ePlcReceiveResult.Success)
                    return true;
                else
                    return false;
            }
            catch
            {
                plcReceiveResult = BinaryRequest.ePlcReceiveResult.Undefined;
                return false;
            }
        }

        /// <summary>
        /// Sends the set-password command with no data; exceptions propagate to the caller.
        /// </summary>
        private void resetPassword(PLC plc)
        {
            BinaryRequest tmpBinary = new BinaryRequest()
            {
                CommandCode = CLR_COMMAND_SET_PASSWORD
            };
            ReadWriteRequest[] requests;
            requests = new ReadWriteRequest[] { tmpBinary };
            plc.ReadWrite(ref requests);
        }

        /// <summary>
        /// Sends the end notice with the given sub-command. Status text appears only when silent is
        /// false, and exceptions propagate; DownloadSysBinData catches them itself.
        /// </summary>
        private void sendDownloadEnd(PLC plc, int subCommand, bool silent)
        {
            if (!silent)
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Sending Download End");
            ReadWriteRequest[] requests = new ReadWriteRequest[]{
                new BinaryRequest()
                {
                    CommandCode = CLR_COMMAND_PROGRAM_END,
                    SubCommand = subCommand
                }
            };
            plc.ReadWrite(ref requests);
        }

        /// <summary>
        /// Forwards percent-complete notices as progress and treats a None notice as 100%; other
        /// notice types are ignored.
        /// </summary>
        private void EnhancedPlcDownloader_OnProgressStatusChanged(RequestProgress requestProgress)
        {
            if (requestProgress.NotificationType == RequestProgress.en_NotificationType.TotalPercentageComplete)
            {
                if (OnCurrentProgressChanged != null)
                    OnCurrentProgressChanged(null, (float)requestProgress.PercentageUnRounded);
            }
            else if (requestProgress.NotificationType == RequestProgress.en_NotificationType.None)
            {
                if (OnCurrentProgressChanged != null)
                    OnCurrentProgressChanged(null, 100);
            }

        }

        /// <summary>
        /// Puts the PLC into the mode a memory type needs: external and serial flash need factory
        /// boot (PlcPreBoot), and internal flash needs boot (PlcBoot). Other memory types return
        /// false. If the PLC is in another mode, it is stopped into the right one, given 1 s, then
        /// checked again. Once the target mode is known, WaitForIdleAfterEachChunk is set from the
        /// current version through ref.
        /// </summary>
        private bool preparePlcForDownload(ref tyPropsUDT props, MemoryAccessType memoryType)
        {
            try
            {
                PlcVersion plcVer;
                string opLcModel = "";
                bool result = false;

                plcVer = props.Plc.Version;

                switch (memoryType)
                {
                    case MemoryAccessType.ExternalFlash:
                    case MemoryAccessType.SerialFlash:
                        opLcModel = props.PlcPreBoot;
                        break;
                    case MemoryAccessType.InternalFlash:
                        opLcModel = props.PlcBoot;
                        break;
                }
                // None and SRAM leave the target empty, so this method never prepares those memory
                // types.
                if (String.IsNullOrEmpty(opLcModel))
                    return false;
                if (plcVer.OPLCModel != opLcModel)
                {
                    switch (memoryType)
                    {
                        case MemoryAccessType.ExternalFlash:
                        case MemoryAccessType.SerialFlash:
                            {
                                if (props.PlcFamily == Plc_Type.EXF_RC15)
                                    props.Plc.StopAt(PlcStartMode.PreBootFull, 1000, true);
                                else
                                    props.Plc.StopAt(PlcStartMode.PreBootFull, 5000, false);
                                break;
                            }

                        case MemoryAccessType.InternalFlash:
                            {
                                if (props.PlcFamily == Plc_Type.EXF_RC15)
                                    props.Plc.StopAt(PlcStartMode.Boot, 1000, true);
                                else
                                    props.Plc.StopAt(PlcStartMode.Boot, 5000, false);
                                break;
                            }
                    }
                    // Gives the PLC time to restart in the new mode before the model string is
                    // read again.
                    Thread.Sleep(1000);

                    plcVer = props.Plc.Version;
                    if (plcVer.OPLCModel == opLcModel)
                        result = true;
                    else
                        result = false;
                }
                else
                    result = true;

                setWaitForIdleAfterEachChunk(plcVer, ref props);

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks that the PLC's reported model maps to the configured family. One exception
        /// applies: a V1210 configuration is accepted in either factory boot mode when the model
        /// maps to V1040. The two share a factory boot string, and getPlcTypeFromPlcModel maps that
        /// string to V1040. Mismatches and exceptions are reported as status text and give false.
        /// </summary>
        internal bool IsPlcTypesIdentical()
        {
            try
            {
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Checking if PLC matches PLC Family in Download File configuration");
                PlcVersion plcVer = m_Props.Plc.Version;
                PlcStartMode plcStartMode = GetPlcMode();

                if (m_Props.PlcFamily != getPlcTypeFromPlcModel(plcVer.OPLCModel))
                {
                    // A V1210 mismatch outside factory boot, or any other family's mismatch, falls
                    // through to the generic message below.
                    if ((plcStartMode == PlcStartMode.PreBootFull) || (plcStartMode == PlcStartMode.PreBootHalf))
                    {
                        if (m_Props.PlcFamily == Plc_Type.V1210)
                        {
                            if (getPlcTypeFromPlcModel(plcVer.OPLCModel) == Plc_Type.V1040)
                                return true;
                            else
                            {
                                if (OnCurrentActionChanged != null)
                                    OnCurrentActionChanged(null, "PLC type mismatch, this application is devoted to " + PlcTypeToString(m_Props.PlcFamily) + " PLC type.");
                                return false;
                            }
                        }
                    }

                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "PLC type mismatch, this application is devoted to " + PlcTypeToString(m_Props.PlcFamily) + " PLC type.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Classifies the PLC by its model string. It returns Boot if the string equals PlcBoot.
        /// For PlcPreBoot it returns PreBootFull when the OS build number parses as an integer or
        /// the family is V130 or EXF-RC15, and PreBootHalf otherwise. Anything else is OS, and an
        /// exception gives Other.
        /// </summary>
        internal PlcStartMode GetPlcMode()
        {
            try
            {
                PlcVersion plcVer = m_Props.Plc.Version;

                if (plcVer.OPLCModel == m_Props.PlcBoot)
                    return PlcStartMode.Boot;
                if (plcVer.OPLCModel == m_Props.PlcPreBoot)
                {
                    Int32 x;
                    if ((Int32.TryParse(plcVer.OSBuildNum, out x)) ||
                        (m_Props.PlcFamily == Plc_Type.V130) ||
                         (m_Props.PlcFamily == Plc_Type.EXF_RC15)) //the boot version is also the os version
                        return PlcStartMode.PreBootFull;
                    else
                        return PlcStartMode.PreBootHalf;
                }
                return PlcStartMode.OS;
            }
            catch
            {
                return PlcStartMode.Other;
            }
        }

        /// <summary>
        /// Maps a model string to a family: exact mode strings and panel names first, then prefixes
        /// such as "V350" or "SM70". An SM70 model containing "OEM" maps to SM70_OEM. Empty or
        /// unmatched strings give M90_JAZZ.
        /// </summary>
        private Plc_Type getPlcTypeFromPlcModel(string plcModel)
        {
            switch (plcModel)
            {
                case "V570-57-C30 / V290-19-C30":
                case "V570-57-T34 / V290-19-T34":
                case "V570-57-T40 / V290-19-T40":
                case "V570-57-T20 / V290-19-T20":
                case STR_PREBOOT_MODE:
                case STR_CLR_BOOT_MODE:
                    return Plc_Type.VColor_290_570;
                case STR_BOOT_MODE_V130:
                case STR_PREBOOT_MODE_V130:
                    return Plc_Type.V130;
                case STR_BOOT_MODE_V350:
                case STR_PREBOOT_MODE_V350:
                    return Plc_Type.V350;
                case STR_BOOT_MODE_V430:
                case STR_PREBOOT_MODE_V430:
                    return Plc_Type.V430_J;
                case STR_PREBOOT_MODE_EXF:
                case STR_BOOT_MODE_EXF:
                    return Plc_Type.EXF_RC15;
                case STR_PREBOOT_MODE_SM35:
                case STR_BOOT_MODE_SM35:
                    return Plc_Type.SM35_J;
                case STR_PREBOOT_MODE_SM43:
                case STR_BOOT_MODE_SM43:
                    return Plc_Type.SM43_J;
                case STR_PREBOOT_MODE_SM70:
                case STR_BOOT_MODE_SM70:
                    return Plc_Type.SM70_J;
                case STR_PREBOOT_MODE_SM70_OEM:
                case STR_BOOT_MODE_SM70_OEM:
                    return Plc_Type.SM70_OEM;
                case STR_BOOT_MODE_V700:
                case STR_PREBOOT_MODE_V700:
                    return Plc_Type.V700;
                case STR_BOOT_MODE_V1040:
                case STR_PREBOOT_MODE_V1040:
                case "V1040":
                    return Plc_Type.V1040;
                case STR_BOOT_MODE_V1210:
                case "V1210":
                    return Plc_Type.V1210;
                default:
                    if (plcModel.Length > 0)
                    {
                        if (plcModel.StartsWith("V130"))
                            return Plc_Type.V130;
                        if (plcModel.StartsWith("V350"))
                            return Plc_Type.V350;
                        if (plcModel.StartsWith("V430"))
                            return Plc_Type.V430_J;
                        if (plcModel.StartsWith("V560"))
                            return Plc_Type.VColor_290_570;
                        if (plcModel.StartsWith("SM35"))
                            return Plc_Type.SM35_J;
                        if (plcModel.StartsWith("SM43"))
                            return Plc_Type.SM43_J;
                        if (plcModel.StartsWith("SX43"))
                            return Plc_Type.SX43_J;
                        if (plcModel.StartsWith("EXF"))
                            return Plc_Type.EXF_RC15;
                        if (plcModel.StartsWith("SM70"))
                        {
                            if (plcModel.Contains("OEM"))
                                return Plc_Type.SM70_OEM;
                            return Plc_Type.SM70_J;
                        }
                        if (plcModel.StartsWith("V700"))
                            return Plc_Type.V700;
                    }
                    return Plc_Type.M90_JAZZ;
            }
        }

        /// <summary>
        /// Erases the boot area one sector at a time at 0, 0x4000, 0x6000, 0x8000 and 0x10000,
        /// stopping at the first failure. Each call erases one sector, so the size argument does
        /// not change what is erased. The sizes given (16 KiB, 8 KiB, 8 KiB, 32 KiB, 8 KiB) span 0
        /// to 0x12000.
        /// </summary>
        private bool erasePlcBootFlashV130(tyPropsUDT props)
        {
            try
            {
                bool bResult = erasePlcFlash(props, MemoryAccessType.ExternalFlash, 0, 0x4000, 1);

                if (bResult)
                    bResult = erasePlcFlash(props, MemoryAccessType.ExternalFlash, 0x4000, 0x2000, 1);
                if (bResult)
                    bResult = erasePlcFlash(props, MemoryAccessType.ExternalFlash, 0x6000, 0x2000, 1);
                if (bResult)
                    bResult = erasePlcFlash(props, MemoryAccessType.ExternalFlash, 0x8000, 0x8000, 1);
                if (bResult)
                    bResult = erasePlcFlash(props, MemoryAccessType.ExternalFlash, 0x10000, 0x2000, 1);

                return bResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Disconnects, sets the serial baud rate, and asks PLCFactory.GetPLC for a connection on
        /// the same channel; the returned object is not kept. On a non-serial channel the cast
        /// yields null, the assignment throws, and false is returned.
        /// </summary>
        private bool changePlcBaudRate(BaudRate baudRate, PLC plc)
        {
            try
            {
                plc.Disconnect();
                (plc.PLCChannel as Serial).BaudRate = baudRate;
                PLCFactory.GetPLC(plc.PLCChannel, 0, false);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Erases internal-flash banks for a new O/S, walking a fixed bank table in order until the
        /// erased sizes cover osFileLength, or the whole table when osFileLength is 0. The table
        /// has one 0x8000 bank and ten 0x10000 banks, 688128 bytes in all. Banks 30 and 31 are
        /// added for the listed families, and for V130, EXF-RC15, SM70_OEM and V700 only when the
        /// O/S exceeds 800000 bytes. A first pass counts banks for progress; a second erases them
        /// and returns false on any failure. For example, 300000 bytes needs 6 banks, since 32768 +
        /// 4 × 65536 = 294912 falls short.
        /// </summary>
        private bool eraseFlashBeforeOsDownload(tyPropsUDT props, int osFileLength)
        {
            try
            {
                tyFlashData[] flashData = new tyFlashData[13];
                int currentFlashDataIndex, totalSize = 0, currentTotalSize = 0, totalForCounter = 0;

                // The erase loop runs inside this start notice; erasePlcFlash also sends its own
                // before each bank.
                if (sendDownloadStart(props.Plc, true, 0))
                {
                    currentFlashDataIndex = 0;

                    flashData[currentFlashDataIndex].Bank = 4;
                    flashData[currentFlashDataIndex].Size = 0x8000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 5;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 6;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 7;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 8;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 9;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 10;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 11;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 20;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 21;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    flashData[currentFlashDataIndex].Bank = 22;
                    flashData[currentFlashDataIndex].Size = 0x10000;
                    totalSize += flashData[currentFlashDataIndex].Size;
                    currentFlashDataIndex++;

                    if (((props.PlcFamily == Plc_Type.VColor_290_570) ||
                         (props.PlcFamily == Plc_Type.V350) ||
                         (props.PlcFamily == Plc_Type.SM35_J) ||
                         (props.PlcFamily == Plc_Type.V430_J) ||
                         (props.PlcFamily == Plc_Type.SM43_J) ||
                         (props.PlcFamily == Plc_Type.SX43_J) ||
                         (props.PlcFamily == Plc_Type.SM70_J) ||
                         (props.PlcFamily == Plc_Type.V1040) ||
                         (props.PlcFamily == Plc_Type.V1210)) ||
                         (((props.PlcFamily == Plc_Type.V130) ||
                         (props.PlcFamily == Plc_Type.EXF_RC15) ||
                          (props.PlcFamily == Plc_Type.SM70_OEM) || (props.PlcFamily == Plc_Type.V700)) && (osFileLength > 800000))) //fw versions 800000 and below are 0.120, the FLS added at 0x1f0000
                    {
                        flashData[currentFlashDataIndex].Bank = 30;
                        flashData[currentFlashDataIndex].Size = 0x10000;
                        totalSize += flashData[currentFlashDataIndex].Size;
                        currentFlashDataIndex++;

                        flashData[currentFlashDataIndex].Bank = 31;
                        flashData[currentFlashDataIndex].Size = 0x10000;
                        totalSize += flashData[currentFlashDataIndex].Size;
                        currentFlashDataIndex++;
                    }
                    if (osFileLength > 0)
                        currentTotalSize = osFileLength;
                    else
                        currentTotalSize = totalSize;

                    currentFlashDataIndex = 0;

                    // Counting pass: it does the same subtraction as the erase loop, so
                    // totalForCounter equals the number of banks that will be erased.
                    do
                    {
                        currentTotalSize -= flashData[currentFlashDataIndex].Size;
                        totalForCounter++;
                        currentFlashDataIndex++;
                    }
                    while (currentTotalSize > 0);

                    currentFlashDataIndex = 0;
                    if (osFileLength > 0)
                        currentTotalSize = osFileLength;
                    else
                        currentTotalSize = totalSize;
                    do
                    {
                        // The bank number is passed as the address of a single one-sector
                        // internal-flash erase.
                        if (erasePlcFlash(props, MemoryAccessType.InternalFlash, flashData[currentFlashDataIndex].Bank, 1, 1))
                        {
                            currentTotalSize -= flashData[currentFlashDataIndex].Size;
                            currentFlashDataIndex++;

                            if (OnCurrentProgressChanged != null)
                                OnCurrentProgressChanged(null, (float)(100 * currentFlashDataIndex) / totalForCounter);
                        }
                        else
                            return false;
                    }
                    while (currentTotalSize > 0);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a download start, then one erase request per sector. For external and serial
        /// flash, the address steps by sectorSize and progress is reported. After each such sector
        /// the code sleeps 100 ms, polls for idle if WaitForIdleAtErase is set, and sleeps another
        /// 1 s. Every sector then waits 1.5 s more, so four external sectors take at least 10.4 s.
        /// For internal flash the address stays fixed and no progress is reported. An exception
        /// sends a status message and returns false.
        /// </summary>
        private bool erasePlcFlash(tyPropsUDT props, MemoryAccessType subCommand, int address, int sectorSize, int sectorNum)
        {
            int sectorAddress, i;
            ReadWriteRequest[] requests;
            BinaryRequest tmpBinary;

            try
            {
                sectorAddress = address;

                sendDownloadStart(props.Plc, true, 0);

                for (i = 0; i < sectorNum; i++)
                {
                    requests = new ReadWriteRequest[1];
                    tmpBinary = new BinaryRequest
                    {
                        CommandCode = CLR_COMMAND_ERASE_FLASH,
                        Address = sectorAddress,
                        SubCommand = (byte)subCommand
                    };
                    requests[0] = tmpBinary;

                    if (props.WaitForIdleAtErase)
                        tmpBinary.WaitForIdle = true;

                    if (AbortMission)
                        return false;
                    props.Plc.ReadWrite(ref requests);
                    
                    if (AbortMission)
                        return false;

                    if (subCommand != MemoryAccessType.InternalFlash) //for DLU sector erase, we dont need to wait
                    {
                        if (OnCurrentProgressChanged != null)
                            OnCurrentProgressChanged(null, (float)(100 * i) / sectorNum);

                        sectorAddress += sectorSize;

                        Thread.Sleep(100); // Erase Response is immediate - we need to wait till that sector is erased before asking all 
                        if (props.WaitForIdleAtErase)
                            waitForFlashIdle(props.Plc);
                        Thread.Sleep(1000);
                    }


                    // This pause applies to every sector, internal flash included.
                    Thread.Sleep(1500);
                }

                if (subCommand != MemoryAccessType.InternalFlash) //for DLU sector erase, we dont need to wait
                {
                    if (OnCurrentProgressChanged != null)
                        OnCurrentProgressChanged(null, 100);
                }

                return true;
            }
            catch
            {
                if (OnCurrentActionChanged != null)
                    OnCurrentActionChanged(null, "Flash Erasing Error");
                return false;
            }
        }

        private bool sendDownloadStart(PLC plc, bool silent, int subCommand)
        {
            return sendDownloadStart(plc, silent, subCommand, 0);
        }
        /// <summary>
        /// Sends the start notice with subCommand cast to a byte and crc in the Address field. It
        /// returns true once the request is sent and does not inspect the reply, so false means
        /// only that sending threw.
        /// </summary>
        private bool sendDownloadStart(PLC plc, bool silent, int subCommand, int crc)
        {
            try
            {
                if (!silent)
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Sending \"Download Start\" Notification");
                ReadWriteRequest[] requests = new ReadWriteRequest[]{
                    new BinaryRequest()
                    {
                        CommandCode = CLR_COMMAND_DOWNLOAD_START,
                        Address = crc,
                        SubCommand = (byte)subCommand
                    }
                };
                plc.ReadWrite(ref requests);

                return true;
            }
            catch
            {
                if (!silent)
                    if (OnCurrentActionChanged != null)
                        OnCurrentActionChanged(null, "Error Sending \"Download Start\" Notification");
                return false;
            }
        }

        /// <summary>
        /// Sets WaitForIdleAtErase in the struct passed by ref. It is off in factory boot, on in
        /// boot only when the boot version reaches BOOT_MIN_VER_SUPPORT_FLASH_OP, and on in any
        /// other mode.
        /// </summary>
        private void setWaitForIdleAtFlashErase(PlcVersion plcVersion, ref tyPropsUDT props)
        {
            if (plcVersion.OPLCModel == props.PlcPreBoot)
                props.WaitForIdleAtErase = false;
            else if (plcVersion.OPLCModel == props.PlcBoot)
                props.WaitForIdleAtErase = (getBootVersionAndBuildNumberAsInt(plcVersion) >= BOOT_MIN_VER_SUPPORT_FLASH_OP);
            else
                props.WaitForIdleAtErase = true;
        }

        /// <summary>
        /// Same rule as setWaitForIdleAtFlashErase, applied to WaitForIdleAfterEachChunk.
        /// </summary>
        private void setWaitForIdleAfterEachChunk(PlcVersion plcVersion, ref tyPropsUDT props)
        {
            if (plcVersion.OPLCModel == props.PlcPreBoot)
                props.WaitForIdleAfterEachChunk = false;
            else if (plcVersion.OPLCModel == props.PlcBoot)
                props.WaitForIdleAfterEachChunk = (getBootVersionAndBuildNumberAsInt(plcVersion) >= BOOT_MIN_VER_SUPPORT_FLASH_OP);
            else
                props.WaitForIdleAfterEachChunk = true;
        }

        /// <summary>
        /// Turns a boot version such as "1.01(05)" into one integer. Splitting on dots gives "1"
        /// and "01(05)". Splitting the second part on parentheses gives minor "01" and build "05".
        /// The result is 1*100000 + 1*100 + 5 = 100105. A string without a dot or without the
        /// bracketed build throws on the indexing, and non-numeric parts count as 0.
        /// </summary>
        private int getBootVersionAndBuildNumberAsInt(PlcVersion plcVersion)
        {
            string[] versionNumbers = plcVersion.Boot.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            string buildNumber = versionNumbers[1].Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries)[1];
            int intBootVersion = (strToNum(versionNumbers[0]) * 100000) + (strToNum(versionNumbers[1].Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries)[0]) * 100) + strToNum(buildNumber);
            return intBootVersion;
        }

        /// <summary>
        /// Parses an integer, giving 0 for text that does not parse.
        /// </summary>
        private int strToNum(string text)
        {
            int num = 0;
            if (int.TryParse(text, out num))
                return num;
            else
                return 0;
        }

        /// <summary>
        /// Accepts the listed panel names and boot strings exactly, plus any model that starts with
        /// one of the family prefixes; an empty or other string gives false.
        /// </summary>
        private bool isEnhancedPlcModel(string plcModel)
        {
            switch (plcModel)
            {
                case "V570-57-C30 / V290-19-C30":
                case "V570-57-T34 / V290-19-T34":
                case "V570-57-T40 / V290-19-T40":
                case "V570-57-T20 / V290-19-T20":
                case "V1040":
                case "V1210":
                case STR_PREBOOT_MODE:
                case STR_CLR_BOOT_MODE:
                case STR_BOOT_MODE_V130:
                case STR_BOOT_MODE_V350:
                case STR_PREBOOT_MODE_V130:
                case STR_PREBOOT_MODE_V350:
                case STR_BOOT_MODE_V1040:
                case STR_BOOT_MODE_V1210:
                case STR_PREBOOT_MODE_V1040:
                    return true;
                default:
                    if (plcModel.Length > 0)
                    {
                        if (plcModel.StartsWith("V130") ||
                            plcModel.StartsWith("V350") ||
                            plcModel.StartsWith("V560") ||
                            plcModel.StartsWith("EXF") ||
                            plcModel.StartsWith("SM35") ||
                            plcModel.StartsWith("SM43") ||
                            plcModel.StartsWith("SX43") ||
                            plcModel.StartsWith("V430") ||
                            plcModel.StartsWith("SM70") ||
                            plcModel.StartsWith("V700"))
                            return true;
                        return false;
                    }
                    return false;
            }
        }

        #endregion --- plc helper functions ---

        /// <summary>
        /// Polls the PLC flash status with READ_STATUS until two replies have shown idle memory and
        /// inactive flash, or until 300 s have passed. The idle counter is never reset, so the two
        /// idle replies need not be consecutive. It sleeps 20 ms only after a busy reply. It
        /// returns nothing, so to callers a timeout looks the same as reaching idle.
        /// </summary>
        private void waitForFlashIdle(PLC plc)
        {
            int idleCounter = 0;
            byte[] receivedBytes;
            DateTime start = DateTime.Now;
            FlashStatus flashStatus;
            // One request object is reused for every poll.
            ReadWriteRequest[] requests = new ReadWriteRequest[] { 
                new BinaryRequest 
                {
                    MessageKey = 0,
                    CommandCode = CLR_COMMAND_READ_STATUS,
                    SubCommand = 0,
                    Address = 0,
                    ElementsCount = 106
                }
            };
            // The timeout is measured in wall-clock seconds from entry.
            while ((DateTime.Now - start).TotalSeconds <= 300)
            {
                plc.ReadWrite(ref requests);
                receivedBytes = (requests[0] as BinaryRequest).IncomingBuffer;
                flashStatus = getFlashStatus(receivedBytes);

                if ((flashStatus.MemoryStatus == MemoryStatus.Idle) && (flashStatus.eFlashStatus == eFlashStatus.NotActive))
                {
                    idleCounter++;
                    if (idleCounter > 1) // make sure we wait at least twice (we have a cache)
                        break;
                }
                else
                    Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Decodes a status reply by fixed offsets. Byte 0 is run/stop; bytes 1 to 3 are flash,
        /// memory and compiler status; bytes 4 to 7 the current address. Byte 8 is the sector
        /// number, byte 9 the download-ended flag, and bytes 10 to 13 the sector size. Byte 28 is
        /// the all-valid flag and bytes 90 to 93 the valid bitmap, so the reply must hold at least
        /// 94 bytes.
        /// </summary>
        private FlashStatus getFlashStatus(byte[] receivedBytes)
        {
            FlashStatus flashStatus = new FlashStatus();

            if ((receivedBytes[0] == 0x52) || (receivedBytes[0] == 0x49)) //run
                flashStatus.FlashRunStop = FlashStatusRunStop.Run;
            else
                flashStatus.FlashRunStop = FlashStatusRunStop.Stop;

            flashStatus.eFlashStatus = (eFlashStatus)receivedBytes[1];
            flashStatus.MemoryStatus = (MemoryStatus)receivedBytes[2];
            flashStatus.CompilerStatus = (CompilerStatus)receivedBytes[3];
            flashStatus.CurrentAddress = BitConverter.ToInt32(receivedBytes, 4);
            flashStatus.SectorNumber = receivedBytes[8];
            flashStatus.DownloadEnded = receivedBytes[9] != 0;
            flashStatus.SectorSize = BitConverter.ToInt32(receivedBytes, 10);
            // Compiler status values at or above Error carry an error code: the raw value is kept
            // as CompilerError, and the status collapses to Error.
            if (flashStatus.CompilerStatus >= CompilerStatus.Error)
            {
                flashStatus.CompilerError = (CompilerError)flashStatus.CompilerStatus;
                flashStatus.CompilerStatus = CompilerStatus.Error;
            }
            else
                flashStatus.CompilerError = CompilerError.NoError;
            flashStatus.ValidBitmap = new byte[4];
            Array.Copy(receivedBytes, 90, flashStatus.ValidBitmap, 0, 4);
            flashStatus.AllFlashValid = receivedBytes[28] == 0x03;

            return flashStatus;
        }

        #region --- IDownloader interface ---

        /// <summary>
        /// Sets the abort flag first, so loops stop at their next check, then asks the PLC
        /// connection to abort the request in progress.
        /// </summary>
        public void Abort()
        {
            AbortMission = true;
            m_Props.Plc.Abort();
        }

        /// <summary>
        /// Lock-guarded flag read by every long-running step. Only Abort sets it in this class, and
        /// nothing here clears it, so an aborted instance keeps returning early.
        /// </summary>
        public bool AbortMission
        {
            get
            {
                lock (lockObj)
                {
                    return m_Props.AbortMission;
                }
            }
            set
            {
                lock (lockObj)
                {
                    m_Props.AbortMission = value;
                }
            }
        }
        #endregion --- IDownloader interface ---

        #region --- sub-classes ---

        /// <summary>
        /// One downloadable part of the application image. The constructor copies the bytes between
        /// startOffset and endOffset and keeps the delegate, failure text and failure result. An
        /// empty or reversed range leaves those fields unset and NeedToDownload false, so
        /// downloadApp skips the topic.
        /// </summary>
        private class TopicDownloadDetails
        {
            public DownloadResult OnFailResult;
            public string FailText;
            public byte[] binData;
            public DownloadTopicDelegate DownloadTopicFunction;
            private bool needToDownload;

            public TopicDownloadDetails(int startOffset, int endOffset, byte[] allBinData, string failText, DownloadResult failResult, DownloadTopicDelegate del)
            {
                if ((endOffset - startOffset) > 0)
                {
                    binData = new byte[endOffset - startOffset];
                    Array.Copy(allBinData, startOffset, binData, 0, binData.Length);
                    FailText = failText;
                    OnFailResult = failResult;
                    DownloadTopicFunction = del;
                    needToDownload = true;
                }
                else
                    needToDownload = false;
            }

            public bool NeedToDownload
            {
                get { return needToDownload; }
            }
        }

        /// <summary>
        /// Parses the offset table at the start of an application image; each field is a 4-byte
        /// little-endian int read by BinaryReader. With the 0xFF 0xFF marker, bytes 0 to 3 are the
        /// marker and 4 to 7 the version, followed by the DLUs, fonts, images and VLP offsets.
        /// Version 1 adds string storage, and version 2 or higher adds the web server and
        /// data-table offsets. Without the marker the four offsets start at byte 0 and Version
        /// stays 0.
        /// </summary>
        public class OffsetAddresses
        {
            public int FFFFValue;
            public int Version;
            public int DLUsOffset;
            public int FontsOffset;
            public int ImagesOffset;
            public int VlpOffset;
            public int StringStorageOffset;
            public int WebServerDataOffset;
            public int DataTablesOffset;
            
            public OffsetAddresses(byte[] binData)
            {
                SetBytes(binData);
            }

            public void SetBytes(byte[] binData)
            {
                BinaryReader br;
                br = new BinaryReader(new MemoryStream(binData));

                if ((binData[0] == 0xFF) && (binData[1] == 0xFF))
                {
                    FFFFValue = br.ReadInt32();
                    Version = br.ReadInt32();
                }

                DLUsOffset = br.ReadInt32();
                FontsOffset = br.ReadInt32();
                ImagesOffset = br.ReadInt32();
                VlpOffset = br.ReadInt32();
                if (Version > 0)
                    StringStorageOffset = br.ReadInt32();
                if (Version > 1)
                {
                    WebServerDataOffset = br.ReadInt32();
                    DataTablesOffset = br.ReadInt32();
                }
            }
        }

        /// <summary>
        /// One DLU record. BlockLength counts the 4-byte address plus the data, so the data is
        /// BlockLength - 4 bytes; ReadBytes returns fewer if the array ends first.
        /// </summary>
        private class DluBlock
        {
            public int BlockLength;
            public int DownloadAddress;
            public Byte[] BlockData;

            public DluBlock(byte[] binData, int startAddress)
            {
                SetBytes(binData, startAddress);
            }

            public void SetBytes(byte[] binData, int startAddress)
            {
                BinaryReader br = new BinaryReader(new MemoryStream(binData, startAddress, binData.Length - startAddress));

                BlockLength = br.ReadInt32();
                DownloadAddress = br.ReadInt32();
                BlockData = br.ReadBytes(BlockLength - sizeof(int));
            }
        }

        /// <summary>
        /// Values are sent as request sub-commands, so their numbers must stay as they are.
        /// </summary>
        public enum MemoryAccessType
        {
            None = 0,
            ExternalFlash = 1,
            SerialFlash = 2,
            InternalFlash = 3,
            SRAM = 4
        }

        /// <summary>
        /// Result of DownloadApp; each topic carries its own failure value.
        /// </summary>
        public enum DownloadResult
        {
            Undefined = 0,
            Success = 1,
            FailedToDownloadDlus = 2,
            FailedToDownloadFonts = 3,
            FailedToDownloadImages = 4,
            FailedToDownloadVlp = 5,
            FailedToBurnDlus = 6,
            FailedToDownloadSS = 7,
            FailedToDownloadWebSrvData = 8,
            FailedToDownloadDataTables = 9
        }

        /// <summary>
        /// One entry of the O/S bank table: the bank number and its size in bytes.
        /// </summary>
        private struct tyFlashData
        {
            public int Bank;
            public int Size;
        }

        struct ControlPositionType
        {
            public Single Left;
            public Single Top;
            public Single Width;
            public Single Height;
            public Single FontSize;
        }

        /// <summary>
        /// Signature shared by the topic methods; each receives its slice of the application image.
        /// </summary>
        private delegate bool DownloadTopicDelegate(byte[] binData);
        #endregion --- sub-classes ---
    }
}
