/*
 * Installs an operating system and burns an application on serial-connected controllers through
 * text commands sent with SendString. DownloadOs runs a fixed sequence: identify the PLC (retrying
 * at 57600 baud), classify the model from the reply, reject M90 units at version 1.60 or below,
 * and force bootstrap mode if needed. It then raises the baud rate, erases flash, writes the O/S
 * in 64-byte chunks and, for M90, writes the checksum record last, before restarting and restoring
 * the original baud rate. DownloadApp sends a prepared command script segment by segment. Both
 * share the PLC, the model description and the abort flag held in m_Props, and Abort can stop
 * either loop between commands.
 */
using System;
using System.Text;
using Evteria.ComDriver;
using System.Threading;


namespace Evteria.Downloader.Downloaders
{
    internal class M90Downloader : IDownloader
    {
        // M90/91 Specific Constants start
        private const int CURRENT_BIOS_VER = 160;                                 //Current BIOS ver. is 1.60, from this version only secured chk.sum supported.
        private const int MAX_CHUNK_SIZE = 64;                                    // Flash page is 64 Bytes, so O/S consists of chunks
        private const int START_ADDR_OF_CHECK_SUM = 512;                          //first checksum exists in the 9'th frame(frames are indexed from 0'th), file offset= 9*64=512
        private const int CHECK_SUM_OFFSET = 0x84200;                             // 541184, offset of the start of the checksum record in flash memory
        private const int NEW_ADDR_OF_PLC_PROG = 0x98000;                         // 622592
        private const int TOTAL_BLOCK_SIZE = 0x4000;                              // 16384
        private const string ERASE_FIVE_PAGES_IN_FLASH = "FS05";                  //Five Flash pages need to be erased before down (Secured Boot Checksum Record(1), O/S(4))
        private const int CHECK_SUM_NUM_OF_BYTES = 16;
        private const string RESTART_M90_CMD = "CCE";                            // Exit bootstrap mode
        private const string WRITE_TO_FLASH_CMD = "FW";                           // Write data to device Flash memory.
        private const string READ_MEM_CMD = "RX";                                 // Read device memory.
        private const string WRITE_TO_MEM_CMD = "FW";                             // Write data to device memory.
        // M90/91 Specific Constants end
        private string[] realOsFileNames; // Real O/S files namess
        private byte[] plcMemImage; // Image of the data read from the PLC. filled only partially
        private tyPropsUDT m_Props;

        public event ActionDelegate OnCurrentActionChanged;
        public event ProgressDelegate OnCurrentProgressChanged;

        /// <summary>
        /// Stores only the PLC and the BIOS version; m_Props.Plc_Description stays at its default
        /// until DownloadOs fills it from the ID reply.
        /// </summary>
        public M90Downloader(PLC plc,tyVersion biosVersion)
        {
            m_Props = new tyPropsUDT();
            m_Props.plc = plc;
            m_Props.BiosVersion = biosVersion;
        }

