/*
 * Downloads either an operating system plus fonts image or an application project to a PLC through
 * the ComDriver PLC object, and reports status and percentages through two events. DownloadOS
 * first checks the PLC family and versions. When needed it backs up operand memory, switches the
 * PLC into bootstrap mode over serial and restores the baud rate. It then erases flash and sends
 * an OS topic and a fonts topic, each framed with a header, padding, CRCs and a checksum.
 * Afterwards it resets the PLC and writes back SB501 and any backed-up data. DownloadApp
 * XOR-decodes the file, checks the model and OS version against the file header, stops the PLC,
 * sends a password and streams the file's topics before ending the download and resetting.
 * Failures raise an action message and return false, and AbortMission is read and written under a
 * lock and polled between steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evteria.ComDriver;
using Evteria.ComDriver.Messages.DataRequest;
using System.IO.Ports;
using Evteria.Downloader.Ipc;
using System.Threading;
using Evteria.ComDriver.Messages.ASCIIMessage;
using Evteria.ComDriver.Messages.ASCIIMessage.ASCII_Messages;

namespace Evteria.Downloader.Downloaders
{
    /// <summary>
    /// Implements IDownloader; the PLC families it accepts are decided in isPlcFamiliesMatch, and
    /// the flash layout for each family is chosen in sendToPlc.
    /// </summary>
    class V200Downloader : IDownloader
    {
        #region Constants
        /// <summary>
        /// Command code for every data chunk written to flash, used for OS/fonts topics and for
        /// application topics sent before the data-tables marker.
        /// </summary>
        const int DOWNLOAD_COMMAND = 65;
        /// <summary>
        /// Status poll sent by waitForVisionIdle; byte 2 of the 106-byte reply is tested for 'I'.
        /// </summary>
        const int READ_STATUS_COMMAND = 7;
        /// <summary>
        /// Erase command code; DownloadApp also uses this value as the byte offset 10 into the file
        /// header and into each topic record.
        /// </summary>
        const int ERASE_COMMAND = 10;
        /// <summary>
        /// Sent after all topics: in DownloadApp always, and in sendToPlc only for the V120 and
        /// EX-RC1 families.
        /// </summary>
        const int END_DOWNLOAD_COMMAND = 69;
        #endregion
        #region MembersVariables

        /// <summary>
        /// Struct value: methods that copy it into a local props see a snapshot, but AbortMission
        /// always reads this field directly, so an abort set during a run is still seen.
        /// </summary>
        tyPropsUDT m_Props;
        public event ActionDelegate OnCurrentActionChanged;
        public event ProgressDelegate OnCurrentProgressChanged;
        /// <summary>
        /// Guards only the AbortMission flag inside m_Props.
        /// </summary>
        private object lockObj = new object();

        #endregion

        private struct tyPropsUDT
        {
            public PLC plc;
            public string PlcType;
            public bool OnEndDownload;
            public bool AbortMission;

            public Global.Plc_Type PlcFamily;
            public tyVersion BiosVersion;
            public tyVersion FontsVersion;
        }

        /// <summary>
        /// One flash region to download. fillHeaderChecksumAndLenght replaces TopicData with header
        /// + data + padding + CRCs, Size holds that final length, and FlashIndex is sent as the
        /// request SubCommand.
        /// </summary>
        private struct tyDownloadTopic
        {
            public byte[] TopicData;
            public byte[] TopicHeader;
            public int FlashIndex;
            public int FlashAddress;

            public int PC_DataLength;
            public int Size;
            public int PC_DataChecksum;
            public int PC_CRC;
            public int PC_Compressed_CRC;
        }



        #region ctor
        /// <summary>
        /// Only stores its arguments and performs no I/O; the PLC must already be usable, because
        /// both download methods read plc.Version first.
        /// </summary>
        public V200Downloader(PLC plc, Global.Plc_Type plcFamily, tyVersion biosVersion, tyVersion fontsVersion)
        {
			m_Props = new tyPropsUDT();
			m_Props.plc        = plc;
            m_Props.PlcFamily  = plcFamily;
            m_Props.BiosVersion = biosVersion;
            m_Props.FontsVersion = fontsVersion;
		}
        #endregion

        #region IDownloader Members

        /// <summary>
        /// Returns true only when every step succeeds. Any exception is reported through
        /// OnCurrentActionChanged and turned into false, so callers never see it thrown.
        /// </summary>
        public bool DownloadOS(byte[] osBinData, byte[] fontsBinData)
        {
            try
            {
                int firstValue;
                int tmpValue;
                bool enterBootStrap;
                
                // Used only to word the family-mismatch message.
                string plcTypeString = Global.PlcTypeToString(m_Props.PlcFamily);

                ReadWriteRequest[] readOperandsRequest = null;

                // Local copy of the settings; the PLC inside it is the same object reference as in
                // m_Props.
                V200Downloader.tyPropsUDT props = m_Props;
                PlcVersion plcVersion = props.plc.Version;
                // Its single entry stays null when the PLC is already in a boot model, and that
                // null later skips the SB501 restore.
                ReadWriteRequest[] binarySB501ReadRequest = new ReadWriteRequest[1];

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "Identifing PLC");
                }

                if (!isPlcFamiliesMatch(plcVersion, m_Props.PlcFamily))
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(null, "PLC families mismatch: configuration file is for PLC of family " + plcTypeString);
                    }

                    return false;
                }

                // Dots are removed and the rest parsed as a number, e.g. "3.74" becomes 374; a
                // non-numeric version throws and ends in the outer catch.
                firstValue = int.Parse(plcVersion.OSVersion.Replace(".", ""));

                // The BIOS version is packed as Major*100+Minor, e.g. 3.74 gives 374, and compared
                // with the threshold 374 below.
                tmpValue = m_Props.BiosVersion.Major * 100 + m_Props.BiosVersion.Minor;

                int secondValue = m_Props.FontsVersion.Major * 100 + m_Props.FontsVersion.Minor;

                // An OS at 374 or later needs fonts at 130 or later; fonts 1.29 (129) are rejected
                // here before anything is sent.
                if (tmpValue >= 374 && secondValue < 130)
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(null, "This OS requires system fonts version 130 B(0) or later.");
                    }

                    return false;
                }

                // A serial channel is required because the download changes the port's baud rate
                // and framing.
                if (!(m_Props.plc.PLCChannel is Serial))
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(null, "V120 and V2xx PLCs require Serial Port connection for downloading OS");
                    }

                    return false;
                }

                // Captured before bootstrap mode forces 9600 baud, so that changePlcBaudRate can
                // return to the user's rate.
                BaudRate baudRate = (m_Props.plc.PLCChannel as Serial).BaudRate;

                if (AbortMission)
                {
                    return false;
                }

                enterBootStrap = false;
                // Backup happens only when the PLC is running an OS and moves from below 374 to
                // 374 or above; a PLC already in a boot model has no OS data to keep.
                if (plcVersion.OPLCModel != "BOOT" && plcVersion.OPLCModel != "EX-RC1-BOOT" && firstValue < 374 && tmpValue >= 374)
                {
                    enterBootStrap = true;

                    // A failed backup aborts the whole download, so nothing is erased without a
                    // copy.
                    try
                    {
                        //in order not to erase datatypes after the OS download, we read all the data before
                        readOperandsRequest = readDataTypes(props.plc);
                    }
                    catch
                    {
                        if (OnCurrentActionChanged != null)
                        {
                            OnCurrentActionChanged(null, "Failed to read data for restore operation");
                        }

                        return false;
                    }
                }

                if (AbortMission)
                {
                    return false;
                }

                // Boot-model PLCs are already in bootstrap, so the SB501 read, the forced-input
                // reset and the mode switch are skipped for them.
                if (plcVersion.OPLCModel != "BOOT" && plcVersion.OPLCModel != "EX-RC1-BOOT")
                {
                    binarySB501ReadRequest[0] = new Evteria.ComDriver.Messages.DataRequest.ReadOperands()
                    {
                        StartAddress = 501,
                        NumberOfOperands = 1,
                        OperandType = OperandTypes.SB
                    };

                    // The read value is kept in ResponseValues of this request and written back
                    // after the reset.
                    props.plc.ReadWrite(ref binarySB501ReadRequest);

                    resetAllForcedInputs(props.plc);

                    if (!switchPlcToBootStrapMode(props.plc))
                    {
                        if (OnCurrentActionChanged != null)
                        {
                            OnCurrentActionChanged(null, "Cannot switch to BootStrap Mode");
                        }

                        return false;
                    }
                }

                if (AbortMission)
                {
                    return false;
                }

                // Reconnects at the baud rate captured earlier; failure returns false without a
                // message.
                if (!changePlcBaudRate(baudRate, props.plc))
                {
                    return false;
                }

                if (!downloadOS(m_Props, osBinData, fontsBinData))
                {
                    return false;
                }


                // The 7-second pause after the reset runs before any write to the restarted PLC.
                props.plc.Reset();
                System.Threading.Thread.Sleep(7000);

                //After OS Download, we restore the previous value of SB501
                if (binarySB501ReadRequest[0] != null)
                {
                    // Writes the saved SB501 value back; a saved value of 0 makes
                    // handleSB501AfterOSDownload do nothing.
                    handleSB501AfterOSDownload(Convert.ToByte((binarySB501ReadRequest[0].ResponseValues as object[])[0]), m_Props.plc);
                }

                if (enterBootStrap)
                {
                    // readOperandsRequest is non-null only when enterBootStrap was set, because
                    // only that branch filled it.
                    restorePlcData(readOperandsRequest, props.plc);
                }

                return true;
            }
            catch (Exception ex)
            {
                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, ex.Message);
                }
                return false;
            } 
        }

        /// <summary>
        /// Returns true only after the PLC reports idle at the end of the download and has been
        /// reset. Any exception becomes a message and false, and the finally block always restores
        /// default forced parameters.
        /// </summary>
        public bool DownloadApp(byte[] appBinData)
        {
            string plcType;

            try
            {
                V200Downloader.tyPropsUDT props = m_Props;
                byte[] unitId = new byte[8];
                bool firstStep = false;

                // All header offsets below refer to the decoded bytes, not the raw file.
                appBinData = DecodeFile(appBinData);

                PlcVersion plcVersion = props.plc.Version;

                Evteria.ComDriver.PLC plc = m_Props.plc;
                ForcedParams forcedParams1 = new ForcedParams();

                // The 2000-byte buffer size stays in force until the finally block forces a
                // default ForcedParams.
                forcedParams1.BufferSize = 2000;
                plc.ForceParams(forcedParams1);

                // Returns an empty string when the file lacks its signature, and the model
                // comparison then fails.
                plcType = getAppPlcType(appBinData);

                if (plcVersion.OPLCModel != plcType)
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(null, "The PLC is not ready for this operation, or its model conflicts with model defined in design file");
                    }

                    return false;

                }
                else
                {
                    int currentPlcValue;
                    int appValue;

                    // Required OS value = UInt16 at offset 4 * 100 + UInt16 at offset 6. For
                    // example, 374 and 5 give 37405.
                    appValue = BitConverter.ToUInt16(appBinData, 4);
                    appValue *= 100;
                    appValue += BitConverter.ToUInt16(appBinData, 6);

                    currentPlcValue = int.Parse(plcVersion.OSVersion.Replace(".", ""));
                    // PLC OS "3.74" with build "5" gives 374*100+5 = 37405. An equal value passes;
                    // only a file needing a higher value is refused.
                    currentPlcValue = currentPlcValue * 100 + int.Parse(plcVersion.OSBuildNum);

                    if (appValue > currentPlcValue)
                    {
                        if (OnCurrentActionChanged != null)
                        {
                            OnCurrentActionChanged(null, "The version of O/S in PLC is outdated");
                        }

                        return false;
                    }
                }

                int projectSize = BitConverter.ToUInt16(appBinData, ERASE_COMMAND);
                // Bytes 20..27 of the decoded file are the password payload sent with commands 66
                // and 2.
                Array.Copy(appBinData, 20, unitId, 0, 8);

                ReadWriteRequest[] rdWrRequest = new ReadWriteRequest[1];
                // Sets SDW46 to 50000 before the PLC is stopped.
                rdWrRequest[0] = new WriteOperands()
                {
                    NumberOfOperands = 1,
                    OperandType = OperandTypes.SDW,
                    StartAddress = 46,
                    Values = new object[1] { 50000 }
                };
                props.plc.ReadWrite(ref rdWrRequest);

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "The PLC is about to enter Stop mode");
                }
                props.plc.Stop();

                props.plc.SendString("PV000A");

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "Send project password...");
                }

                rdWrRequest[0] = new BinaryRequest
                {
                    CommandCode = 66,
                    OutgoingBuffer = unitId
                };

                props.plc.ReadWrite(ref rdWrRequest);

                // Waits for the idle status before the password is verified; an abort during the
                // wait returns true, so AbortMission is checked again right after.
                if (!waitForVisionIdle(m_Props, false))
                {
                    return false;
                }

                if (AbortMission)
                {
                    return false;
                }

                rdWrRequest[0] = new BinaryRequest
                {
                    CommandCode = 2,
                    OutgoingBuffer = unitId
                };
                // Only an exception from this request is treated as a failed password check.
                try
                {
                    props.plc.ReadWrite(ref rdWrRequest);
                }
                catch
                {
                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(null, "Password verification failed");
                    }
                    return false;
                }

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "Send project topics...");
                }

                // Byte offset into the decoded file where topic records begin. Each record has a
                // 12-byte header: 2 bytes, a 4-byte flash address, a 4-byte length, a key byte at
                // +10 and a subcommand at +11, followed by the data.
                int fileId = 150;

                while (fileId < appBinData.Length)
                {
                    if (AbortMission)
                    {
                        return false;
                    }
                    int decodeValue = 0;
                    // Read from the record header but not used afterwards.
                    int num = BitConverter.ToUInt16(appBinData, fileId);
                    int flashAddress = BitConverter.ToInt32(appBinData, fileId + 2);
                    int topicLength = BitConverter.ToInt32(appBinData, fileId + 6);
                    byte keyPath = appBinData[fileId + ERASE_COMMAND];
                    byte subCommand = appBinData[fileId + 11];

                    // Skips the 12-byte record header. For example, a record at 150 with length
                    // 100 has data at 162..261, and the next record starts at 262.
                    fileId = fileId + 12;
                    byte[] dataBuffer = new byte[topicLength];

                    Array.Copy(appBinData, fileId, dataBuffer, 0, topicLength);
                    // Topics whose data starts with 0xFF 0xFF are sent with DecodeValue 1234; all
                    // others are sent with 0.
                    if (dataBuffer.Length >= 2)
                    {
                        if (dataBuffer[0] == byte.MaxValue && dataBuffer[1] == byte.MaxValue)
                        {
                            decodeValue = 1234;
                        }
                    }

                    fileId = fileId + topicLength;

                    // An 11-byte topic reading "Data Tables" is a marker and is not sent. After
                    // it, every later topic goes out with command 68 instead of DOWNLOAD_COMMAND.
                    // Other 11-byte topics before the marker are sent normally.
                    if (topicLength == 11 && firstStep == false)
                    {
                        if (System.Text.Encoding.ASCII.GetString(dataBuffer) == "Data Tables")
                        {
                            firstStep = true;
                        }
                        else
                        {
                            rdWrRequest[0] = new BinaryRequest
                            {
                                CommandCode = DOWNLOAD_COMMAND,
                                Address = flashAddress,
                                ElementsCount = topicLength,
                                MessageKey = keyPath,
                                SubCommand = subCommand,
                                OutgoingBuffer = dataBuffer,
                                ChunkSizeAlignment = 2,
                                DecodeValue = decodeValue
                            };
                            props.plc.ReadWrite(ref rdWrRequest);
                        }
                    }
                    else
                    {
                        // This branch covers topics of any length other than 11, and 11-byte
                        // topics after the marker. Data-table topics carry no DecodeValue.
                        if (firstStep == false)
                        {
                            rdWrRequest[0] = new BinaryRequest
                            {
                                CommandCode = DOWNLOAD_COMMAND,
                                Address = flashAddress,
                                ElementsCount = topicLength,
                                MessageKey = keyPath,
                                SubCommand = subCommand,
                                OutgoingBuffer = dataBuffer,
                                ChunkSizeAlignment = 2,
                                DecodeValue = decodeValue
                            };
                        }
                        else
                        {
                            if (OnCurrentActionChanged != null)
                            {
                                OnCurrentActionChanged(null, "Send data tables...");
                            }

                            rdWrRequest[0] = new BinaryRequest
                            {
                                CommandCode = 68,
                                Address = flashAddress,
                                ElementsCount = topicLength,
                                MessageKey = keyPath,
                                SubCommand = subCommand,
                                OutgoingBuffer = dataBuffer,
                                ChunkSizeAlignment = 2,
                            };
                        }

                        props.plc.ReadWrite(ref rdWrRequest);
                    }

                    // Percentage of file bytes consumed past offset 150. For example, a 1150-byte
                    // file with fileId at 650 reports (500/1000)*100 = 50.
                    int progressUpd = (int)(100d * (fileId - 150) / (appBinData.Length - 150));
                    if (OnCurrentProgressChanged != null)
                    {
                        OnCurrentProgressChanged(null, progressUpd);
                    }
                }

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "Programing flash and memory...");
                }

                // After the end command, the wait also requires status byte 9 to be nonzero, not
                // just the idle flag.
                rdWrRequest[0] = new BinaryRequest
                {
                    CommandCode = END_DOWNLOAD_COMMAND
                };

                props.plc.ReadWrite(ref rdWrRequest);

                if (!waitForVisionIdle(m_Props, true))
                {
                    return false;
                }

                if (AbortMission)
                {
                    return false;
                }

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "The PLC is about to Reset...");
                }
                props.plc.Reset();

                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "Download succeeded");
                }

                return true;
            }
            catch (Exception e)
            {
                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, e.Message);
                }
                return false;
            }
            finally
            {
                // Runs on success, failure and abort; errors here are swallowed so they cannot
                // replace the method's result.
                try
                {
                    Evteria.ComDriver.PLC plc = m_Props.plc;
                    ForcedParams forcedParams1 = new ForcedParams();
                    plc.ForceParams(forcedParams1);
                }
                catch { };
            }
        }

        /// <summary>
        /// XORs each byte with its index mod 256, e.g. byte 0x41 at index 257 becomes 0x40.
        /// Applying it twice gives back the input, so the same method also encodes.
        /// </summary>
        public byte[] DecodeFile(byte[] binData)
        {
            byte[] decodedFile = new byte[binData.Length];

            for (int i = 0; i < binData.Length; i++)
            {
                decodedFile[i] = (byte)(binData[i] ^ (i % 256));
            }
            return decodedFile;
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Polls every 100 ms with no upper limit until the status says idle. Progress cycles 0..99
        /// as a busy indicator. It returns false on an exception or an empty reply, and returns
        /// true when aborted because result never changes.
        /// </summary>
        private bool waitForVisionIdle(V200Downloader.tyPropsUDT props, bool onDownloadEnd)
        {
            int progressUpd = 0;
            bool result = true;

            try
			{               

				while(true)
				{
					if (OnCurrentProgressChanged != null)
					{
                        OnCurrentProgressChanged(null, progressUpd);
                    } 

					if (AbortMission)
					{
						return result;
					}

					ReadWriteRequest[] binaryRequest = new ReadWriteRequest[1];

                    binaryRequest[0] = new BinaryRequest
                    {
                        CommandCode = READ_STATUS_COMMAND,
                        ElementsCount = 106
                    };


                    props.plc.ReadWrite(ref binaryRequest);
					
					// Length is read only to reach the checks below; a reply too short to hold
					// byte 2 throws and ends in the catch.
					if((binaryRequest[0] as BinaryRequest).IncomingBuffer.Length < 0)
					{
                        return false;
					}

					// Byte 2 equal to 'I' means idle. At the end of a download, byte 9 must also
					// be nonzero before the wait ends.
					if((binaryRequest[0] as BinaryRequest).IncomingBuffer[2] ==  73 /*Ascii 'I' */)
					{
						if(!onDownloadEnd)
						{
							break;
						}
						else
						{
							if(Convert.ToBoolean((binaryRequest[0] as BinaryRequest).IncomingBuffer[9]))
							{
								break;
							}
						}
					}

					Thread.Sleep(100);
                    progressUpd++;
					if (progressUpd >= 100)
					{
                        progressUpd = 0;
					}
				} 
			}
			catch (Exception ex)
			{
				if (OnCurrentActionChanged != null)
				{
					OnCurrentActionChanged(null, ex.Message);
				}
				return false;
			}

			return result;
		}
		
		/// <summary>
		/// Needs at least 150 bytes and the exact 20-byte ASCII signature at offset 30. The model
		/// name is the 20 bytes at offset 50 with NUL padding removed; otherwise it returns "".
		/// </summary>
		private string getAppPlcType(byte[] decodedBinData)
        {
            string type = "";

            if (decodedBinData.Length >= 150)
            {
                byte[] temp = new byte[20];
                Array.Copy(decodedBinData, 30, temp, 0, 20);
                string visionFile = System.Text.Encoding.ASCII.GetString(temp);

                if (visionFile == "Vision Download File")
                {
                    Array.Copy(decodedBinData, 50, temp, 0, 20);
                    type = System.Text.Encoding.ASCII.GetString(temp).Replace('\0'.ToString(), "");
                }
            }
            return type;
        }

        /// <summary>
        /// Disconnects, sets the serial rate and reconnects through PLCFactory.GetPLC on the same
        /// channel, discarding the returned object. Any exception gives false.
        /// </summary>
        private bool changePlcBaudRate(BaudRate baudRate, PLC plc)
        {
            try
            {
                plc.Disconnect();
                (plc.PLCChannel as Serial).BaudRate = baudRate;
                PLCFactory.GetPLC(plc.PLCChannel);
                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Waits 4 s and sends "CCM". It then turns each backed-up ReadOperands into a
        /// WriteOperands with the same type, address and count, using the values read earlier, and
        /// sends all of them in one ReadWrite. Every entry must be a ReadOperands, as readDataTypes
        /// creates.
        /// </summary>
        private void restorePlcData(ReadWriteRequest[] backupBlock, PLC plc)
        {
            if (OnCurrentActionChanged != null)
            {
                OnCurrentActionChanged(null, "Restoring PLC Data");
            }
            Thread.Sleep(4000);
            plc.SendString("CCM");

            ReadWriteRequest[] restoreBlock = new ReadWriteRequest[backupBlock.Count()];
            for (int i = 0; i < restoreBlock.Count(); i++)
            {
                ReadOperands original = backupBlock[i] as ReadOperands;
                restoreBlock[i] = new WriteOperands
                {
                    NumberOfOperands = original.NumberOfOperands,
                    OperandType = original.OperandType,
                    StartAddress = original.StartAddress,
                    Values = (original as ReadWriteRequest).ResponseValues as object[]
                } as ReadWriteRequest;
            }
            plc.ReadWrite(ref restoreBlock);
        }

        /// <summary>
        /// A zero value skips both steps. Otherwise SB501 is written with the saved value and then
        /// read back.
        /// </summary>
        private void handleSB501AfterOSDownload(byte value, PLC plc)
        {
            if (value == 0)
            {
                return;
            } 


            ReadWriteRequest[] binaryWriteRequest = new ReadWriteRequest[1];
            binaryWriteRequest[0] = new WriteOperands()
            {
                OperandType = OperandTypes.SB,
                NumberOfOperands = 1,
                StartAddress = 501,
                Values = new object[] { value }
            };

            plc.ReadWrite(ref binaryWriteRequest);


            binaryWriteRequest[0] = new ReadOperands()
            {
                OperandType = OperandTypes.SB,
                NumberOfOperands = 1,
                StartAddress = 501
            };
            plc.ReadWrite(ref binaryWriteRequest);
        }

        /// <summary>
        /// Builds the 16-byte OS header: 0xFF filled, starting with 'O','S','d',1, with bytes 4..11
        /// filled later by setChecksum. The fonts file supplies its own 16-byte header and the rest
        /// is its data. A fonts file shorter than 16 bytes throws here and returns false.
        /// </summary>
        private bool downloadOS(V200Downloader.tyPropsUDT props, byte[] osBinData, byte[] fontsBinData)
        {
            try
            {
                byte[] OSTopicHeader = new byte[16];
                fillWith255(OSTopicHeader);
                OSTopicHeader[0] = (byte)'O';
                OSTopicHeader[1] = (byte)'S';
                OSTopicHeader[2] = (byte)'d';
                OSTopicHeader[3] = 0x1;


                byte[] FontsTopicHeader = new byte[16];
                Array.Copy(fontsBinData, 0, FontsTopicHeader, 0, 16);

                byte[] newFontsBinData = new byte[fontsBinData.Length - 16];
                Array.Copy(fontsBinData, 16, newFontsBinData, 0, (fontsBinData.Length - 16));

                return sendToPlc(props, osBinData, OSTopicHeader, newFontsBinData, FontsTopicHeader);
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses flash addresses by family and erases flash. It sends the OS topic, and the fonts
        /// topic only if the OS topic succeeded. V120_12, V120_22 and EX_RC1 also need the end
        /// command; the default branch, which includes V2XX, does not.
        /// </summary>
        private bool sendToPlc(V200Downloader.tyPropsUDT props, byte[] osBinData, byte[] osHeader, byte[] fontsFile, byte[] fontsHeader)
        {
            try
            {
                tyDownloadTopic OSTopic = new tyDownloadTopic();
                tyDownloadTopic FontsTopic = new tyDownloadTopic();
                bool shouldEndDownload = false;

                OSTopic.FlashIndex = 0;
                OSTopic.TopicData = osBinData;
                OSTopic.TopicHeader = osHeader;

                FontsTopic.FlashIndex = 1;
                FontsTopic.TopicData = fontsFile;
                FontsTopic.TopicHeader = fontsHeader;

                switch (props.PlcFamily)
                {
                    case Global.Plc_Type.V120_12:
                        shouldEndDownload = true;
                        OSTopic.FlashAddress = 0x8000;
                        FontsTopic.FlashAddress = 0x3E000;
                        break;
                    case Global.Plc_Type.V120_22:
                    case Global.Plc_Type.EX_RC1:
                        shouldEndDownload = true;
                        OSTopic.FlashAddress = 0x80000;
                        FontsTopic.FlashAddress = 0xFE000;
                        break;
                    default://Including V200
                        OSTopic.FlashAddress = 0x10000;
                        FontsTopic.FlashAddress = 0x8000;
                        break;
                }

                byte[] eraseFlags = new byte[4];
                // 0x03 sets bits 0 and 1, the flash indexes used by the OS topic (0) and the fonts
                // topic (1).
                eraseFlags[0] = 0x03;
                sendEraseCommand(props.plc, eraseFlags);

                // Framing changes TopicData, so it must run before the topic is sent; fonts are
                // framed only if they will be sent.
                fillHeaderChecksumAndLenght(ref OSTopic);



                if (OnCurrentActionChanged != null)
                {
                    OnCurrentActionChanged(null, "Installing O/S to PLC...");
                }

                bool success = sendDownloadTopic(props.plc, OSTopic);
                if (success)
                {
                    fillHeaderChecksumAndLenght(ref FontsTopic);

                    if (OnCurrentActionChanged != null)
                    {
                        OnCurrentActionChanged(null, "Downloading Fonts to PLC...");
                    }

                    success = sendDownloadTopic(props.plc, FontsTopic);
                }

                if (shouldEndDownload && success)
                {
                    sendDownloadEnd(props.plc);
                }

                return success;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a whole framed topic as one request that waits for idle, forwarding chunk progress
        /// through the handler only while the request runs. Success requires PlcReceiveResult to be
        /// Success; an exception gives false.
        /// </summary>
        private bool sendDownloadTopic(Evteria.ComDriver.PLC plc, tyDownloadTopic topic)
        {
            ReadWriteRequest[] readWriteRequest = null;

            try
            {
                readWriteRequest = new ReadWriteRequest[1];
                readWriteRequest[0] = new BinaryRequest
                {
                    CommandCode = DOWNLOAD_COMMAND,
                    Address = topic.FlashAddress,
                    MessageKey = 1,
                    CycledMessageKey = 1,
                    ChunkSizeAlignment = 2,
                    SubCommand = topic.FlashIndex,
                    OutgoingBuffer = topic.TopicData,
                    WaitForIdle = true
                };


                (readWriteRequest[0] as BinaryRequest).OnProgressStatusChanged += new ProgressStatusChangedDelegate(V200Downloader_OnProgressStatusChanged);

                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(null, 0);
                }
                plc.ReadWrite(ref readWriteRequest);

                return (readWriteRequest[0] as BinaryRequest).PlcReceiveResult == BinaryRequest.ePlcReceiveResult.Success;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Detaches the handler on every path so it does not stay attached to the request
                // after this call.
                if (readWriteRequest[0] is BinaryRequest)
                {
                    (readWriteRequest[0] as BinaryRequest).OnProgressStatusChanged -= new ProgressStatusChangedDelegate(V200Downloader_OnProgressStatusChanged);
                }
            }
        }

        /// <summary>
        /// Progress notifications forward their percentage; Completed reports 100. Other
        /// notification types are ignored.
        /// </summary>
        private void V200Downloader_OnProgressStatusChanged(RequestProgress requestProgress)
        {
            if (requestProgress.NotificationType == RequestProgress.en_NotificationType.Progress)
            {
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(null, requestProgress.Percentage);
                }
            }
            else if (requestProgress.NotificationType == RequestProgress.en_NotificationType.Completed)
            {
                if (OnCurrentProgressChanged != null)
                {
                    OnCurrentProgressChanged(null, 100);
                }
            }
        }

        /// <summary>
        /// Uses WaitForIdle so the call returns only after the PLC has finished processing the end
        /// command.
        /// </summary>
        private void sendDownloadEnd(PLC plc)
        {
            ReadWriteRequest[] readWriteRequest = new ReadWriteRequest[1];

            readWriteRequest[0] = new BinaryRequest
            {
                CommandCode = END_DOWNLOAD_COMMAND,
                WaitForIdle = true
            };

            plc.ReadWrite(ref readWriteRequest);
        }

        /// <summary>
        /// Odd-length data is padded with one zero byte, e.g. 1001 becomes 1002. The CRC block adds
        /// 16 bytes, giving 1018. The header length and checksum cover those 1018 bytes, and the
        /// final TopicData is header + data, so 16 + 1018 = 1034 = Size.
        /// </summary>
        private void fillHeaderChecksumAndLenght(ref tyDownloadTopic topic)
        {
            topic.PC_DataLength = topic.TopicData.Length;
            byte[] topicBytes;

            if ((topic.PC_DataLength % 2) != 0)
            {
                topicBytes = new byte[topic.TopicData.Length + 1];
                Array.Copy(topic.TopicData, 0, topicBytes, 0, topic.TopicData.Length);
                topic.TopicData = topicBytes;
                topic.PC_DataLength++;
            }

            setCrcValues(ref topic);
            setChecksum(ref topic);

            topicBytes = new byte[topic.TopicHeader.Length + topic.TopicData.Length];
            Array.Copy(topic.TopicHeader, 0, topicBytes, 0, topic.TopicHeader.Length);
            Array.Copy(topic.TopicData, 0, topicBytes, topic.TopicHeader.Length, topic.TopicData.Length);
            topic.TopicData = topicBytes;

            topic.Size = topic.TopicData.Length;
        }

        /// <summary>
        /// Computes the CRC of the data and of its compressed form, then appends 8 bytes of 0xFF
        /// and both CRCs as 4 bytes each in BitConverter's machine byte order. Empty data gets zero
        /// CRC bytes and no compression.
        /// </summary>
        private void setCrcValues(ref tyDownloadTopic topic)
        {
            byte[] compressedCrcBytes, crcBytes, padding;

            if (topic.TopicData.Length != 0)
            {
                topic.PC_CRC = Global.CalcCrc(topic.TopicData);
                byte[] compressedTopic = Global.CompressData(topic.TopicData);

                topic.PC_Compressed_CRC = Global.CalcCrc(compressedTopic);
                crcBytes = BitConverter.GetBytes(topic.PC_CRC);
                compressedCrcBytes = BitConverter.GetBytes(topic.PC_Compressed_CRC);
            }
            else
            {
                //no data to compress;
                compressedCrcBytes = new byte[4];
                crcBytes = new byte[4];
            }

            padding = new byte[8];
            fillWith255(padding);
            List<byte> temp = new List<byte>();
            temp.AddRange(topic.TopicData);
            temp.AddRange(padding);
            temp.AddRange(crcBytes);
            temp.AddRange(compressedCrcBytes);
            topic.TopicData = temp.ToArray();
        }

        private void fillWith255(byte[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = 255;
            }
        }

        /// <summary>
        /// Both values cover the data including padding and the CRC block. They are written into
        /// header bytes 4..7 (length) and 8..11 (checksum).
        /// </summary>
        private void setChecksum(ref tyDownloadTopic topic)
        {
            topic.PC_DataChecksum = calculateChecksumByChecksum(topic.TopicData);
            topic.PC_DataLength = topic.TopicData.Length;

            Array.Copy(BitConverter.GetBytes(topic.PC_DataLength), 0, topic.TopicHeader, 4, 4);
            Array.Copy(BitConverter.GetBytes(topic.PC_DataChecksum), 0, topic.TopicHeader, 8, 4);
        }

        private int calculateChecksumByChecksum(byte[] topicData)
        {
            int sum = 0;

            for (int i = 0; i < topicData.Length; i++)
            {
                sum += topicData[i];
            }

            // Two's-complement negation of the byte sum, so sum + checksum wraps to 0. For
            // example, bytes 1,2,3 sum to 6, giving -6 (0xFFFFFFFA).
            return ~sum + 0x01;
        }

        /// <summary>
        /// Scans bits 0..31, so the bitmap must be at least 4 bytes. The erase is sent only when
        /// some bit is set; logName only records whether one was found.
        /// </summary>
        private void sendEraseCommand(PLC plc, byte[] eraseBitMap)
        {
            string logName = "";
            ReadWriteRequest[] readWriteRequest;

            for (int i = 0; i < 32; i++)
            {
                if (isBitSetInArray(eraseBitMap, i))
                {
                    logName = i + ",";
                }
            }

            if (logName == "")
            {
                return;
            }

            readWriteRequest = new ReadWriteRequest[1];

            readWriteRequest[0] = new BinaryRequest
            {
                CommandCode = ERASE_COMMAND,
                OutgoingBuffer = eraseBitMap,
                WaitForIdle = true
            };
            plc.ReadWrite(ref readWriteRequest);
        }

        private bool isBitSetInArray(byte[] binData, int bitPositionFromStart)
        {
            // Bit 9, for example, is byte 1 at position 1, with the bit order inside a byte as
            // Global.ByteBits indexes it.
            int n = bitPositionFromStart / 8;
            int pos = bitPositionFromStart % 8;
            Global.ByteBits bits = new Global.ByteBits(binData[n]);

            return bits[pos];
        }

        /// <summary>
        /// Builds the ASCII message setting 160 "SD" operands from 0 to the value 2, cuts 3
        /// characters from each end of the framed string and sends the rest with SendString.
        /// </summary>
        private void resetAllForcedInputs(PLC plc)
        {
            if (OnCurrentActionChanged != null)
            {
                OnCurrentActionChanged(null, "Resetting all Forced Inputs");
            }

            object[] data = new object[160];

            for (int i = 0; i < 160; i++)
            {
                data[i] = 2;
            }

            Evteria.ComDriver.Messages.IMessage request = ASCIIMessageFactory.GetMessageType
                (plc.UnitId, "SD", 0, 160, data);

            string str = request.GetMessage(Evteria.ComDriver.TimerValueFormat.Seconds_MinSec);
            str = str.Substring(3);
            str = str.Remove(str.Length - 3);
            plc.SendString(str);
        }

        /// <summary>
        /// The reply to "CCB" must start with "CC". A reply shorter than 2 characters throws and
        /// gives false. The port is then set to 9600 8N1 with 3 retries and a 3000 timeout,
        /// reconnected, and sent "ID".
        /// </summary>
        private bool switchPlcToBootStrapMode(PLC plc)
        {
            if (OnCurrentActionChanged != null)
            {
                OnCurrentActionChanged(null, "Switching to BootStrap Mode");
            }

            try
            {
                if (plc.SendString("CCB").Substring(0, 2) != "CC")
                {
                    return false;
                }

                plc.PLCChannel.Disconnect();
                Serial s = plc.PLCChannel as Serial;
                if (s == null)
                {
                    return false;
                }

                s.BaudRate = BaudRate.Baud9600;
                s.DataBits = DataBits.Eight;
                s.StopBits = StopBits.One;
                s.Parity = Parity.None;
                s.Retry = 3;
                s.TimeOut = 3000;

                resyncCommunicationParamsWithPlc(plc);

                plc.SendString("ID");

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reconnection errors are swallowed; the next send on the channel is what shows whether it
        /// worked.
        /// </summary>
        private void resyncCommunicationParamsWithPlc(PLC plc)
        {
            plc.Disconnect();
            try
            {
                PLCFactory.GetPLC(plc.PLCChannel);
            }
            catch{ }
        }

        /// <summary>
        /// Reads MB 0..2047, MI 0..1599, ML 0..255, DW 0..63 and SI 7 in one ReadWrite. The
        /// returned requests carry the ResponseValues that restorePlcData writes back.
        /// </summary>
        private ReadWriteRequest[] readDataTypes(PLC plc)
        {
            if (OnCurrentActionChanged != null)
            {
                OnCurrentActionChanged(null, "Reading PLC Data");
            }

            ReadWriteRequest[] readOperandsRequest = new ReadWriteRequest[5];
            readOperandsRequest[0] = new ReadOperands
            {
                OperandType = OperandTypes.MB,
                NumberOfOperands = 2048,
                StartAddress = 0
            };
            readOperandsRequest[1] = new ReadOperands
            {
                OperandType = OperandTypes.MI,
                NumberOfOperands = 1600,
                StartAddress = 0
            };
            readOperandsRequest[2] = new ReadOperands
            {
                OperandType = OperandTypes.ML,
                NumberOfOperands = 256,
                StartAddress = 0
            };
            readOperandsRequest[3] = new ReadOperands
            {
                OperandType = OperandTypes.DW,
                NumberOfOperands = 64,
                StartAddress = 0
            };
            readOperandsRequest[4] = new ReadOperands
            {
                OperandType = OperandTypes.SI,
                NumberOfOperands = 1,
                StartAddress = 7
            };
            plc.ReadWrite(ref readOperandsRequest);
            return readOperandsRequest; 
        }

        /// <summary>
        /// Boot models are matched by OSBuildNum: "10" is V120_12, "20" is V120_22, and any other
        /// build is V2XX. Running models are matched by prefix. Any exception, including the one
        /// from Substring(0, 7) on a model name shorter than 7 characters, returns false.
        /// </summary>
        private bool isPlcFamiliesMatch(PlcVersion plcVersion, Global.Plc_Type plcType)
        {
            try
            {
                if (plcVersion.OPLCModel == "BOOT")
                {
                    switch (plcVersion.OSBuildNum)
                    {
                        case "10":
                            return plcType == Global.Plc_Type.V120_12;
                        case "20":
                            return plcType == Global.Plc_Type.V120_22;
                        default:
                            return plcType == Global.Plc_Type.V2XX;
                    }
                }
                else
                {
                    if (plcVersion.OPLCModel.StartsWith("EX-RC1"))
                    {
                        return plcType == Global.Plc_Type.EX_RC1;
                    }

                    switch (plcVersion.OPLCModel.Substring(0, 7))
                    {
                        case "V120-12":
                            return plcType == Global.Plc_Type.V120_12;
                        case "V120-22":
                            return plcType == Global.Plc_Type.V120_22;
                    }
                    if (plcVersion.OPLCModel.StartsWith("V2") || plcVersion.OPLCModel.StartsWith("V530"))
                    {
                        return plcType == Global.Plc_Type.V2XX;
                    }

                    return false;
                }
            }
            catch { return false; }
        }
        #endregion

        #region IDownloader Members

        /// <summary>
        /// Sets the flag polled between steps, then calls the PLC's Abort so the request in
        /// progress can stop.
        /// </summary>
        public void Abort()
        {
            AbortMission = true;
			m_Props.plc.Abort();
        }

        /// <summary>
        /// Lives inside m_Props and is locked on every access, so each read and write goes through
        /// the shared field rather than a local copy.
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
    }
}
