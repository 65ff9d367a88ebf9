/*
 * Reads a download job from either a compressed configuration file or a set of separate files, and
 * turns the parts that are present into a table of download tasks. The job is then run against a
 * connected PLC. Both constructors fill the byte-array fields, m_ConfigUdt and _Tasks, and then
 * set the status to Ready. Run checks the optional PLC ID list and then hands off by PLC type to
 * runM90, runV200 or runEnhanced. Each of these creates a family downloader, forwards its events
 * as this object's events, runs the enabled steps in a fixed order and finally sends the
 * after-download command. Abort sets a locked flag and passes the abort to the active family
 * downloader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Evteria.Downloader.Downloaders;
using static Evteria.Downloader.Downloaders.Global;
using System.Linq;
using Evteria.ComDriver;
using Evteria.ComDriver.Messages.DataRequest;
using System.Threading;

namespace Evteria.Downloader
{
    /// <summary>
    /// Each instance holds one job: the section byte arrays, the parsed header in m_ConfigUdt and
    /// the task table. A step runs only when its data is non-empty and its task in _Tasks has
    /// EnableDownload set. Callers can therefore switch steps off through Tasks between
    /// construction and Run. m_Plc and downloader are set during Run and stay pointing at the last
    /// PLC and family downloader afterwards.
    /// </summary>
    public class Downloader
    {
        #region Constructors
        /// <summary>
        /// Downloader Constructor - Downloads to Plc path location from udc file path location.
        /// </summary>
        /// <param name="udcFilePath">Path to the Configuration file.</param>
        public Downloader(string udcFilePath)
        {
            // Both constructors make this call before they touch any other state.
            PLCFactory.ActivationService("Evteria");
            _Tasks = new Dictionary<TaskID, Task>();
            // This constructor does not read a gamma value from the header, so it fixes the
            // numerator at 10. The value reaches the device only through
            // EnhancedPlcDownloader._gammaNumerator in runEnhanced.
            _gammaNumerator = 10;
            plcUniqueIds = new List<uint>();

            try
            {
                // The display type comes from the last six characters of the file name, compared
                // without regard to case. For example, "Line3_pltl2" gives "L2", and any other
                // suffix gives "L1". A name shorter than six characters leaves _displayType null,
                // and that null is passed on to EnhancedPlcDownloader.
                string udcFileName = Path.GetFileNameWithoutExtension(udcFilePath);
                if (!string.IsNullOrEmpty(udcFileName) && (udcFileName.Length >= 6))
                {
                    string last6Char = udcFileName.Substring(udcFileName.Length - 6);
                    if (last6Char.Equals("_PLTL3", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _displayType = "L3";
                    }
                    else if (last6Char.Equals("_PLTL2", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _displayType = "L2";
                    }
                    else if (last6Char.Equals("_PLTL1", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _displayType = "L1";
                    }
                    else
                    {
                        _displayType = "L1";
                    }
                }
                // A fresh GUID is made for each instance and exposed through the Guid property. It
                // is never read from the file.
                guid = Guid.NewGuid();

                // An empty result from the decompression is treated the same as a corrupted file.
                // Any exception thrown here is caught below and rethrown with the "Unexpected
                // error: " prefix.
                if (File.Exists(udcFilePath))
                {
                    byte[] uncompressedData = Global.UnCompressData(File.ReadAllBytes(udcFilePath), "<udc-archive-password>");

                    if (uncompressedData.Length == 0)
                        throw new ApplicationException("Corrupted UDC file");


                    // ConfigUDT is built from the decompressed bytes. Its Version field picks the
                    // loader. Both loaders take section offsets from this header and cut the
                    // sections out of the same buffer.
                    Global.ConfigUDT cost = new Global.ConfigUDT(uncompressedData);

                    // Only versions 100, 101 and 102 are accepted. Every other version throws
                    // before any section is loaded.
                    if (cost.Version == 100)
                        this.loadFromBinaryVer100(cost, uncompressedData);
                    else if ((cost.Version == 101) || (cost.Version == 102))
                        loadFromBinaryVer101_102(cost, uncompressedData);
                    else
                        throw new ApplicationException("Invalid UDC file version");

                    // m_PlcType has just been set by the loader, so the type stored in the file
                    // decides here whether the job is accepted at all. V120_12 gets its own
                    // message, and every type not listed falls to "Unsupported PLC Model".
                    switch (m_PlcType)
                    {
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V120_12:
                            {
                                throw new ApplicationException("Projects for V120-12 PLC type are not supported.");
                            }
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.M90_JAZZ:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V120_22:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V2XX:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.VColor_290_570:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V130:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V350:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.EX_RC1:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V1040:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V1210:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.EXF_RC15:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.SM35_J:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.SM43_J:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V430_J:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.SM70_J:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.SM70_OEM:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.V700:
                        case Evteria.Downloader.Downloaders.Global.Plc_Type.SX43_J:
                            {
                                // m_ConfigUdt must be assigned before initTasks, because initTasks
                                // copies OS, boot and FPGA CRCs and versions from it into the
                                // tasks it creates.
                                m_ConfigUdt = cost;
                                this.initTasks();
                                this.DownloaderStatus = DownloaderStatus.Ready;
                                break;
                            }
                        default:
                            throw new ApplicationException("Unsupported PLC Model");
                    }

                }
                else
                    throw new ApplicationException("UDC File does not exist");
            }
            catch (Exception exp)
            {
                // Every exception raised above, including the ApplicationExceptions this
                // constructor throws itself, leaves as a new ApplicationException. Only the
                // original message is carried over, after the prefix. A corrupted file therefore
                // surfaces as "Unexpected error: Corrupted UDC file".
                throw new ApplicationException("Unexpected error: " + exp.Message);
            }
        }
        
        /// <summary>
        /// Downloader constructor.
        /// </summary>
        /// <param name="plcType">Plc type to download</param>
        /// <param name="fontsFilename">Fonts filename with path</param>
        /// <param name="paletteFilename">Palette filename with Path</param>
        /// <param name="gammaNumerator">Gamma value for Display dimming</param>
        /// <param name="imagesFilename">Temperature Compensated Image File with path</param>
        /// <param name="binLibFilename">BinLib filename with path</param>
        /// <param name="bootFilename">Boot filename with path</param>
        /// <param name="osFilename">OS filename with path</param>
        /// <param name="appFilename">Application filename with path</param>
        /// <param name="syncRTC">Sync PLC RTC With PC time</param>
        /// <param name="burnApp">Enable Burn Application</param>
        /// <param name="burnUpload">Enable uploading Application as well</param>
        /// <param name="downloadDataTablesRAM">Enable Data Tables updates in PLC RAM</param>
        /// <param name="afterDownloadAction">Action to take after the download is completed</param>
        public Downloader(Evteria.Downloader.Downloaders.Global.Plc_Type plcType, string fontsFilename, string paletteFilename,  int gammaNumerator, string imagesFilename,  string binLibFilename, string bootFilename, string osFilename, string appFilename, bool syncRTC, bool burnApp, bool burnUpload, bool downloadDataTablesRAM, Evteria.Downloader.Downloaders.Global.Plc_Cmd afterDownloadAction)
        {
            // This constructor builds the header in memory instead of reading it. It always marks
            // the header as version 102. plcUniqueIds stays empty, so Run's ID check never
            // applies. _AllowSelectTask is never set here and stays false, so every task is
            // created with AllowTaskSelection false.
            PLCFactory.ActivationService("Evteria");
            _Tasks = new Dictionary<TaskID, Task>();
            plcUniqueIds = new List<uint>();
            guid = Guid.NewGuid();
            Global.ConfigUDT configUdt = new Global.ConfigUDT();
            // Version 102 makes Run consider the ID check, but the check also needs a non-empty
            // plcUniqueIds, which this path never fills.
            configUdt.Version = 102;
            configUdt.WithUpload = (byte)(burnUpload ? 1 : 0);
            configUdt.BurnApp = (byte)(burnApp ? 1 : 0);
            // The after-download action is stored both in the header byte and in
            // AfterDownloadPlcOp. Only AfterDownloadPlcOp is read later by the after-download
            // handlers.
            configUdt.PlcCmd = (byte)afterDownloadAction;
            configUdt.SyncRtc = (byte)((syncRTC) ? 1 : 0);

            m_PlcType = plcType;
            _gammaNumerator = gammaNumerator;
            SyncRtc = syncRTC;
            BurnApp = burnApp;
            WithUpload = burnUpload;
            AfterDownloadPlcOp = afterDownloadAction;


            // crc receives the checksum that UnCompressVariantData returns for the colour
            // families. finalData is reused for every section read below.
            int crc;
            byte[] finalData;
            // misc records whether any of palette, fonts or images was named, whatever the PLC
            // type. One Misc task then stands for all three.
            bool misc = false;

            // The order in which tasks are added has no effect on the run order. Each runner
            // method runs its steps in its own fixed order.
            if (syncRTC)
            {
                Task syncRtcTask = new Task();
                syncRtcTask.TaskID = TaskID.SyncRTC;
                syncRtcTask.AllowTaskSelection = this.AllowTasksSelection;
                _Tasks.Add(syncRtcTask.TaskID, syncRtcTask);
            }
            // M90_JAZZ application files go through the text transform in getM90AppFileData. Every
            // other type uses the raw file bytes.
            if (!string.IsNullOrEmpty(appFilename))
            {
                if (plcType == Plc_Type.M90_JAZZ)
                    getM90AppFileData(appFilename, out finalData);
                else
                    getBinDataFromFile(appFilename, out finalData);

                AppData = finalData;
                Task appTask = new Task();
                appTask.TaskID = TaskID.Application;
                appTask.AllowTaskSelection = this.AllowTasksSelection;
                // Dictionary.Add would throw on a duplicate key, but each constructor path adds
                // every TaskID at most once.
                _Tasks.Add(appTask.TaskID, appTask);
            }
            // An OS file is read only for the listed types. For a type outside these cases, OsData
            // stays null while the OS task is still added. downloadOS then stays false because it
            // also needs non-empty data.
            if (!string.IsNullOrEmpty(osFilename))
            {
                switch (plcType)
                {
                    case Plc_Type.VColor_290_570:
                    case Plc_Type.V130:
                    case Plc_Type.V350:
                    case Plc_Type.V1040:
                    case Plc_Type.V1210:
                    case Plc_Type.EXF_RC15:
                    case Plc_Type.SM35_J:
                    case Plc_Type.SM43_J:
                    case Plc_Type.V430_J:
                    case Plc_Type.SM70_J:
                    case Plc_Type.SM70_OEM:
                    case Plc_Type.V700:
                    case Plc_Type.SX43_J:
                        {
                            // The version comes from the file name, not from the file contents.
                            // Only this colour branch also gets an OS CRC, which
                            // UnCompressVariantData returns through crc.
                            configUdt.OsVersion = getVerClrFromFileName(Path.GetFileName(osFilename));
                            getBinDataFromFile(osFilename, out finalData);
                            finalData = Evteria.Downloader.Downloaders.Global.UnCompressVariantData(finalData, "<udc-archive-password>", out crc);
                            configUdt.OsCrc = crc;
                            OsData = finalData;
                            break;
                        }
                    // This branch and the next one use two different file-name version parsers.
                    // They share one decompression that returns no CRC, so OsCrc keeps the default
                    // of the new ConfigUDT.
                    case Plc_Type.M90_JAZZ:
                        {
                            configUdt.OsVersion = getVerM90FromFileName(Path.GetFileName(osFilename));
                            getBinDataFromFile(osFilename, out finalData);
                            finalData = Evteria.Downloader.Downloaders.Global.UnCompressVarianData(finalData);
                            OsData = finalData;
                            break;
                        }
                    case Plc_Type.V120_12:
                    case Plc_Type.V120_22:
                    case Plc_Type.V2XX:
                    case Plc_Type.EX_RC1:
                        {
                            configUdt.OsVersion = getVerBWFromFileName(Path.GetFileName(osFilename));
                            getBinDataFromFile(osFilename, out finalData);
                            finalData = Evteria.Downloader.Downloaders.Global.UnCompressVarianData(finalData);
                            OsData = finalData;
                            break;
                        }
                }

                Task osTask = new Task();
                osTask.TaskID = TaskID.OS;
                osTask.AllowTaskSelection = this.AllowTasksSelection;
                _Tasks.Add(osTask.TaskID, osTask);

            }
            if (!string.IsNullOrEmpty(bootFilename))
            {
                // Boot data is loaded only for this list of types. For any other type the Boot
                // task is still added, but BootData stays null, so downloadBoot is false and the
                // step is skipped.
                if ((plcType == Plc_Type.VColor_290_570) || (plcType == Plc_Type.V130) || (plcType == Plc_Type.V350) || (plcType == Plc_Type.V430_J) || 
                    (plcType == Plc_Type.V1040) || (plcType == Plc_Type.V1210) || (plcType == Plc_Type.EXF_RC15) || (plcType == Plc_Type.SM35_J) || (plcType == Plc_Type.SM43_J) || 
                    (plcType == Plc_Type.SX43_J) || (plcType == Plc_Type.SM70_J) ||
                    (plcType == Plc_Type.SM70_OEM) || (plcType == Plc_Type.V700))
                {
                    configUdt.BootVersion = getVerClrFromFileName(Path.GetFileName(bootFilename));
                    getBinDataFromFile(bootFilename, out finalData);
                    finalData = Evteria.Downloader.Downloaders.Global.UnCompressVariantData(finalData, "<udc-archive-password>", out crc);
                    configUdt.BootCrc = crc;
                    BootData = finalData;
                }
                Task bootTask = new Task();
                bootTask.TaskID = TaskID.Boot;
                bootTask.AllowTaskSelection = this.AllowTasksSelection;
                _Tasks.Add(bootTask.TaskID, bootTask);
            }
            // The binary library file is stored as FpgaData, with its version and CRC in the FPGA
            // header fields. V130 and EXF_RC15 are not in this list, so for them the FPGA task
            // exists but never runs.
            if (!string.IsNullOrEmpty(binLibFilename))
            {
                switch (plcType)
                {
                    case Plc_Type.VColor_290_570:
                    case Plc_Type.V350:
                    case Plc_Type.V1040:
                    case Plc_Type.V1210:
                    case Plc_Type.SM35_J:
                    case Plc_Type.SM43_J:
                    case Plc_Type.V430_J:
                    case Plc_Type.SM70_J:
                    case Plc_Type.SM70_OEM:
                    case Plc_Type.V700:
                    case Plc_Type.SX43_J:
                        {
                            configUdt.FpgaVersion = getVerClrFromFileName(Path.GetFileName(binLibFilename));
                            getBinDataFromFile(binLibFilename, out finalData);
                            finalData = Evteria.Downloader.Downloaders.Global.UnCompressVariantData(finalData, "<udc-archive-password>", out crc);
                            configUdt.FpgaCrc = crc;
                            FpgaData = finalData;
                            break;
                        }
                }
                Task fpgaTask = new Task();
                fpgaTask.TaskID = TaskID.FPGA;
                fpgaTask.AllowTaskSelection = AllowTasksSelection;
                _Tasks.Add(fpgaTask.TaskID, fpgaTask);
            }
            // Palette is loaded only for these types. Misc is flagged even when the type does not
            // match.
            if (!string.IsNullOrEmpty(paletteFilename))
            {
                switch (plcType)
                {
                    case Plc_Type.VColor_290_570:
                    case Plc_Type.V350:
                    case Plc_Type.V1040:
                    case Plc_Type.V1210:
                    case Plc_Type.SM35_J:
                    case Plc_Type.SM43_J:
                    case Plc_Type.V430_J:
                    case Plc_Type.SM70_J:
                    case Plc_Type.SM70_OEM:
                    case Plc_Type.V700:
                    case Plc_Type.SX43_J:
                        getBinDataFromFile(paletteFilename, out finalData);
                        Palette = finalData;
                        break;
                }
                misc = true;
            }
            // The colour families store fonts as raw bytes. The V2xx family also records
            // FontsVersion, which runV200 passes to V200Downloader.
            if (!string.IsNullOrEmpty(fontsFilename))
            {
                switch (plcType)
                {
                    case Plc_Type.VColor_290_570:
                    case Plc_Type.V130:
                    case Plc_Type.V350:
                    case Plc_Type.V1040:
                    case Plc_Type.V1210:
                    case Plc_Type.EXF_RC15:
                    case Plc_Type.SM35_J:
                    case Plc_Type.SM43_J:
                    case Plc_Type.V430_J:
                    case Plc_Type.SM70_J:
                    case Plc_Type.SM70_OEM:
                    case Plc_Type.V700:
                    case Plc_Type.SX43_J:
                        getBinDataFromFile(fontsFilename, out finalData);
                        FontsData = finalData;
                        break;
                    case Plc_Type.V120_12:
                    case Plc_Type.V120_22:
                    case Plc_Type.V2XX:
                    case Plc_Type.EX_RC1:
                        {
                            configUdt.FontsVersion = getVerBWFromFileName(Path.GetFileName(fontsFilename));
                            getBinDataFromFile(fontsFilename, out finalData);
                            FontsData = finalData;
                            break;
                        }
                }
                misc = true;
            }
            // Images are raw bytes and are loaded only for the same type list used for boot data.
            if (!string.IsNullOrEmpty(imagesFilename))
            {
                if ((plcType == Plc_Type.VColor_290_570) || (plcType == Plc_Type.V130) || (plcType == Plc_Type.V350)|| (plcType == Plc_Type.V430_J) || 
                    (plcType == Plc_Type.V1040) || (plcType == Plc_Type.V1210) || (plcType == Plc_Type.EXF_RC15) || (plcType == Plc_Type.SM35_J) || (plcType == Plc_Type.SM43_J) || 
                    (plcType == Plc_Type.SX43_J) || (plcType == Plc_Type.SM70_J) ||
                    (plcType == Plc_Type.SM70_OEM) || (plcType == Plc_Type.V700))
                {
                    getBinDataFromFile(imagesFilename, out finalData);
                    ImagesData = finalData;
                }
                misc = true;
            }
            // The Misc task is added when any of the three files was named. downloadMisc still
            // requires palette, fonts and images all to be non-empty, so a single font file
            // creates a task that never runs.
            if (misc)
            {
                Task miscTask = new Task();
                miscTask.TaskID = TaskID.Misc;
                miscTask.AllowTaskSelection = this.AllowTasksSelection;
                _Tasks.Add(miscTask.TaskID, miscTask);
            }
            // The header is assigned last, after all CRC and version fields have been filled in.
            // Status Ready is raised through OnDownloaderStatusChanged; a subscriber can exist
            // only if it was attached inside a constructor, which cannot happen.
            m_ConfigUdt = configUdt;
            this.DownloaderStatus = DownloaderStatus.Ready;
        }
        #endregion
        #region Properties
        /// <summary>
        /// This GUID identifies the instance, not the file, so two Downloaders built from the same
        /// file have different GUIDs.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return guid;
            }
        }
        public Plc_Type PlcType
        {
            get
            {
                return m_PlcType;
            }
        }
        #endregion
        #region Loading and UnCompress
        /// <summary>
        /// Version 100 layout: sections lie back to back in this order: comm settings, application,
        /// OS, boot, FPGA, palette, fonts, and images running to the end of the buffer. Each
        /// section runs from the previous end to the next offset field. A section is skipped when
        /// its end is not past its start. For example, AppOffset 100 and OsOffset 600 give a
        /// 500-byte AppData.
        /// </summary>
        private void loadFromBinaryVer100(Global.ConfigUDT configUdt, byte[] binData)
        {
            int offsetSrt = 0;
            int offsetEnd = 0;
            // PlcType here decides which runner Run will use, and the constructor validates it
            // right after this loader returns.
            m_PlcType = (Plc_Type)(configUdt.PlcType);
            doNotSetCom = (configUdt.DoNotSetComm != 0) ? true : false;
            SyncRtc = (configUdt.SyncRtc != 0) ? true : false;
            BurnApp = (configUdt.BurnApp != 0) ? true : false;
            WithUpload = (configUdt.WithUpload != 0) ? true : false;
            // In version 100 the whole UserPrompt byte is one flag, and task selection stays
            // disabled. Versions 101 and 102 split the byte in two.
            UserPrompt = (configUdt.UserPrompt != 0) ? true : false;
            AfterDownloadPlcOp = (Global.Plc_Cmd)configUdt.PlcCmd;

            // Comm settings sit between CommSettingsOffset and AppOffset. When the two are equal,
            // m_ComSettings stays null, and the M90 block below then falls back to defaults.
            offsetSrt = configUdt.CommSettingsOffset;
            offsetEnd = configUdt.AppOffset;
            if (offsetEnd > offsetSrt)
            {
                // Each copy is bounds-checked first, so a bad offset in the header raises
                // "Corrupted UDC file" instead of an index error from BlockCopy.
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                byte[] commData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, commData, 0, commData.Length);
                m_ComSettings = new Global.CommSettings(commData);
            }
            // M90 and Jazz only - Fixed comm settings and fail safe values in case they are 0.
            if (m_PlcType == Plc_Type.M90_JAZZ)
            {
                // For M90_JAZZ, a missing section or a zero baud rate, port, retries or timeout
                // replaces all settings with defaults. Matching the arguments against the else
                // branch, these are baud 9600, timeout 3000, retries 3, port 1 and network ID 0.
                if ((m_ComSettings == null) || (m_ComSettings.BaudRate == 0) || (m_ComSettings.CommPort == 0) || (m_ComSettings.Retries == 0) || (m_ComSettings.TimeOut == 0))
                {
                    m_ComSettings = new Global.CommSettings(9600, 3000, 0, 0, 3, 1, 0, 0, new List<Global.FavoritesRecord>());
                }
                else
                {
                    // With valid stored settings, the timeout, retries, port and network ID are
                    // kept. The baud rate is forced to 9600, and the remaining fields and the
                    // favourites list are reset.
                    m_ComSettings = new Global.CommSettings(9600, m_ComSettings.TimeOut,
                        0, 0, m_ComSettings.Retries, m_ComSettings.CommPort, 0, m_ComSettings.NetworkID, new List<Global.FavoritesRecord>());
                }

            }

            // The application section starts at AppOffset itself. Every later section starts where
            // the previous one ended, taken from the previous offset field.
            offsetSrt = configUdt.AppOffset;
            offsetEnd = configUdt.OsOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                AppData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, AppData, 0, AppData.Length);
            }

            // The OS start is the previous end, OsOffset. If an earlier check failed because the
            // offsets were reversed, the next section still starts at that offset value.
            offsetSrt = offsetEnd;
            offsetEnd = configUdt.BootOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                OsData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, OsData, 0, OsData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.FpgaOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                BootData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, BootData, 0, BootData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.PaletteOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                FpgaData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, FpgaData, 0, FpgaData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.FontsOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                Palette = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, Palette, 0, Palette.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.ImagesOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                FontsData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, FontsData, 0, FontsData.Length);
            }


            // Images take everything from FontsOffset onward. Version 100 has no PLC ID section
            // after them.
            offsetSrt = offsetEnd;
            offsetEnd = binData.Length;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                ImagesData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, ImagesData, 0, ImagesData.Length);
            }
        }

        /// <summary>
        /// Same section layout as version 100. The differences are the split UserPrompt byte and,
        /// for version 102, a list of approved PLC IDs after the images.
        /// </summary>
        private void loadFromBinaryVer101_102(Global.ConfigUDT configUdt, byte[] binData)
        {
            int offsetSrt = 0;
            int offsetEnd = 0;
            m_PlcType = (Plc_Type)(configUdt.PlcType);
            doNotSetCom = (configUdt.DoNotSetComm != 0) ? true : false;
            SyncRtc = (configUdt.SyncRtc != 0) ? true : false;
            BurnApp = (configUdt.BurnApp != 0) ? true : false;
            WithUpload = (configUdt.WithUpload != 0) ? true : false;
            // Entry 0 of the ByteBits built from the UserPrompt byte is the user prompt flag.
            // Entry 1 is the task-selection flag, which is copied into every task through
            // AllowTasksSelection.
            Global.ByteBits bites = new Global.ByteBits(configUdt.UserPrompt);
            UserPrompt = bites[0];
            _AllowSelectTask = bites[1];

            AfterDownloadPlcOp = (Global.Plc_Cmd)configUdt.PlcCmd;

            offsetSrt = configUdt.CommSettingsOffset;
            offsetEnd = configUdt.AppOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                byte[] commData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, commData, 0, commData.Length);
                m_ComSettings = new Global.CommSettings(commData);
            }
            // M90 and Jazz only - Fixed comm settings and fail safe values in case they are 0.
            if (m_PlcType == Plc_Type.M90_JAZZ)
            {
                // The same M90_JAZZ fallback as in the version 100 loader: it uses defaults when
                // any key value is zero, and otherwise keeps the stored values with the baud rate
                // forced to 9600.
                if ((m_ComSettings == null) || (m_ComSettings.BaudRate == 0) || (m_ComSettings.CommPort == 0) || (m_ComSettings.Retries == 0) || (m_ComSettings.TimeOut == 0))
                {
                    m_ComSettings = new Global.CommSettings(9600, 3000, 0, 0, 3, 1, 0, 0, new List<Global.FavoritesRecord>());
                }
                else
                {
                    m_ComSettings = new Global.CommSettings(9600, m_ComSettings.TimeOut,
                        0, 0, m_ComSettings.Retries, m_ComSettings.CommPort, 0, m_ComSettings.NetworkID, new List<Global.FavoritesRecord>());
                }

            }

            offsetSrt = configUdt.AppOffset;
            offsetEnd = configUdt.OsOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                AppData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, AppData, 0, AppData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.BootOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                OsData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, OsData, 0, OsData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.FpgaOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                BootData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, BootData, 0, BootData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.PaletteOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                FpgaData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, FpgaData, 0, FpgaData.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.FontsOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                Palette = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, Palette, 0, Palette.Length);
            }

            offsetSrt = offsetEnd;
            offsetEnd = configUdt.ImagesOffset;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                FontsData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, FontsData, 0, FontsData.Length);
            }


            offsetSrt = offsetEnd;
            // In version 102, images end at PLCsOffset when that offset is not before the images
            // start. Otherwise they run to the end of the buffer. For example, images starting at
            // 5000 with PLCsOffset 5800 in a 5812-byte buffer give 800 image bytes and 12 ID
            // bytes.
            offsetEnd = ((configUdt.Version > 101) && (configUdt.PLCsOffset >= offsetSrt)) ? configUdt.PLCsOffset : binData.Length;
            if (offsetEnd > offsetSrt)
            {
                ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                ImagesData = new byte[offsetEnd - offsetSrt];
                Buffer.BlockCopy(binData, offsetSrt, ImagesData, 0, ImagesData.Length);
            }

            // The ID section is read as consecutive 4-byte unsigned integers in BitConverter's
            // byte order, so 12 bytes give three IDs. If the length is not a multiple of four,
            // ToUInt32 throws on the short tail, and the constructor wraps that as "Unexpected
            // error".
            if (configUdt.Version > 101)
            {
                offsetSrt = configUdt.PLCsOffset;
                offsetEnd = binData.Length;
                if (offsetEnd > offsetSrt)
                {
                    ensureRange(binData, offsetSrt, offsetEnd - offsetSrt);
                    byte[] data = new byte[offsetEnd - offsetSrt];
                    Array.Copy(binData, offsetSrt, data, 0, data.Length);

                    if (data.Length > 0)
                    {
                        for (int i = 0; i < data.Length; i += 4)
                        {
                            uint value = BitConverter.ToUInt32(data, i);
                            plcUniqueIds.Add(value);
                        }
                    }
                }
            }
        }
        #endregion
        #region Actions  
        /// <summary>
        /// Run - Downloads to PLC according everything initialized by the constructor.
        /// </summary>
        /// <param name="plc">Plc object ready for downloading. (Connected)</param>
        public bool Run(PLC plc)
        {
            // A channel timeout below 6000 is raised to 6000 on the caller's channel object. The
            // raised value is not restored after Run.
            if (plc.PLCChannel.TimeOut < 6000)
            {
                plc.PLCChannel.TimeOut = 6000;
            }

            // The abort flag is cleared at the start, so an Abort that came before Run has no
            // effect. The progress forwarder reports 0 before status changes to OnProgress.
            AbortMission = false;
            downloader_OnCurrentProgressChanged(null, 0.0f);
            this.DownloaderStatus = DownloaderStatus.OnProgress;
            bool res = false;
            // lastAction is cleared so that the "Task cannot be completed (...)" message in
            // finally shows only this run's last action.
            lastAction = "";
            try
            {
                // The approved-ID check runs only for a version 102 header, a type other than
                // M90_JAZZ and a non-empty ID list. A mismatch is reported and returns false, and
                // finally then marks the run DownloadError.
                if (m_ConfigUdt.Version > 101 && m_PlcType != Plc_Type.M90_JAZZ && plcUniqueIds.Count > 0)
                {
                    try
                    {
                        // isValidPlcID never returns false. It throws on a mismatch, so the catch
                        // below is the only failure path.
                        uint plcUniqueID = this.readUniqueIdFromPlc(plc);
                        this.isValidPlcID(plcUniqueID);
                    }
                    catch (Exception exp)
                    {
                        // The forwarder records lastAction only when it runs, and it runs only
                        // when someone listens to OnCurrentActionChanged. Without a listener the
                        // final error message has empty parentheses.
                        currentOperation = "PLC UniqueID Validation";
                        if (this.OnCurrentActionChanged != null)
                        {
                            this.downloader_OnCurrentActionChanged(this, exp.Message);
                        }
                        return false;
                    }
                }
                // PLC types are grouped into three runners. A type outside the listed cases
                // returns false, and finally reports it as DownloadError.
                switch (m_PlcType)
                {
                    case Plc_Type.M90_JAZZ:
                        res = this.runM90(plc);
                        break;
                    case Plc_Type.V120_12:
                    case Plc_Type.V120_22:
                    case Plc_Type.V2XX:
                    case Plc_Type.EX_RC1:
                        res = this.runV200(plc);
                        break;
                    case Plc_Type.VColor_290_570:
                    case Plc_Type.V130:
                    case Plc_Type.V350:
                    case Plc_Type.V1040:
                    case Plc_Type.V1210:
                    case Plc_Type.EXF_RC15:
                    case Plc_Type.SM35_J:
                    case Plc_Type.SM43_J:
                    case Plc_Type.V430_J:
                    case Plc_Type.SM70_J:
                    case Plc_Type.SM70_OEM:
                    case Plc_Type.V700:
                    case Plc_Type.SX43_J:
                        res = this.runEnhanced(plc);
                        break;
                    default:
                        return false;
                }
                return res;
            }
            catch (Exception exp)
            {
                // Exceptions get here from the runners. runM90 rethrows, and runV200 and
                // runEnhanced do not catch. The message is combined with the step label for the
                // final error text.
                lastAction = currentOperation + " - " + exp.Message;
                this.DownloaderStatus = DownloaderStatus.DownloadError;
                return false;
            }
            finally
            {
                // Status is decided in this order: success, then an abort seen by the family
                // downloader, then this object's own abort flag, and otherwise a download error.
                // The catch above has already set DownloadError, so on an exception the status
                // event fires twice.
                if (res)
                {
                    DownloaderStatus = DownloaderStatus.Done;
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "Download complete");
                    }
                }
                else if (downloader != null && downloader.AbortMission)
                {
                    DownloaderStatus = DownloaderStatus.Aborted;
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "Aborted by user");
                    }
                }
                else if (AbortMission)
                {
                    DownloaderStatus = DownloaderStatus.Aborted;
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "Aborted by user");
                    }
                }
                else
                {
                    DownloaderStatus = DownloaderStatus.DownloadError;
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "Task cannot be completed (" + lastAction + ")");
                    }
                }

                // The flag is cleared again so the next Run starts clean. The half-second pause
                // delays every return from Run, including early failures.
                AbortMission = false;
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Reads one operand of type Ai at start address 9. The first response value is converted
        /// to an unsigned integer and used as the PLC's unique ID.
        /// </summary>
        private uint readUniqueIdFromPlc(PLC plc)
        {
            ReadWriteRequest[] dataRequest = new ReadWriteRequest[1];
            dataRequest[0] = new Evteria.ComDriver.Messages.DataRequest.ReadOperands()
            {
                OperandType = OperandTypes.Ai,
                NumberOfOperands = 1,
                StartAddress = 9,
            };
            plc.ReadWrite(ref dataRequest);
            // ReadWrite fills the request in place through the ref array. The response values are
            // cast to object[], and element 0 holds the single operand read.
            uint returnResponse = System.Convert.ToUInt32((dataRequest[0].ResponseValues as object[])[0]);
            return returnResponse;
        }

        /// <summary>
        /// An empty list accepts any PLC. Otherwise the ID must be non-zero and in the list. For
        /// example, with the list {7, 12}, a PLC reporting 0 or 9 is refused and 12 is accepted.
        /// </summary>
        private bool isValidPlcID(uint uniqueID)
        {
            if (plcUniqueIds.Count > 0)
            {
                if ((uniqueID != 0) && plcUniqueIds.Contains(uniqueID))
                    return true;
            }
            else
            {
                return true;
            }
            throw new ApplicationException("This project can only be downloaded to approved PLCs. The ID number of this PLC is not on the approved list. Download cannot continue.");
        }

        /// <summary>
        /// OnTotalActionChanged carries "step of total" text such as "2 of 3".
        /// OnCurrentActionChanged carries messages, usually prefixed with the current step label.
        /// OnCurrentProgressChanged carries a percentage from 0 to 100. OnUserPromptRequired gives
        /// a listener the chance to veto the after-download command through its out argument.
        /// </summary>
        public event ActionDelegate OnTotalActionChanged;
        public event ActionDelegate OnCurrentActionChanged;
        public event StatusDelegate OnDownloaderStatusChanged;
        public event ProgressDelegate OnCurrentProgressChanged;
        public event UserPromptRequiredDelegate OnUserPromptRequired;


        /// <summary>
        /// Used only by the file constructor. It adds a task for each non-empty section. OS, boot
        /// and FPGA tasks also get their CRC and version from m_ConfigUdt. SyncRTC depends only on
        /// the header flag.
        /// </summary>
        private void initTasks()
        {
            switch (m_PlcType)
            {
                // The M90 and V2xx families add only OS, RTC and application tasks, because their
                // runners never perform boot, FPGA or misc steps.
                case Plc_Type.M90_JAZZ:
                    if ((OsData != null) && (OsData.Length != 0))
                    {
                        Task osTask = new Task();
                        osTask.TaskID = TaskID.OS;
                        osTask.Crc = m_ConfigUdt.OsCrc;
                        osTask.Version = m_ConfigUdt.OsVersion;
                        osTask.AllowTaskSelection = this.AllowTasksSelection;
                        _Tasks.Add(osTask.TaskID, osTask);
                    }
                    if (SyncRtc)
                    {
                        Task syncRtcTask = new Task();
                        syncRtcTask.TaskID = TaskID.SyncRTC;
                        syncRtcTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(syncRtcTask.TaskID, syncRtcTask);
                    }
                    if ((AppData != null) && (AppData.Length != 0))
                    {
                        Task appTask = new Task();
                        appTask.TaskID = TaskID.Application;
                        appTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(appTask.TaskID, appTask);
                    }
                    break;
                case Plc_Type.V120_12:
                case Plc_Type.V120_22:
                case Plc_Type.V2XX:
                case Plc_Type.EX_RC1:
                    if ((OsData != null) && (OsData.Length != 0))
                    {
                        Task osTask = new Task();
                        osTask.TaskID = TaskID.OS;
                        osTask.Crc = m_ConfigUdt.OsCrc;
                        osTask.Version = m_ConfigUdt.OsVersion;
                        osTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(osTask.TaskID, osTask);
                    }
                    if (SyncRtc)
                    {
                        Task syncRtcTask = new Task();
                        syncRtcTask.TaskID = TaskID.SyncRTC;
                        syncRtcTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(syncRtcTask.TaskID, syncRtcTask);
                    }
                    if ((AppData != null) && (AppData.Length != 0))
                    {
                        Task appTask = new Task();
                        appTask.TaskID = TaskID.Application;
                        appTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(appTask.TaskID, appTask);
                    }
                    break;
                // The colour families can have all six task kinds. Misc is added only when
                // palette, fonts and images are all present, matching the condition in
                // downloadMisc.
                case Plc_Type.VColor_290_570:
                case Plc_Type.V130:
                case Plc_Type.V350:
                case Plc_Type.V1040:
                case Plc_Type.V1210:
                case Plc_Type.EXF_RC15:
                case Plc_Type.SM35_J:
                case Plc_Type.SM43_J:
                case Plc_Type.V430_J:
                case Plc_Type.SM70_J:
                case Plc_Type.SM70_OEM:
                case Plc_Type.V700:
                case Plc_Type.SX43_J:
                    if ((FpgaData != null) && (FpgaData.Length != 0))
                    {
                        Task fpgaTask = new Task();
                        fpgaTask.TaskID = TaskID.FPGA;
                        fpgaTask.Crc = m_ConfigUdt.FpgaCrc;
                        fpgaTask.Version = m_ConfigUdt.FpgaVersion;
                        fpgaTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(fpgaTask.TaskID, fpgaTask);
                    }
                    if ((BootData != null) && (BootData.Length != 0))
                    {
                        Task bootTask = new Task();
                        bootTask.TaskID = TaskID.Boot;
                        bootTask.Crc = m_ConfigUdt.BootCrc;
                        bootTask.Version = m_ConfigUdt.BootVersion;
                        bootTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(bootTask.TaskID, bootTask);
                    }
                    if ((OsData != null) && (OsData.Length != 0))
                    {
                        Task osTask = new Task();
                        osTask.TaskID = TaskID.OS;
                        osTask.Crc = m_ConfigUdt.OsCrc;
                        osTask.Version = m_ConfigUdt.OsVersion;
                        osTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(osTask.TaskID, osTask);
                    }
                    if (SyncRtc)
                    {
                        Task syncRtcTask = new Task();
                        syncRtcTask.TaskID = TaskID.SyncRTC;
                        syncRtcTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(syncRtcTask.TaskID, syncRtcTask);
                    }
                    if ((Palette != null) && (Palette.Length != 0) &&
                        (FontsData != null) && (FontsData.Length != 0) &&
                        (ImagesData != null) && (ImagesData.Length != 0))
                    {
                        Task miscTask = new Task();
                        miscTask.TaskID = TaskID.Misc;
                        miscTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(miscTask.TaskID, miscTask);
                    }
                    if ((AppData != null) && (AppData.Length != 0))
                    {
                        Task appTask = new Task();
                        appTask.TaskID = TaskID.Application;
                        appTask.AllowTaskSelection = AllowTasksSelection;
                        _Tasks.Add(appTask.TaskID, appTask);
                    }
                    break;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Pulls one of two packed variants out of a binary library image. Option 0 reads a length
        /// at byte 14, copies that many bytes from offset 1024, and reads the version at byte 2.
        /// Option 1 reads the offset at 22, the length at 26 and the version at 6. The chosen block
        /// is decompressed, its first 4 bytes become crc and the rest is returned.
        /// </summary>
        private byte[] getDataFromDualDataFile(byte[] source, ref int crc, int option, ref int fileVersion)
        {
            int offset;
            int len;
            byte[] intermediateData = null;
            byte[] filteredData = null;

            switch (option)
            {
                case 0:
                    offset = BitConverter.ToInt32(source, 14);
                    // ensureRange sits outside the try below, so a bad header throws to
                    // sysColorDownload's catch instead of returning null.
                    ensureRange(source, 1024, offset);
                    intermediateData = new byte[offset];
                    Buffer.BlockCopy(source, 1024, intermediateData, 0, offset);
                    fileVersion = BitConverter.ToInt32(source, 2);
                    break;
                case 1:
                    offset = BitConverter.ToInt32(source, 22);
                    len = BitConverter.ToInt32(source, 26);
                    ensureRange(source, offset, len);
                    intermediateData = new byte[len];
                    Buffer.BlockCopy(source, offset, intermediateData, 0, len);
                    fileVersion = BitConverter.ToInt32(source, 6);
                    break;
            }

            // Any decompression failure leaves filteredData null and crc unchanged.
            // sysColorDownload treats null as an outdated file.
            try
            {
                byte[] uncompressedData = Global.UnCompressData(intermediateData, "<udc-archive-password>");
                crc = BitConverter.ToInt32(uncompressedData, 0);
                // Dropping the 4 CRC bytes means a 1000-byte decompressed block yields 996 bytes
                // of data.
                filteredData = uncompressedData.Skip(4).ToArray<byte>();
            }
            catch { }

            return filteredData;
        }
        /// <summary>
        /// The M90_JAZZ sequence is RTC sync, then OS, then application, then the after-download
        /// command. On a serial channel the port is switched to 9600 baud, 7 data bits, even parity
        /// and 1 stop bit for the whole run. In the restore calls, the first argument is the saved
        /// snapshot and the second is the live channel.
        /// </summary>
        private bool runM90(PLC plc)
        {
            try
            {
                // The connection is dropped before the port settings are changed.
                // resyncCommunicationParamsWithPlc then reconnects with the new settings.
                plc.Disconnect();
                Serial originalSerialParameters = null;
                // originalSerialParameters is a snapshot of the live settings, taken before they
                // are overwritten. On a non-serial channel both stay null, and restoring does
                // nothing.
                Serial serial = plc.PLCChannel as Serial;
                if (serial != null)
                {
                    originalSerialParameters = new Serial();
                    originalSerialParameters.BaudRate = serial.BaudRate;
                    originalSerialParameters.DataBits = serial.DataBits;
                    originalSerialParameters.StopBits = serial.StopBits;
                    originalSerialParameters.Parity = serial.Parity;
                    originalSerialParameters.Retry = serial.Retry;
                    originalSerialParameters.TimeOut = serial.TimeOut;
                    serial.BaudRate = BaudRate.BR9600;
                    serial.DataBits = DataBits.Bits7;
                    serial.Parity = System.IO.Ports.Parity.Even;
                    serial.StopBits = System.IO.Ports.StopBits.One;
                }
                m_Plc = plc;

                if (serial != null)
                {
                    resyncCommunicationParamsWithPlc();
                }

                bool res = true;
                // The family downloader is stored in this.downloader, so Abort can reach it and
                // Run's finally can read its AbortMission.
                M90Downloader m90Downloader = new M90Downloader(plc, m_ConfigUdt.OsVersion);
                this.downloader = m90Downloader;

                // An abort requested after Run started but before this point stops here. Later
                // aborts depend on the family downloader noticing its own flag.
                if (AbortMission)
                    return false;

                this.downloader.OnCurrentActionChanged += new ActionDelegate(downloader_OnCurrentActionChanged);
                this.downloader.OnCurrentProgressChanged += new ProgressDelegate(downloader_OnCurrentProgressChanged);

                // OS download needs a serial channel. The event forwarders are already attached at
                // this point, so they stay subscribed after this early return.
                if (downloadOS && !(plc.PLCChannel is Serial))
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "Jazz and M90/91 PLCs require Serial Port connection for downloading OS");
                    }
                    return false;
                }

                // The total counts only enabled steps. For example, RTC plus application gives two
                // steps, reported as "1 of 2" for RTC and "2 of 2" for the application.
                int totalNumOfActions = 0;
                int currentStep = 0;

                if (downloadOS)
                    totalNumOfActions++;

                if (downloadApp)
                    totalNumOfActions++;
                if (syncPlcRtcWithPC)
                    totalNumOfActions++;

                if (syncPlcRtcWithPC)
                {
                    currentStep++;
                    currentOperation = "Syncing RTC";
                    if (OnTotalActionChanged != null)
                    {
                        OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                    }
                    if (OnCurrentProgressChanged != null)
                    {
                        OnCurrentProgressChanged(this, 0f);
                    }
                    // syncRtc writes and then verifies the PLC clock through m_Plc, which was set
                    // to this PLC above.
                    res = this.syncRtc();
                    if (!res && serial != null)
                    {
                        this.restoreOriginalSerialParameters(originalSerialParameters, serial);
                        Thread.Sleep(500);
                        return false;
                    }
                    if (OnCurrentProgressChanged != null)
                    {
                        OnCurrentProgressChanged(this, 100.0f);
                    }
                    Thread.Sleep(500);
                }

                if (downloadOS)
                {
                    currentStep++;
                    currentOperation = "OS Download";
                    if (OnTotalActionChanged != null)
                    {
                        OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                    }
                    if (OnCurrentProgressChanged != null)
                    {
                        OnCurrentProgressChanged(this, 0f);
                    }
                    res = m90Downloader.DownloadOs(OsData);

                    if (!res)
                    {
                        this.restoreOriginalSerialParameters(originalSerialParameters, serial);
                        Thread.Sleep(500);
                        return false;
                    }
                    // A five-second pause follows a successful OS download, before the link is
                    // resynchronised for the application step.
                    Thread.Sleep(5000);
                }
                if (serial != null)
                {
                    resyncCommunicationParamsWithPlc();
                }
                if (downloadApp)
                {
                    currentStep++;
                    currentOperation = "Application Download";
                    if (OnTotalActionChanged != null)
                    {
                        OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                    }
                    if (OnCurrentProgressChanged != null)
                    {
                        OnCurrentProgressChanged(this, 0f);
                    }
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "Application Download");
                    }
                    // The application step always waits five seconds before DownloadApp. The same
                    // pause appears in runV200.
                    Thread.Sleep(5000);
                    res = m90Downloader.DownloadApp(AppData);
                    if (!res && serial != null)
                    {
                        this.restoreOriginalSerialParameters(originalSerialParameters, serial);
                        return false;
                    }
                }

                // The after-download command runs even when no application was downloaded. Its
                // result does not change the returned value.
                this.handleAfterAppDownload(plc);

                if (serial != null)
                {
                    restoreOriginalSerialParameters(originalSerialParameters, serial);
                }
                return res;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The V2xx family runs the OS (with fonts), then RTC sync, then the application, then the
        /// after-download command. Here originalSerialParameters is the live channel and serial is
        /// a copy of its settings. Restore calls therefore pass the copy first and the channel
        /// second, and on a non-serial channel the null second argument makes them do nothing.
        /// </summary>
        private bool runV200(PLC plc)
        {
            Serial serial = new Serial();
            Serial originalSerialParameters = null;

            m_Plc = plc;
            bool res = true;
            // The OS and fonts versions from the header go to V200Downloader. With the in-memory
            // constructor, OsVersion and FontsVersion come from the file-name parsers.
            V200Downloader v20Downloader = new V200Downloader(plc, m_PlcType, m_ConfigUdt.OsVersion, m_ConfigUdt.FontsVersion);
            this.downloader = v20Downloader;
            if (AbortMission)
                return false;
            this.downloader.OnCurrentActionChanged += new ActionDelegate(downloader_OnCurrentActionChanged);
            this.downloader.OnCurrentProgressChanged += new ProgressDelegate(downloader_OnCurrentProgressChanged);

            int totalNumOfActions = 0;
            int currentStep = 0;

            // An OS download needs a serial channel and non-empty FontsData, because DownloadOS
            // sends both. Either missing condition is reported and returns false before anything
            // is sent.
            if (downloadOS) //Check for OS requirement
            {
                if (!(plc.PLCChannel is Serial))
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "V120 and V2xx PLCs require Serial Port connection for downloading OS");
                    }
                    return false;
                }
                else
                {
                    if (downloadOS)
                    {
                        if ((FontsData == null) || (FontsData.Length == 0))
                        {
                            if (OnCurrentActionChanged != null)
                            {
                                OnCurrentActionChanged(this, "Fonts are missing from Download Configuration File");
                            }
                            return false;
                        }
                    }
                }
            }

            // Snapshot of the live serial settings, used to put the channel back after the run or
            // on any failed step.
            if (plc.PLCChannel is Serial)
            {
                originalSerialParameters = plc.PLCChannel as Serial;
                serial = new Serial();
                serial.BaudRate = originalSerialParameters.BaudRate;
                serial.DataBits = originalSerialParameters.DataBits;
                serial.StopBits = originalSerialParameters.StopBits;
                serial.Parity = originalSerialParameters.Parity;
                serial.Retry = originalSerialParameters.Retry;
                serial.TimeOut = originalSerialParameters.TimeOut;
            }

            if (downloadOS)
                totalNumOfActions++;

            if (downloadApp)
                totalNumOfActions++;
            if (syncPlcRtcWithPC)
                totalNumOfActions++;

            if (downloadOS)
            {
                currentStep++;
                currentOperation = "OS Download";
                if (OnTotalActionChanged != null)
                {
                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                }
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 0f);
                }
                // OS and fonts go to the PLC in a single call. A failure restores the port
                // settings and stops the run.
                res = v20Downloader.DownloadOS(OsData, FontsData);
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }
            }

            // After the OS step the link is rebuilt before each later step. A successful OS
            // install may have restarted the PLC communication.
            if (originalSerialParameters != null)
            {
                resyncCommunicationParamsWithPlc();
            }
            if (syncPlcRtcWithPC)
            {
                currentStep++;
                currentOperation = "Syncing RTC";
                if (OnTotalActionChanged != null)
                {
                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                }
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 0f);
                }

                res = this.syncRtc();
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }

                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 100.0f);
                }
                Thread.Sleep(500);
            }
            if (originalSerialParameters != null)
            {
                resyncCommunicationParamsWithPlc();
            }
            if (downloadApp)
            {
                currentStep++;
                currentOperation = "Application Download";
                if (OnTotalActionChanged != null)
                {
                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                }
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 0f);
                }
                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(this, "Application Download");
                }
                Thread.Sleep(5000);
                // Application bytes are sent as loaded. BurnApp and WithUpload are not passed to
                // this family.
                res = v20Downloader.DownloadApp(AppData);
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }
            }

            // The after-download command runs first and the port settings are restored second.
            // Both happen whether or not any step actually ran.
            this.handleAfterAppDownload(plc);
            this.restoreOriginalSerialParameters(serial, originalSerialParameters);
            return res;
        }
        /// <summary>
        /// The colour family runs the system step (FPGA, boot and OS together), then RTC, then
        /// misc, then the application, then the after-download command. The PLC's start mode is
        /// read once, before any step, and sysColorDownload uses it to choose the erase and
        /// download sequence. Serial snapshot handling is the same as in runV200.
        /// </summary>
        private bool runEnhanced(PLC plc)
        {
            Serial serial = new Serial();
            Serial originalSerialParameters = null;
            m_Plc = plc;
            bool isSysDownload = false, isMiscDownload = false;
            bool res = true;
            currentOperation = "Initializing Downloader";
            // _displayType comes from the configuration file name and is null when that name was
            // shorter than six characters or when the in-memory constructor was used.
            EnhancedPlcDownloader enhancedPlcDownloader = new EnhancedPlcDownloader(plc, m_PlcType, _displayType);
            enhancedPlcDownloader._gammaNumerator = _gammaNumerator;
            this.downloader = enhancedPlcDownloader;
            if (AbortMission)
                return false;
            downloader.OnCurrentActionChanged += new ActionDelegate(downloader_OnCurrentActionChanged);
            downloader.OnCurrentProgressChanged += new ProgressDelegate(downloader_OnCurrentProgressChanged);
            // The connected PLC must report the same type as the job. Otherwise nothing is erased
            // or downloaded.
            if (!enhancedPlcDownloader.IsPlcTypesIdentical())
            {
                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(this, "PLC type mismatch, this application is devoted to " + Global.PlcTypeToString(m_PlcType) + " PLC type.");
                }
                return false;
            }

            plcStartMode = enhancedPlcDownloader.GetPlcMode();

            int totalNumOfActions = 0;
            int currentStep = 0;

            // Boot and FPGA downloads need a serial channel. An OS or application download alone
            // does not.
            if (downloadBoot || downloadFpga)
            {
                if (!(plc.PLCChannel is Serial))
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(this, "V570, V350, V1040, V1210 and V130 PLCs require Serial Port connection for downloading BOOT or BinLib");
                    }
                    return false;
                }
            }
            if (plc.PLCChannel is Serial)
            {
                originalSerialParameters = plc.PLCChannel as Serial;
                serial = new Serial();
                serial.BaudRate = originalSerialParameters.BaudRate;
                serial.DataBits = originalSerialParameters.DataBits;
                serial.StopBits = originalSerialParameters.StopBits;
                serial.Parity = originalSerialParameters.Parity;
                serial.Retry = originalSerialParameters.Retry;
                serial.TimeOut = originalSerialParameters.TimeOut;
            }

            if (downloadOS)
                totalNumOfActions++;
            if (downloadBoot)
                totalNumOfActions++;
            if (downloadFpga)
                totalNumOfActions++;
            if (downloadApp)
                totalNumOfActions++;
            if (syncPlcRtcWithPC)
                totalNumOfActions++;
            if (downloadMisc)
                totalNumOfActions++;

            // FPGA, boot and OS share one system step that handles its own step counter. Success
            // is followed by a five-second pause before reconnecting.
            if (downloadOS || downloadBoot || downloadFpga)
            {
                isSysDownload = true;
                currentOperation = "System Download";
                res = this.sysColorDownload(plc, ref currentStep, totalNumOfActions);
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }
                else
                {
                    if (res)
                    {
                        Thread.Sleep(5000);
                    }
                }
            }

            if (originalSerialParameters != null)
            {
                resyncCommunicationParamsWithPlc();
            }
            if (syncPlcRtcWithPC)
            {
                currentStep++;
                currentOperation = "Syncing RTC";
                // RTC sync stops the PLC at OS mode first, unless an OS was just installed, since
                // sysColorDownload then already stopped it there.
                if (!downloadOS)
                {
                    plc.StopAt(PlcStartMode.OS);
                }
                if (OnTotalActionChanged != null)
                {
                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                }
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 0f);
                }
                res = this.syncRtc();
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 100.0f);
                }
                Thread.Sleep(500);
            }
            if (originalSerialParameters != null)
            {
                resyncCommunicationParamsWithPlc();
            }
            if (downloadMisc)
            {
                isMiscDownload = true;
                currentStep++;
                currentOperation = "Misc Download";
                if (OnTotalActionChanged != null)
                {
                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                }
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(this, 0f);
                }
                // Palette, images and fonts go in a single call, and their order here is the order
                // DownloadMisc expects.
                res = enhancedPlcDownloader.DownloadMisc(Palette, ImagesData, FontsData);
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }
                Thread.Sleep(500);
            }
            if (originalSerialParameters != null)
            {
                resyncCommunicationParamsWithPlc();
            }
            if (downloadApp)
            {
                currentStep++;
                currentOperation = "Application Download";
                if (OnTotalActionChanged != null)
                {
                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                }
                // Without a system download the PLC is still in its starting mode, so it is
                // stopped at OS mode before the application is sent.
                if (!isSysDownload)
                {
                    plc.StopAt(PlcStartMode.OS);
                    Thread.Sleep(500);
                }
                // The flags build up from RegularDownload. For example, WithUpload and BurnApp
                // both true give RegularDownload, UpdateDownload and BurnApplication together.
                Global.DownloadFlags flags = Global.DownloadFlags.RegularDownload;
                if (WithUpload)
                {
                    flags |= Global.DownloadFlags.UpdateDownload;
                }
                if (BurnApp)
                {
                    flags |= Global.DownloadFlags.BurnApplication;
                }
                // When no misc step ran, the PLC is identified, stopped and put into blind mode
                // here. handleAfterClrAppDownload calls Plc_Unblind in every case.
                if (!isMiscDownload)
                {
                    plc.SendString("ID");
                    plc.Stop();
                    enhancedPlcDownloader.Plc_Blind(plc);
                }
                res = (enhancedPlcDownloader.DownloadApp(AppData, flags)) == EnhancedPlcDownloader.DownloadResult .Success;
                if (!res)
                {
                    this.restoreOriginalSerialParameters(serial, originalSerialParameters);
                    return false;
                }
            }
            // The after-download command runs only on success. Any earlier failure has already
            // returned.
            if (res)
            {
                this.handleAfterClrAppDownload(plc);
            }
            this.restoreOriginalSerialParameters(serial, originalSerialParameters);
            return res;
        }
        /// <summary>
        /// Runs the FPGA, boot and OS downloads for the colour families, with erase calls arranged
        /// by the start mode read in runEnhanced. currentStep is passed by reference so the
        /// caller's numbering continues after these steps. res starts false and is set only by
        /// erase and download calls, so an empty branch returns false. Any exception is reported
        /// through the forwarder and returns false.
        /// </summary>
        private bool sysColorDownload(PLC plc, ref int currentStep, int totalNumOfActions)
        {
            try
            {
                bool res = false;
                // A local copy of the FPGA data and CRC. For the dual-image types these are
                // replaced by the extracted variant and its embedded CRC.
                byte[] fpgaData = FpgaData;
                int crc = m_ConfigUdt.FpgaCrc;
                EnhancedPlcDownloader downloader = this.downloader as EnhancedPlcDownloader;
                if (downloader == null)
                    return false;

                if ((this.m_PlcType == Plc_Type.V1040) || (this.m_PlcType == Plc_Type.V1210) || (this.m_PlcType == Plc_Type.VColor_290_570))
                {
                    if (this.downloadFpga)
                    {
                        PlcVersion plcVersion = plc.Version;
                        int option = 0;
                        int fileVersion = 0;
                        string err = "The BinLib file you want to download is outdated and should not be used. Please contact Evteria Support to obtain an updated BinLib file.";
                        // Option 1 is chosen when the PLC's factory boot version begins with "2",
                        // and option 0 otherwise.
                        if (plcVersion.FactoryBoot.Substring(0, 1) == "2")
                        {
                            option = 1;
                        }
                        // A first byte of 100 marks an image holding two variants. Extraction that
                        // returns null, or that reports fileVersion 9, is rejected with the
                        // outdated-file message.
                        if (fpgaData[0] == 100)
                        {
                            fpgaData = this.getDataFromDualDataFile(fpgaData, ref crc, option, ref fileVersion);
                            if (fileVersion == 9 || fpgaData == null)
                            {
                                if (OnCurrentActionChanged != null)
                                {
                                    OnCurrentActionChanged(this, err);
                                    this.downloader_OnCurrentActionChanged(this, err);
                                }
                                return false;
                            }
                        }
                        else if (option == 1)
                        {
                            // A single-variant image is refused when option 1 is needed, but
                            // accepted under option 0.
                            if (OnCurrentActionChanged != null)
                            {
                                OnCurrentActionChanged(this, err);
                                this.downloader_OnCurrentActionChanged(this, err);
                            }
                            return false;
                        }
                    }
                }

                // OS or Boot start mode erases all selected parts in one call. The two pre-boot
                // modes erase each part just before writing it. Any other mode returns false
                // without touching the PLC.
                switch (this.plcStartMode)
                {
                    case PlcStartMode.OS:
                    case PlcStartMode.Boot:
                        {
                            this.currentOperation = "Erasing System Flash";
                            // In this branch only an FPGA download moves the counter before the
                            // erase. Boot and OS each add their own step further down.
                            if (this.downloadFpga)
                            {
                                currentStep++;
                            }
                            if (OnTotalActionChanged != null)
                            {
                                OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                            }
                            // An OS image over 800000 bytes passes 819200 as the last EraseFlash
                            // argument, and a smaller one passes 0. For example, a 900000-byte OS
                            // passes 819200.
                            if ((OsData != null) && (OsData.Length > 800000))
                            {
                                res = downloader.EraseFlash(this.downloadFpga, this.downloadBoot, this.downloadOS, downloadApp, 819200);
                            }
                            else
                            {
                                res = downloader.EraseFlash(this.downloadFpga, this.downloadBoot, this.downloadOS, downloadApp, 0);
                            }
                            // FPGA, boot and OS are written in that order, and each runs only if
                            // everything before it succeeded.
                            if (res && this.downloadFpga)
                            {
                                currentOperation = "Binary Libraries Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.DownloadSysBinData(fpgaData, crc, 0, EnhancedPlcDownloader.MemoryAccessType.SerialFlash, "Downloading Binary Libraries...", 128, 4, 1000, "Binary Libraries download");
                            }
                            if (res && this.downloadBoot)
                            {
                                currentStep++;
                                currentOperation = "Boot Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.DownloadSysBinData(BootData, m_ConfigUdt.BootCrc, 0, EnhancedPlcDownloader.MemoryAccessType.ExternalFlash, "Installing BOOT...", 128, 0, 500, "BOOT download");
                            }
                            if (res && this.downloadOS)
                            {
                                currentStep++;
                                currentOperation = "OS Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.DownloadSysBinData(OsData, m_ConfigUdt.OsCrc, 0, EnhancedPlcDownloader.MemoryAccessType.InternalFlash, "Installing O/S...", 976, 0, 500, "O/S installation");
                                if (res)
                                {
                                    // After the OS is installed the PLC is stopped at OS mode.
                                    // runEnhanced relies on this when it skips its own StopAt for
                                    // RTC and application.
                                    plc.StopAt(PlcStartMode.OS);
                                }
                            }
                        }
                        break;
                    // In full pre-boot mode each part gets its own erase call just before it is
                    // written. A failed erase returns false at once.
                    case PlcStartMode.PreBootFull:
                        {
                            if (downloadFpga)
                            {
                                currentStep++;
                                currentOperation = "Binary Libraries Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.EraseFlash(this.downloadFpga, this.downloadBoot, false, false, 0);
                                if (!res)
                                {
                                    return false;
                                }
                                res = downloader.DownloadSysBinData(fpgaData, crc, 0, EnhancedPlcDownloader.MemoryAccessType.SerialFlash, "Downloading Binary Libraries...", 128, 4, 1000, "Binary Libraries download");
                            }
                            else
                            {
                                // With no FPGA download, the erase covers only boot, and its
                                // result becomes res for the boot and OS blocks below.
                                currentOperation = "Erasing System Flash";
                                res = downloader.EraseFlash(false, downloadBoot, false, false, 0);
                            }
                            if (res && downloadBoot)
                            {
                                currentStep++;
                                currentOperation = "Boot Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.DownloadSysBinData(BootData, m_ConfigUdt.BootCrc, 0, EnhancedPlcDownloader.MemoryAccessType.ExternalFlash, "Installing BOOT...", 128, 0, 500, "BOOT download");
                            }
                            if (res && downloadOS)
                            {
                                currentStep++;
                                currentOperation = "OS Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                // This uses the same 800000-byte threshold as the OS and Boot mode
                                // branch. OsData is non-null here because downloadOS requires it.
                                if (OsData.Length > 800000)
                                {
                                    res = downloader.EraseFlash(false, false, downloadOS, false, 819200);
                                }
                                else
                                {
                                    res = downloader.EraseFlash(false, false, downloadOS, false, 0);
                                }
                                if (!res)
                                {
                                    return false;
                                }
                                res = downloader.DownloadSysBinData(OsData, m_ConfigUdt.OsCrc, 0, EnhancedPlcDownloader.MemoryAccessType.InternalFlash, "Installing O/S...", 976, 0, 500, "O/S installation");
                                if (res)
                                {
                                    plc.StopAt(PlcStartMode.OS);
                                }
                            }
                            else if(res && !downloadOS && downloadBoot)
                            {
                                // After a boot-only download the PLC is stopped at Boot mode.
                                // EXF_RC15 uses 1000 and true as the extra arguments, and other
                                // types use 5000 and false.
                                if (this.PlcType == Plc_Type.EXF_RC15)
                                {
                                    plc.StopAt(PlcStartMode.Boot, 1000, true);
                                }
                                else
                                {
                                    plc.StopAt(PlcStartMode.Boot, 5000, false);
                                }

                            }
                        }
                        break;
                    // In half pre-boot mode, FPGA is erased and written first. Without an FPGA
                    // download, res keeps its initial false, so the boot and OS blocks are skipped
                    // and the method returns false for any PLC type.
                    case PlcStartMode.PreBootHalf:
                        {
                            if (downloadFpga)
                            {

                                currentStep++;
                                currentOperation = "Binary Libraries Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.EraseFlash(this.downloadFpga, false, false, false, 0);
                                if (!res)
                                {
                                    return false;
                                }
                                res = downloader.DownloadSysBinData(fpgaData, crc, 0, EnhancedPlcDownloader.MemoryAccessType.SerialFlash, "Downloading Binary Libraries...", 128, 4, 1000, "Binary Libraries download");
                            }
                            else if (m_PlcType == Plc_Type.VColor_290_570 ||
                                m_PlcType == Plc_Type.V350 ||
                                m_PlcType == Plc_Type.V430_J ||
                                m_PlcType == Plc_Type.V1040 ||
                                m_PlcType == Plc_Type.V1210 ||
                                m_PlcType == Plc_Type.SM35_J ||
                                m_PlcType == Plc_Type.SM43_J ||
                                m_PlcType == Plc_Type.SX43_J ||
                                m_PlcType == Plc_Type.SM70_J ||
                                m_PlcType == Plc_Type.SM70_OEM ||
                                m_PlcType == Plc_Type.V700
                                )
                            {
                                // For the listed types the missing-library message goes out twice:
                                // once raw and once prefixed through the forwarder. This happens
                                // only when a listener exists.
                                if (OnCurrentActionChanged != null)
                                {
                                    OnCurrentActionChanged(this, "PLC is not ready for this operation, Binary Library missing.");
                                    this.downloader_OnCurrentActionChanged(this, "PLC is not ready for this operation, Binary Library missing.");
                                }
                            }
                            // The boot erase covers only boot, so an FPGA just written in this
                            // mode is left in place.
                            if (res && downloadBoot)
                            {
                                currentStep++;
                                currentOperation = "Boot Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                res = downloader.EraseFlash(false, downloadBoot, false, false, 0);
                                if (!res)
                                {
                                    return false;
                                }
                                res = downloader.DownloadSysBinData(BootData, m_ConfigUdt.BootCrc, 0, EnhancedPlcDownloader.MemoryAccessType.ExternalFlash, "Installing BOOT...", 128, 0, 500, "BOOT download");
                            }
                            if (res && downloadOS)
                            {
                                currentStep++;
                                currentOperation = "OS Download";
                                if (OnTotalActionChanged != null)
                                {
                                    OnTotalActionChanged(this, currentStep.ToString() + " of " + totalNumOfActions.ToString());
                                }
                                if (OsData.Length > 800000)
                                {
                                    res = downloader.EraseFlash(false, false, downloadOS, false, 819200);
                                }
                                else
                                {
                                    res = downloader.EraseFlash(false, false, downloadOS, false, 0);
                                }
                                if (!res)
                                {
                                    return false;
                                }
                                res = downloader.DownloadSysBinData(OsData, m_ConfigUdt.OsCrc, 0, EnhancedPlcDownloader.MemoryAccessType.InternalFlash, "Installing O/S...", 976, 0, 500, "O/S installation");
                                if (res)
                                {
                                    plc.StopAt(PlcStartMode.OS);
                                }
                            }
                            else if (res && !downloadOS && downloadBoot)
                            {
                                if (this.PlcType == Plc_Type.EXF_RC15)
                                {
                                    plc.StopAt(PlcStartMode.Boot, 1000, true);
                                }
                                else
                                {
                                    plc.StopAt(PlcStartMode.Boot, 5000, false);
                                }
                            }
                        }
                        break;
                    default:
                        return false;
                }
                return res;
            }
            catch (Exception exp)
            {
                // Exceptions from the downloader or from getDataFromDualDataFile are reported with
                // the current step label and turned into a false result.
                this.downloader_OnCurrentActionChanged(this, exp.Message);
                return false;
            }
        }
        /// <summary>
        /// Disconnects the second argument and copies the six settings of the first into it. A null
        /// target does nothing. A null source with a live target throws inside the try, and that
        /// exception is swallowed along with any other.
        /// </summary>
        private void restoreOriginalSerialParameters(Serial originalSerialParameters, Serial serial)
        {
            if (serial == null)
            {
                return;
            }
            try
            {
                serial.Disconnect();
                serial.BaudRate = originalSerialParameters.BaudRate;
                serial.DataBits = originalSerialParameters.DataBits;
                serial.StopBits = originalSerialParameters.StopBits;
                serial.Parity = originalSerialParameters.Parity;
                serial.Retry = originalSerialParameters.Retry;
                serial.TimeOut = originalSerialParameters.TimeOut;
            }
            catch { }
        }
        /// <summary>
        /// The flag is read by the runners only right after they create their family downloader.
        /// Aborting a step already in progress depends on the family downloader's own Abort.
        /// </summary>
        public void Abort()
        {
            AbortMission = true;
            if (this.downloader != null)
            {
                this.downloader.Abort();
            }
        }
        /// <summary>
        /// Up to four attempts write the PC time to the PLC clock. An attempt fails if the write
        /// throws or if its Seconds component exceeds 2. The method then reports 50 percent, waits
        /// two seconds, reads the clock back, and passes when it is within 4 seconds of the PC
        /// time.
        /// </summary>
        private bool syncRtc()
        {
            bool res = false;
            int counter = 0;
            if (OnCurrentActionChanged != null)
            {
                OnCurrentActionChanged(this, "Synchronizing PLC RTC with PC time");
            }
            DateTime currentTime;
            do
            {
                currentTime = DateTime.Now;
                try
                {
                    m_Plc.RTC = currentTime;
                    res = true;
                }
                catch { res = false; }

                // Seconds is the whole-second part of the elapsed time. A 2.5-second write counts
                // as 2 and passes, while a 3.1-second write counts as 3 and is retried.
                if ((DateTime.Now - currentTime).Seconds > 2) res = false;
                counter++;
            }
            while (!res && counter < 4);

            if (OnCurrentProgressChanged != null)
            {
                OnCurrentProgressChanged(this, 50.0f);
            }
            // The two-second pause happens even when every write failed. In that case the
            // read-back is skipped and false is returned.
            Thread.Sleep(2000);
            if (res)
            {
                try
                {
                    currentTime = m_Plc.RTC;
                    res = true;
                }
                catch
                {
                    res = false;
                }
            }
            if (res)
            {
                // For example, a PLC reading 10:00:01 when the PC reads 10:00:03 differs by 2
                // seconds and passes. A 5-second difference fails the sync step.
                if (Math.Abs((DateTime.Now - currentTime).TotalSeconds) < 4)
                    res = true;
                else
                    res = false;
            }

            return res;
        }
        /// <summary>
        /// Rebuilds the link by disconnecting and calling PLCFactory.GetPLC on the same channel.
        /// isIp is true only for Ethernet with M90_JAZZ. The method returns true exactly when no
        /// exception was thrown.
        /// </summary>
        private bool resyncCommunicationParamsWithPlc()
        {
            bool resync = false;
            try
            {
                bool isIp = false;
                if (m_Plc.PLCChannel is Ethernet && PlcType == Plc_Type.M90_JAZZ) isIp = true;
                m_Plc.Disconnect();
                PLCFactory.GetPLC(m_Plc.PLCChannel, 0, isIp);
                resync = true;
            }
            catch { }
            return resync;
        }
        /// <summary>
        /// After-download handling for the M90 and V2xx families. It waits 1.5 seconds, makes up to
        /// three reconnect attempts, sends "ID", and then maps AfterDownloadPlcOp to a PLC command.
        /// The command runs only if no OnUserPromptRequired listener sets its out flag to false.
        /// Exceptions return false.
        /// </summary>
        private bool handleAfterAppDownload(PLC plc)
        {
            try
            {
                Thread.Sleep(1500);
                int retries = 3;
                bool resync = false;
                // The loop stops at the first successful resync. After three failures the code
                // carries on anyway, and the "ID" send below may then throw into the catch.
                while (retries > 0 && !resync)
                {
                    resync = resyncCommunicationParamsWithPlc();
                    retries--;
                }
                plc.SendString("ID");
                string prompt = "";
                Action plcFun;
                switch (AfterDownloadPlcOp)
                {
                    case Global.Plc_Cmd.Init:
                        prompt = "Send PLC Init command?";
                        plcFun = () =>
                            {
                                plc.Init();
                                plc.PLCChannel.Disconnect();
                            };
                        break;
                    case Global.Plc_Cmd.Reset:
                        prompt = "Send PLC Reset command?";
                        // For EXF_RC15 a Reset request sends Init instead. Both Init and Reset
                        // disconnect the channel afterwards.
                        if (PlcType == Plc_Type.EXF_RC15)
                        {
                            plcFun = () =>
                            {
                                plc.Init();
                                plc.PLCChannel.Disconnect();
                            };
                        }
                        else
                        {
                            plcFun = () =>
                            {
                                plc.Reset();
                                plc.PLCChannel.Disconnect();
                            };
                        }
                        break;
                    // Run leaves the channel connected, unlike Init and Reset.
                    case Global.Plc_Cmd.Run:
                        prompt = "Send PLC Run command?";
                        plcFun = () =>
                        {
                            plc.Run();
                        };
                        break;
                    // Any other after-download value sends no command and asks no question.
                    default:
                        plcFun = null;
                        break;
                }
                if (plcFun != null)
                {
                    bool allowTask = true;
                    if (OnUserPromptRequired != null)
                    {
                        // With no listener, allowTask keeps its value of true, so the command is
                        // sent without confirmation.
                        OnUserPromptRequired(this, prompt, out allowTask);
                    }
                    if (allowTask)
                    {
                        plcFun();
                        // The five-second wait after the command runs only when the command was
                        // sent.
                        Thread.Sleep(5000);
                    }
                }
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// A step is enabled only when its task exists and its EnableDownload is true. A task
        /// removed from Tasks or switched off there is skipped even when its data is loaded.
        /// </summary>
        private bool taskDownloadRequired(TaskID taskID)
        {
            if (_Tasks.ContainsKey(taskID) && _Tasks[taskID].EnableDownload == true)
                return true;
            else
                return false;
        }
        /// <summary>
        /// RTC sync needs both the SyncRtc setting and an enabled SyncRTC task.
        /// </summary>
        private bool syncPlcRtcWithPC 
        {
            get
            {
                if (SyncRtc && taskDownloadRequired(TaskID.SyncRTC))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Misc runs only when palette, fonts and images are all non-empty. The misc step always
        /// sends all three together.
        /// </summary>
        private bool downloadMisc
        {
            get
            {
                if ((Palette != null) && (Palette.Length != 0) &&
                        (FontsData != null) && (FontsData.Length != 0) &&
                        (ImagesData != null) && (ImagesData.Length != 0) && taskDownloadRequired(TaskID.Misc))
                    return true;
                else
                    return false;
            }
        }
        private bool downloadBoot
        {
            get
            {
                if ((BootData != null) && (BootData.Length != 0) && taskDownloadRequired(TaskID.Boot))
                    return true;
                else
                    return false;
            }
        }
        private bool downloadFpga
        {
            get
            {
                if ((FpgaData != null) && (FpgaData.Length != 0) && taskDownloadRequired(TaskID.FPGA))
                    return true;
                else
                    return false;
            }
        }
        private bool downloadApp
        {
            get
            {
                if ((AppData != null) && (AppData.Length != 0) && taskDownloadRequired(TaskID.Application))
                    return true;
                else
                    return false;
            }
        }
        private bool downloadOS
        {
            get
            {
                if ((OsData != null) && (OsData.Length != 0) && taskDownloadRequired(TaskID.OS))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// After-download handling for the colour families. Besides resyncing and sending "ID", it
        /// always lifts blind mode. When only boot or FPGA were selected, with no application or
        /// OS, Init and Reset are replaced by OsRun. Run always uses OsRun. Other values send
        /// nothing.
        /// </summary>
        private bool handleAfterClrAppDownload(PLC plc)
        {
            try
            {
                Thread.Sleep(1500);
                int retries = 3;
                bool resync = false;
                while (retries > 0 && !resync)
                {
                    resync = resyncCommunicationParamsWithPlc();
                    retries--;
                }
                plc.SendString("ID");
                if (downloader is EnhancedPlcDownloader)
                {
                    (downloader as EnhancedPlcDownloader).Plc_Unblind(plc);
                }
                Thread.Sleep(500);
                string prompt = "";
                Action plcFun = null;
                bool plcOsRun = false;

                switch (AfterDownloadPlcOp)
                {
                    case Global.Plc_Cmd.Init:
                        prompt = "Send PLC Init command?";
                        // For example, a boot-only job with Reset selected asks "Send PLC Reset
                        // command?" but then calls OsRun. A job that includes an application calls
                        // Reset itself.
                        if (((downloadBoot) || (downloadFpga)) && ((!downloadApp) && (!downloadOS)))
                        {
                            plcOsRun = true;
                        }
                        else
                        {
                            plcFun = plc.Init;
                            break;
                        }
                        break;
                    case Global.Plc_Cmd.Reset:
                        prompt = "Send PLC Reset command?";
                        if (((downloadBoot) || (downloadFpga)) && ((!downloadApp) && (!downloadOS)))
                        {
                            plcOsRun = true;
                        }
                        else
                        {
                            plcFun = plc.Reset;
                            break;
                        }
                        break;
                    case Global.Plc_Cmd.Run:
                        prompt = "Send PLC Run command?";
                        plcOsRun = true;
                        break;
                }
                // A question is asked only when a command is chosen. With no listener the command
                // is sent, and a four-second wait follows it.
                if ((plcFun) != null || plcOsRun == true)
                {
                    bool allowTask = true;
                    if (OnUserPromptRequired != null)
                    {
                        OnUserPromptRequired(this, prompt, out allowTask);
                    }
                    if (allowTask)
                    {
                        if (plcOsRun)
                        {
                            plc.OsRun();
                        }
                        else
                        {
                            plcFun();
                        }
                        Thread.Sleep(4000);
                    }
                }
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region UtilityFunctions

        /// <summary>
        /// Turns a text application file into bytes. Each line is reversed, and every character is
        /// lowered by its line index modulo 3. For example, line index 2 "dc" becomes "cd" and then
        /// "ab". Every row, including the last, is followed by "&lt;&gt;", and the result is
        /// encoded as UTF-16. The method returns the byte count.
        /// </summary>
        private int getM90AppFileData(string filename, out byte[] binData)
        {
            string[] lines = File.ReadAllLines(filename);

            int counter = 0;
            string[] rows = new string[lines.Length];
            foreach (string line in lines)
            {
                string revline = Global.Reverse(line);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < revline.Length; i++)
                {
                    // The byte cast keeps only the low 8 bits of each character before the
                    // subtraction.
                    sb.Append((char)((byte)revline[i] - counter % 3));
                }
                rows[counter] = sb.ToString();
                counter++;
            }

            StringBuilder finalstring = new StringBuilder();
            for (int i = 0; i < rows.Length; i++)
            {
                finalstring.Append(rows[i]);
                finalstring.Append("<>");
            }
            binData = System.Text.Encoding.Unicode.GetBytes(finalstring.ToString());
            return binData.Length;
        }

        /// <summary>
        /// Reads the whole file. A missing file throws, and the constructor lets that exception
        /// propagate.
        /// </summary>
        private int getBinDataFromFile(string filename, out byte[] binData)
        {
            binData = File.ReadAllBytes(filename);
            return binData.Length;
        }
        /// <summary>
        /// Rejects negative values and ranges that run past the end. Comparing length against
        /// data.Length minus offset avoids integer overflow. For example, a 100-byte buffer with
        /// offset 90 and length 20 fails because 20 is greater than 10.
        /// </summary>
        private static void ensureRange(byte[] data, int offset, int length)
        {
            if (offset < 0 || length < 0 || offset > data.Length || length > data.Length - offset)
                throw new ApplicationException("Corrupted UDC file");
        }
        /// <summary>
        /// Parses the digits from the fourth character up to the first '_', or up to the first '.'
        /// when there is no '_'. Major is the value divided by 100000, Minor the remainder divided
        /// by 100, and Build the value modulo 100. For example, "xyz0301205.bin" gives 301205,
        /// which is 3.12.5. Digits that do not parse give 0.0.0, and a separator within the first
        /// three characters gives -1 for all parts.
        /// </summary>
        private tyVersion getVerClrFromFileName(string fileName)
        {
            tyVersion thisVersion;
            thisVersion.BuildNum = -1;
            thisVersion.Major = -1;
            thisVersion.Minor = -1;
            int xFileBuild;
            int subVerEndPos;

            subVerEndPos = fileName.IndexOf("_");
            if (subVerEndPos == -1)
                subVerEndPos = fileName.IndexOf(".");

            if (subVerEndPos > 2)
            {
                xFileBuild = 0;
                int.TryParse(fileName.Substring(3, subVerEndPos - 3), out xFileBuild);
                thisVersion.Major = (xFileBuild / 100000);
                thisVersion.Minor = (xFileBuild % 100000 / 100);
                thisVersion.BuildNum = (xFileBuild % 100);
            }

            return thisVersion;
        }
        /// <summary>
        /// Major is the single digit at index 4 and Minor the digit at index 5. Build runs from
        /// index 7 up to the last four characters. For example, "abcd12_345.bin" gives 1.2.345.
        /// Non-digits or a name that is too short throw.
        /// </summary>
        private tyVersion getVerM90FromFileName(string fileName)
        {
            tyVersion thisVersion;
            thisVersion.BuildNum = -1;
            thisVersion.Major = -1;
            thisVersion.Minor = -1;

            thisVersion.Major = Int32.Parse(fileName.Substring(4, 1));
            thisVersion.Minor = Int32.Parse(fileName.Substring(5, 1));
            thisVersion.BuildNum = Int32.Parse(fileName.Substring(7, fileName.Length - 11));

            return thisVersion;
        }

        /// <summary>
        /// Takes the text from index 10, minus the last four characters. Major is its first digit,
        /// Minor the next two digits, and Build up to two further digits. For example,
        /// "abcdefghij4051.bin" gives "4051", which is 4.5.1, and "40512" gives 4.5.12. Shorter
        /// names throw.
        /// </summary>
        private tyVersion getVerBWFromFileName(string fileName)
        {
            tyVersion thisVersion;
            thisVersion.BuildNum = -1;
            thisVersion.Major = -1;
            thisVersion.Minor = -1;

            string substr = fileName.Substring(10, fileName.Length - 14);
            int bl = Math.Min(substr.Length - 3, 2);

            thisVersion.Major = Int32.Parse(substr.Substring(0, 1));
            thisVersion.Minor = Int32.Parse(substr.Substring(1, 2));
            thisVersion.BuildNum = Int32.Parse(substr.Substring(3, bl));

            return thisVersion;
        }

        #endregion
        #region EventHandlers
        /// <summary>
        /// Re-raises progress from the family downloader with this object as sender. Run also calls
        /// it directly to report 0 percent.
        /// </summary>
        private void downloader_OnCurrentProgressChanged(object sender, float percentage)
        {
            if (OnCurrentProgressChanged != null)
            {
                OnCurrentProgressChanged(this, percentage);
            }
        }
        /// <summary>
        /// lastAction is updated even when no listener is attached, so Run's final error text names
        /// the last step. For example, a timeout during the OS step reads "OS Download - timeout".
        /// </summary>
        private void downloader_OnCurrentActionChanged(object sender, string action)
        {
            lastAction = currentOperation + " - " + action;
            if (OnCurrentActionChanged != null)
            {
                OnCurrentActionChanged(this, currentOperation + " - " + action);
            }
        }
        #endregion
        #region DataMembers
        /// <summary>
        /// This stays null for jobs built in memory and for files without a comm-settings section,
        /// unless the type is M90_JAZZ, where defaults are filled in.
        /// </summary>
        private Global.CommSettings m_ComSettings;
        /// <summary>
        /// This holds the family downloader of the current or last run. Abort and Run's finally
        /// read it, and it is replaced on every Run.
        /// </summary>
        private IDownloader downloader;
        private Global.ConfigUDT m_ConfigUdt;
        private Global.Plc_Type m_PlcType;
        /// <summary>
        /// The start mode is read once per runEnhanced call, before any step, so a mode change
        /// during the download does not alter the branch chosen.
        /// </summary>
        private PlcStartMode plcStartMode;
        private string AppFileName;
        private string OsFileName;
        private string BootFileName;
        private string FpgaFileName;
        private string FontsFileName;
        private string DT_FileName;
        private string OprndsFileName;
        /// <summary>
        /// Loaded from the header or from the constructor arguments. The download* properties pair
        /// these values with the task table.
        /// </summary>
        private bool SyncRtc;
        private bool doNotSetCom;
        private bool BurnApp;
        private bool WithUpload;
        private bool UserPrompt;
        private bool _AllowSelectTask;
        private Global.Plc_Cmd AfterDownloadPlcOp;
        private byte[] AppData;
        private byte[] OsData;
        private byte[] BootData;
        private byte[] FpgaData;
        private byte[] Palette;
        private byte[] FontsData;
        private byte[] ImagesData;
        private byte[] EthFavData;
        /// <summary>
        /// Both constructors overwrite the -1 default: the file constructor with 10, the other with
        /// its argument.
        /// </summary>
        private int _gammaNumerator = -1;
        private Guid guid;
        private PLC m_Plc;
        /// <summary>
        /// An empty list means no PLC ID check. Only a version 102 file can fill it.
        /// </summary>
        private List<uint> plcUniqueIds;
        /// <summary>
        /// Keyed by TaskID, so each step kind has at most one task. The Tasks property returns this
        /// same dictionary, so changes made through it affect the next Run.
        /// </summary>
        internal Dictionary<TaskID, Task> _Tasks;
        #region Threading
        private DownloaderStatus downloaderStatus;
        /// <summary>
        /// Set by Abort and read by the runners. The reads and writes also go through lockObj in
        /// AbortMission.
        /// </summary>
        private volatile bool abortMission;
        #endregion
        #endregion
        #region Internal Properties
        /// <summary>
        /// Both get and set take lockObj, so Abort from another thread and the runner's check see
        /// one consistent value.
        /// </summary>
        internal bool AbortMission
        {
            get
            {
                lock (lockObj)
                {
                    return abortMission;
                }
            }
            set
            {
                lock (lockObj)
                {
                    abortMission = value;
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Builds a channel description from the stored comm settings. The out string from
        /// GetChannelFromCommSettings becomes PlcName, the network ID becomes UnitID, and only an
        /// Ethernet channel requires a PLC name. With null comm settings this method ends in an
        /// exception.
        /// </summary>
        public PlcComConfig GetCommunicationSettings()
        {
            PlcComConfig res = new PlcComConfig();
            string ip;
            res.Channel = Global.GetChannelFromCommSettings(ComSettings, out ip);
            res.PlcName = ip;
            res.UnitID = m_ComSettings.NetworkID;

            if (res.Channel is Ethernet)
            {
                res.RequirePlcName = true;
            }
            else
            {
                res.RequirePlcName = false;
            }

            return res;
        }
        #endregion
        #region IDownloader Properties
        internal Global.CommSettings ComSettings
        {
            get
            {
                return m_ComSettings;
            }
        }
        /// <summary>
        /// Returns the header's DoNotSetComm flag. Jobs built in memory leave it false.
        /// </summary>
        public bool ForceCommunication
        {
            get
            {
                return doNotSetCom;
            }
        }
        public Dictionary<TaskID, Task> Tasks
        {
            get
            {
                return _Tasks;
            }
        }
        /// <summary>
        /// This value is copied into each Task when that task is created, so a later change to
        /// _AllowSelectTask does not reach existing tasks.
        /// </summary>
        public bool AllowTasksSelection
        {
            get
            {
                return _AllowSelectTask;
            }
        }
        /// <summary>
        /// Every assignment raises OnDownloaderStatusChanged synchronously on the caller's thread,
        /// even when the value does not change.
        /// </summary>
        public DownloaderStatus DownloaderStatus
        {
            get
            {
                return downloaderStatus;
            }
            internal set
            {
                downloaderStatus = value;
                if (OnDownloaderStatusChanged != null)
                {
                    OnDownloaderStatusChanged(this, downloaderStatus);
                }
            }
        }
        #endregion

        /// <summary>
        /// Holds the last step label and message. Run's finally uses it for the "Task cannot be
        /// completed" text.
        /// </summary>
        private string lastAction = "";
        /// <summary>
        /// Guards abortMission between Abort callers and the download thread.
        /// </summary>
        private object lockObj = new object();
        /// <summary>
        /// Holds the label of the running step. The runners set it, and it prefixes every forwarded
        /// action message and lastAction.
        /// </summary>
        private string currentOperation = "";
        /// <summary>
        /// Holds "L1", "L2", "L3" or null, taken from the configuration file name and passed to
        /// EnhancedPlcDownloader.
        /// </summary>
        private string _displayType;
    }
}