        public bool DownloadOs(byte[] osBinData)
        {
            var Result = false;

            OnCurrentActionChanged?.Invoke(null, "Identifing PLC");
            Result = identifyPlc(out string m_PlcRespond);

            if (Result)
            {
                m_Props.Plc_Description = determinePlcModel(m_PlcRespond);
                // The O/S version from the PLC's Version object overwrites the description's
                // version, and a part that fails to parse leaves 0.
                var osVersion = m_Props.plc.Version.OSVersion.Split('.');
                int.TryParse(osVersion[0], out m_Props.Plc_Description.Version.Major);
                int.TryParse(osVersion[1], out m_Props.Plc_Description.Version.Minor);

                if (m_Props.Plc_Description.PlcModel == PlcModel.M90)
                {
                    #region Bios 1.60(0.0.95 included)
                    // Versions are compared as 100*Major+Minor: 1.60 gives 160, equal to
                    // CURRENT_BIOS_VER, and is rejected, while 1.61 gives 161 and passes. A value
                    // of 0 on either side does not block by itself.
                    int BiosUpdateNumber = 100 * m_Props.BiosVersion.Major + m_Props.BiosVersion.Minor;
                    int OsUpdateNumber = 100 * m_Props.Plc_Description.Version.Major + m_Props.Plc_Description.Version.Minor;

                    if (OsUpdateNumber > 0 && OsUpdateNumber <= CURRENT_BIOS_VER || BiosUpdateNumber > 0 && BiosUpdateNumber <= CURRENT_BIOS_VER) // if installed O/S or Bios version is lower or equal to 1.60 - stop
                    {
                        OnCurrentActionChanged?.Invoke(null, "Only O/S version higher then 1.60 support this operation");
                        return false;
                    }
                    #endregion
                }

                if (!m_Props.Plc_Description.IsBoot)
                {
                    OnCurrentActionChanged?.Invoke(null, "Stopping at Bootstrap");

                    #region Stop PLC
                    try
                    {

                        // CCS is sent twice with 500 ms pauses and any error is ignored; only the
                        // CCB reply below decides whether bootstrap mode was reached.
                        m_PlcRespond = m_Props.plc.SendString("CCS");
                        System.Threading.Thread.Sleep(500);
                        m_PlcRespond = m_Props.plc.SendString("CCS");
                        System.Threading.Thread.Sleep(500);

                    }
                    catch { }

                    try
                    {
                        m_PlcRespond = m_Props.plc.SendString("CCB");// Go to Boot mode
                        m_Props.plc.PLCChannel.Disconnect();
                        // A CCB reply beginning with CC marks boot mode, and a failed send leaves
                        // IsBoot false; the 4.5 s wait runs either way before the check.
                        if (m_PlcRespond.Substring(0, 2) == "CC")
                        {
                            m_Props.Plc_Description.IsBoot = true;
                        }
                        else
                        {
                            m_Props.Plc_Description.IsBoot = false;
                        }
                    }
                    catch { }
                    System.Threading.Thread.Sleep(4500);
                    // wait untill the PLC get out from sleep-mode
                    if (!m_Props.Plc_Description.IsBoot)
                    {
                        OnCurrentActionChanged?.Invoke(null, "Failed to enter Bootstrap");
                        return false;
                    }
                    #endregion
                }

                // The serial baud rate is saved here because raiseUpBaudRateInBoot changes it, and
                // it is restored after the restart command.
                var sourceBaudRate = (m_Props.plc.PLCChannel as Serial).BaudRate;

                OnCurrentActionChanged?.Invoke(null, "Setting baud rate");
                Result = raiseUpBaudRateInBoot();

                if (Result)
                {
                    OnCurrentActionChanged?.Invoke(null, "Erasing PLC flash memory");
                    Result = eraseFlash();
                    if (Result)
                    {
                        OnCurrentActionChanged?.Invoke(null, "Installing O/S to PLC...");
                        // The O/S bytes are decoded as UTF-16 text, which sendOsToController reads
                        // as hex, two characters per data byte.
                        Result = sendOsToController(Encoding.Unicode.GetString(osBinData));
                        if (Result)
                        {
                            #region Run PLC

                            try
                            {
                                // Errors from the restart and reconnect are swallowed, so Result
                                // reflects only the erase and write steps.
                                m_PlcRespond = m_Props.plc.SendString(RESTART_M90_CMD);
                            }
                            catch { }

                            try
                            {
                                m_Props.plc.Disconnect();
                                (m_Props.plc.PLCChannel as Serial).BaudRate = sourceBaudRate;
                                m_Props.plc.SendString("ID");
                            }
                            catch { }

                            #endregion
                        }
                    }
                    else
                    {
                        OnCurrentActionChanged?.Invoke(null, "Failed to erase PLC flash memory");
                    }
                }
            }
            else
            {
                OnCurrentActionChanged?.Invoke(null, "PLC can not be reached");
            }

            return Result;
        }

        public bool DownloadApp(byte[] binAppData)
        {
            int j = 0;
            bool ok = false;
            int numOfLines = 0;
            string[] fileLines = null;

            OnCurrentActionChanged?.Invoke(null, "Burning Application...");

            // numOfLines is the segment count minus one, so the loop sends segments 3 through the
            // second-to-last, and the first three are never sent.
            numOfLines = convertBinAppDataToStrs(binAppData, ref fileLines);

            OnCurrentProgressChanged?.Invoke(null, 0);
            j = 3;
            while (j <= numOfLines - 1)
            {
                if (AbortMission)
                {
                    return false;
                }
                // An empty segment sends nothing and keeps ok from the previous segment.
                if (fileLines[j].Length > 0)
                {
                    // A DI segment is not sent as it stands; it is replaced by polling until the
                    // PLC reports idle.
                    if (fileLines[j] == "DI")
                    {
                        ok = waitForM90Idle();
                    }
                    else
                    {
                        try
                        {
                            m_Props.plc.SendString(fileLines[j]);
                            // After a restart line (CCE or CCI) the channel is dropped and the
                            // loop waits 5 s for the PLC to come back; disconnect errors are
                            // ignored.
                            if (fileLines[j] == RESTART_M90_CMD || fileLines[j] == "CCI")
                            {
                                try
                                {
                                    m_Props.plc.PLCChannel.Disconnect();
                                }
                                catch
                                {
                                    //go non blocking - the plc is resting
                                }

                                System.Threading.Thread.Sleep(5000);

                            }
                            ok = true;
                        }
                        catch
                        {
                            ok = false;
                        }
                    }
                }

                if (!ok)
                {
                    return false;
                }
                // Progress runs from the first sent segment to the last: with numOfLines 13, j=3
                // gives 10 and j=12 gives 100.
                int progress = (int)(100d * (j - 2) / (numOfLines - 3));
                OnCurrentProgressChanged?.Invoke(null, progress);

                j++;
            }

            return ok;
        }
        /// <summary>
        /// Per-download state; the AbortMission field in it is read and written only through the
        /// locked AbortMission property.
        /// </summary>
        private struct tyPropsUDT
        {
            public PLC plc;
            public Plc_Description Plc_Description;
            public tyVersion BiosVersion;
            public bool AbortMission;
        }

        /// <summary>
        /// Sends DI up to 120 times, one second apart. It returns true as soon as the third
        /// character of a reply is I, and false on a send error or after about two minutes without
        /// that reply.
        /// </summary>
        private bool waitForM90Idle()
        {
            string result = "";
            int i;
            bool PlcIsBusy = false;

            i = 0;
            do
            {
                bool ok;
                try
                {
                    result = m_Props.plc.SendString("DI");
                    ok = true;
                }
                catch
                {
                    ok = false;
                }

                if (!ok)
                {
                    return false;
                }
                else
                {
                    if (result[2] == 'I')
                    {
                        PlcIsBusy = true;
                        return PlcIsBusy;
                    }
                    else
                    {
                        PlcIsBusy = false;
                        Thread.Sleep(1000);
                    }
                }
                i = i + 1;
            } while (i < 120);
            return PlcIsBusy;
        }

        /// <summary>
        /// Splits the UTF-16-decoded script on "&lt;&gt;" and returns the segment count minus one.
        /// On a decoding error it returns -1 and leaves fileLines unchanged, so DownloadApp sends
        /// nothing and returns false.
        /// </summary>
        private int convertBinAppDataToStrs(byte[] binAppData, ref string[] fileLines)
        {
            int lineCount = -1;
            try
            {
                var steteMachine = Encoding.Unicode.GetString(binAppData);
                fileLines = steteMachine.Split(new string[] { "<>" }, StringSplitOptions.None);

                lineCount = fileLines.Length - 1;
            }
            catch
            {
            }
            return lineCount;
        }

        /// <summary>
        /// A failed ID is retried once after disconnecting and switching the serial channel to
        /// 57600 baud, so the channel may stay at that rate afterwards.
        /// </summary>
        private bool identifyPlc(out string plcRespond)
        {
            bool ok = false;
            plcRespond = "";
            try
            {
                plcRespond = m_Props.plc.SendString("ID");
                ok = true;
            }
            catch
            {
                ok = false;
            }

            if (!ok)
            {
                try
                {
                    m_Props.plc.Disconnect();
                    (m_Props.plc.PLCChannel as Evteria.ComDriver.Serial).BaudRate = Evteria.ComDriver.BaudRate.BaudRate57600;
                    plcRespond = m_Props.plc.SendString("ID");
                    ok = true;

                }
                catch
                {
                    ok = false;
                }
            }

            return ok;

        }

        private enum PlcModel
        {
            Undefined,
            M90,
            M91,
            Jazz,
            NewJazz
        }

        private struct Plc_Description
        {
            public PlcModel PlcModel;
            public bool IsBoot;
            public bool Is2Line;
            public tyVersion Version;
        }

        /// <summary>
        /// Classifies the PLC by the four characters that follow the first two of the ID reply. The
        /// listed boot and NewJazz codes set the model and IsBoot directly. Any other code is
        /// judged by its first character, and an unknown one is taken as a two-line M90 with IsBoot
        /// left false.
        /// </summary>
        private Plc_Description determinePlcModel(string respond)
        {
            string sid;
            Plc_Description retVal;

            retVal = new Plc_Description();

            retVal.PlcModel = PlcModel.Undefined;

            sid = respond.Substring(2, 4);
            switch (sid)
            {
                case "BOOT":
                    retVal.PlcModel = PlcModel.M90;
                    retVal.IsBoot = true;
                    break;
                case "BM90":
                    retVal.PlcModel = PlcModel.M91;
                    retVal.IsBoot = true;
                    break;
                case "BNX1":
                    retVal.PlcModel = PlcModel.Jazz;
                    retVal.IsBoot = true;
                    break;
                case "BNR1":
                    retVal.PlcModel = PlcModel.NewJazz;
                    retVal.IsBoot = true;
                    break;
                case "NR10":
                case "NR16":
                case "NT10":
                case "NT18":
                case "NR31":
                    retVal.PlcModel = PlcModel.NewJazz;
                    retVal.IsBoot = false;
                    break;
                default:
                    switch (sid.Substring(0, 1))
                    {
                        case "1":
                            retVal.PlcModel = PlcModel.M91;
                            retVal.Is2Line = false;
                            break;
                        case "7":
                            retVal.PlcModel = PlcModel.M90;
                            retVal.Is2Line = true;
                            break;
                        case "8":
                            retVal.PlcModel = PlcModel.M91;
                            retVal.Is2Line = true;
                            break;
                        case "J":
                            retVal.PlcModel = PlcModel.Jazz;
                            retVal.Is2Line = true;
                            break;
                        default:
                            retVal.PlcModel = PlcModel.M90;
                            retVal.Is2Line = true;
                            break;
                    }

                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Jazz and NewJazz move to 9600 baud with CPSR0007, and other models move to 57600: M90
        /// through CB0A, M91 through CPSR010A. For non-M90 models a send error still leaves ok
        /// true, and the retry count is set to 2 while disconnected. The result depends only on the
        /// final ID at the new rate, sent after the saved retry count is put back.
        /// </summary>
        private bool raiseUpBaudRateInBoot()
        {
            int retryOrg = m_Props.plc.PLCChannel.Retry;
            bool ok;
            BaudRate baudR;
            string baudRStr;

            if (m_Props.Plc_Description.PlcModel == PlcModel.Jazz || m_Props.Plc_Description.PlcModel == PlcModel.NewJazz)
            {
                baudR = BaudRate.BaudRate9600;
                baudRStr = "CPSR0007";
            }
            else
            {
                baudR = BaudRate.BaudRate57600;
                baudRStr = "CPSR010A";
            }

            if (m_Props.Plc_Description.PlcModel == PlcModel.M90)
            {
                try
                {
                    m_Props.plc.SendString("CB0A");
                    ok = true;
                }
                catch
                {
                    ok = false;
                }
            }
            else
            {
                try
                {
                    m_Props.plc.SendString(baudRStr);
                    Thread.Sleep(500);
                    retryOrg = m_Props.plc.PLCChannel.Retry;
                    m_Props.plc.PLCChannel.Disconnect();
                    m_Props.plc.PLCChannel.Retry = 2;
                    ok = true;
                }
                catch
                {
                    ok = true;
                }
            }

            try
            {
                m_Props.plc.PLCChannel.Disconnect();
                (m_Props.plc.PLCChannel as Evteria.ComDriver.Serial).BaudRate = baudR;
                m_Props.plc.PLCChannel.Retry = retryOrg;
                m_Props.plc.SendString("ID");
                ok = true;
            }
            catch (Exception)
            {
                ok = false;
            }

            return ok;
        }

        private bool eraseFlash()
        {
            var retVal = false;
            // The model-specific erase runs with a 6000 ms timeout and 12 retries, and afterwards
            // the channel is reset to 1000 ms and 4 retries. An Undefined model returns false
            // before that reset.
            m_Props.plc.Disconnect();
            m_Props.plc.PLCChannel.TimeOut = 6000;
            m_Props.plc.PLCChannel.Retry = 12;

            try
            {
                m_Props.plc.SendString("ID");
            }
            catch
            {
                return false;
            }

            switch (m_Props.Plc_Description.PlcModel)
            {
                case PlcModel.M90:
                    retVal = eraseFlashM90();
                    break;

                case PlcModel.M91:
                case PlcModel.Jazz:
                case PlcModel.NewJazz:
                    retVal = eraseFlashM91();
                    break;

                default:
                    return false;

            }
            m_Props.plc.Disconnect();
            m_Props.plc.PLCChannel.TimeOut = 1000;
            m_Props.plc.PLCChannel.Retry = 4;
            try
            {
                m_Props.plc.SendString("ID");
            }
            catch
            {

            }
            return retVal;
        }

        private bool eraseFlashM90()
        {
            string rsp;

            try
            {
                // FS05 starts the erase; its reply is not checked, and only a send error ends the
                // method here.
                rsp = m_Props.plc.SendString(ERASE_FIVE_PAGES_IN_FLASH, 0);
            }
            catch
            {
                return false;
            }

            bool ok;
            float j;

            // j runs from 0 to 15 in steps of 0.5, which gives 31 FI polls 500 ms apart, about 15
            // s. Reply characters 2-3 of 20 mean done, 50 means failure, and anything else keeps
            // waiting.
            for (j = 0; j <= 15; j += 0.5f)
            {
                try
                {
                    rsp = m_Props.plc.SendString("FI");
                    ok = true;
                }
                catch
                {
                    ok = false;
                }

                if (ok)
                {
                    switch (rsp.Substring(2, 2))
                    {
                        case "20":
                            return true;
                        case "50":
                            return false;
                        default:
                            System.Threading.Thread.Sleep(500);
                            break;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        private bool eraseFlashM91()
        {
            string rsp = "";
            bool ok;
            float i;
            try
            {
                // Jazz and NewJazz start the erase with OSC7F and M91 with OSE0; OSS then polls
                // progress, where 00 means done and 20 means failure.
                if (m_Props.Plc_Description.PlcModel == PlcModel.Jazz || m_Props.Plc_Description.PlcModel == PlcModel.NewJazz)
                {
                    rsp = m_Props.plc.SendString("OSC7F");
                }
                else
                {
                    rsp = m_Props.plc.SendString("OSE0");
                }
                ok = true;
            }
            catch
            {
                ok = false;
            }

            if (!ok)
            {
                return false;
            }

            // Uses the same 31-poll, 500 ms schedule as eraseFlashM90.
            for (i = 0; i <= 15; i += 0.5f)
            {
                try
                {
                    rsp = m_Props.plc.SendString("OSS");
                    ok = true;
                }
                catch
                {
                    ok = false;
                }

                if (ok)
                {
                    switch (rsp.Substring(2, 2))
                    {
                        case "00":
                            return true;
                        case "20":
                            return false;
                        default:
                            System.Threading.Thread.Sleep(500);
                            break;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        private bool sendOsToController(string data)
        {
            bool ok = false;
            string addrStr;
            string chunkData = "";
            string cmd = "";
            string ffStr = "";
            int numOfChunks,
            startIndex;
            string checksum = "";
            int j;
            int chunckSize;
            string preProgString = "";

            OnCurrentProgressChanged?.Invoke(null, 0);

            chunckSize = MAX_CHUNK_SIZE;

            string chunkLenStr;
            // M90 writes with FW and the two-digit length "40"; other models use OSP0 with the
            // four-digit length "0040".
            if (m_Props.Plc_Description.PlcModel == PlcModel.M90)
            {
                preProgString = WRITE_TO_FLASH_CMD;
                chunkLenStr = chunckSize.ToString("X");
            }
            else
            {
                preProgString = "OSP0";
                chunkLenStr = chunckSize.ToString("X").ToString().PadLeft(4, '0');
            }

            ffStr = getFFString(chunckSize, m_Props.Plc_Description.PlcModel);
            // The chunk count comes from the hex length: 1000 characters are 500 bytes, and 500/64
            // = 7.81 rounds to 8. Non-M90 models add one when bytes remain past a full chunk (500
            // % 64 = 52), giving 9, and a chunk that starts past the end of the data is empty and
            // skipped.
            numOfChunks = (int)Math.Round(data.Length / 2d / chunckSize, 0);

            if (m_Props.Plc_Description.PlcModel != PlcModel.M90)
            {
                if ((int)Math.Round(data.Length / 2d, 0) % chunckSize > 0)
                {
                    numOfChunks = numOfChunks + 1;
                }
            }

            for (j = 0; j < numOfChunks; j++)
            {
                if (AbortMission)
                {
                    return false;
                }
                startIndex = j * chunckSize * 2;
                if (startIndex < data.Length)
                {
                    chunkData = data.Substring(startIndex, Math.Min(chunckSize * 2, data.Length - startIndex));
                }
                else
                {
                    chunkData = "";
                }

                // On M90 the chunk at byte offset 512 (j = 8) carries the 16-byte checksum in its
                // first 32 hex characters. Those are saved and replaced with F's so the chunk is
                // written without them, and downloadChecksums writes them after all chunks.
                if (m_Props.Plc_Description.PlcModel == PlcModel.M90 && chunckSize * j == START_ADDR_OF_CHECK_SUM)
                {
                    checksum = chunkData.Substring(0, 32);
                    chunkData = getFFString(CHECK_SUM_NUM_OF_BYTES, m_Props.Plc_Description.PlcModel) + chunkData.Substring(32);
                }

                // Chunks equal to the blank pattern (all F, or all 0 for NewJazz) and empty chunks
                // are not sent, and ok keeps its previous value.
                if (chunkData != ffStr && chunkData != "")
                {
                    addrStr = getAddress(j);
                    cmd = preProgString + addrStr + chunkLenStr + chunkData;
                    try
                    {
                        m_Props.plc.SendString(cmd);
                        ok = true;
                    }
                    catch
                    {
                        ok = false;
                    }
                }

                if (!ok)
                {
                    return false;
                }

                int progress = (int)(100 * ((double)(j + 1) / numOfChunks));
                OnCurrentProgressChanged?.Invoke(null, progress);

            }
            if (m_Props.Plc_Description.PlcModel == PlcModel.M90)
            {

                ok = downloadChecksums(checksum);

            }

            return ok;
        }

        /// <summary>
        /// Writes the saved 16 bytes to address 00084200 with the hex length 10, and succeeds only
        /// when the reply starts with FW.
        /// </summary>
        private bool downloadChecksums(string checksumData)
        {
            string addrStr = CHECK_SUM_OFFSET.ToString("X").PadLeft(8, '0');
            string cmd = WRITE_TO_FLASH_CMD + addrStr + CHECK_SUM_NUM_OF_BYTES.ToString("X") + checksumData;

            try
            {
                var rsp = m_Props.plc.SendString(cmd);
                if (rsp.Substring(0, 2) == WRITE_TO_FLASH_CMD)
                {
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Builds the blank pattern for len bytes as hex text: 2*len characters of 0 for NewJazz
        /// and of F otherwise.
        /// </summary>
        private string getFFString(int len, PlcModel plcModel)
        {
            if (plcModel == PlcModel.NewJazz)
            {
                return new string('0', len * 2);
            }
            return new string('F', len * 2);
        }


        /// <summary>
        /// M90 chunks go to 0x84000 + j*64 with "000" in front, so j = 1 gives 00084040; other
        /// models use j*64 padded to eight digits, so j = 2 gives 00000080.
        /// </summary>
        private string getAddress(int lineNumber)
        {
            if (m_Props.Plc_Description.PlcModel == PlcModel.M90)
            {
                int intAddress = 0x84000 + lineNumber * MAX_CHUNK_SIZE;
                return "000" + intAddress.ToString("X");
            }
            else
            {
                return (lineNumber * MAX_CHUNK_SIZE).ToString("X").PadLeft(8, '0');
            }
        }


        #region IDownloader Members

        /// <summary>
        /// Only sets the flag; the running loop sees it at its next chunk or segment and returns
        /// false.
        /// </summary>
        public void Abort()
        {
            AbortMission = true;
        }

        /// <summary>
        /// Reads and writes go through lockObj, so Abort can be called from another thread while a
        /// download loop polls the flag.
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
        #endregion
        object lockObj = new object();



    }
}
