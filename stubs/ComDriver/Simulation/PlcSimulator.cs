// Part of the stand-in for the PLC driver Evteria.ComDriver (vendor driver, not in the repo): a
// request-level PLC simulator in place of the device behind the channel. It keeps a memory image
// per sub-command (flash and SRAM areas), the operands, the data tables, the clock and the
// password, and answers the ASCII and binary commands the downloaders send, so that their own
// framing, chunking, checksums, polling and read-back verify run for real.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Evteria.ComDriver.Messages.DataRequest;

namespace Evteria.ComDriver.Simulation
{
    public class PlcSimulator
    {
        public enum PlcMode { OS, Boot, PreBoot }

        /// <summary>The PLC every channel reaches.</summary>
        public static PlcSimulator Device { get; set; } = new PlcSimulator();

        /// <summary>Size the simulator reports for every memory area (binary command 0x10).</summary>
        public const int AreaSize = 0x10000;

        private readonly Dictionary<int, Memory> images = new Dictionary<int, Memory>();
        private readonly Dictionary<string, object> operands = new Dictionary<string, object>();
        private byte[] password;
        private TimeSpan rtcOffset;

        public PlcSimulator(string model = "V130-33-T38", string bootModel = "V130 BOOT", string preBootModel = "V130 FACTORY BOOT")
        {
            Model = model;
            BootModel = bootModel;
            PreBootModel = preBootModel;
        }

        public string Model { get; set; }
        public string BootModel { get; set; }
        public string PreBootModel { get; set; }
        /// <summary>What "ID" answers after its echo, in O/S mode and in boot mode.</summary>
        public string AsciiId { get; set; } = "V130";
        public string AsciiBootId { get; set; } = "BOOT";
        public string Name { get; set; } = "PLC";
        public string OsVersion { get; set; } = "004.010";
        public string OsBuildNum { get; set; } = "22";
        public string BootVersion { get; set; } = "003.100(05)";
        public uint UniqueId
        {
            get { return Convert.ToUInt32(ReadOperand(OperandTypes.Ai, 9)); }
            set { operands[key(OperandTypes.Ai, 9)] = value; }
        }
        public string ChannelPassword { get; set; }
        public PlcMode Mode { get; set; }
        public bool Running { get; set; } = true;
        public bool Blind { get; private set; }
        internal bool Aborted { get; set; }
        /// <summary>Addresses whose cells keep their old value when written (a worn flash).</summary>
        public HashSet<int> FaultyCells { get; } = new HashSet<int>();
        /// <summary>Every ASCII command and binary command code received, in order.</summary>
        public List<string> Log { get; } = new List<string>();
        public Memory DataTables { get; } = new Memory();

        public Memory Image(int subCommand)
        {
            Memory memory;
            if (!images.TryGetValue(subCommand, out memory))
                images[subCommand] = memory = new Memory();
            return memory;
        }

        public DateTime Rtc
        {
            get { return DateTime.Now + rtcOffset; }
            set { rtcOffset = value - DateTime.Now; }
        }

        public PlcVersion GetVersion()
        {
            return new PlcVersion
            {
                SupportsBinaryProtocol = true,
                OPLCModel = Mode == PlcMode.Boot ? BootModel : Mode == PlcMode.PreBoot ? PreBootModel : Model,
                HWVersion = "A",
                OSVersion = OsVersion,
                OSBuildNum = OsBuildNum,
                Boot = BootVersion,
                BinLib = "1.0",
                FactoryBoot = "1.0",
            };
        }

        public object ReadOperand(OperandTypes type, int address)
        {
            object value;
            return operands.TryGetValue(key(type, address), out value) ? value : 0;
        }

        internal void CheckChannelPassword(string channelPassword)
        {
            if (!string.IsNullOrEmpty(ChannelPassword) && channelPassword != ChannelPassword)
                throw new UnauthorizedAccessException("PLC password verification failed");
        }

        internal void DtrToggled()
        {
        }

        internal void Reset()
        {
            Mode = PlcMode.OS;
            Running = true;
            Blind = false;
        }

        #region ASCII commands
        internal string Answer(string command)
        {
            Log.Add(command);
            if (command == "ID")
                return "ID" + (Mode == PlcMode.OS ? AsciiId : AsciiBootId);
            if (command == "CCB")
                Mode = PlcMode.Boot;
            else if (command == "CCE" || command == "CCI")
                Reset();
            else if (command == "CCS")
                Running = false;
            else if (command == "CCR")
                Running = true;
            else if (command == "FS05" || command == "OSE0" || command == "OSC7F")
                Image(0).Erase(0, int.MaxValue);
            else if (command == "FI")
                return "FI20";
            else if (command == "OSS")
                return "OS00";
            else if (command == "DI")
                return "DII";
            else if (command.StartsWith("FW"))
                writeHex(command.Substring(2), 2);
            else if (command.StartsWith("OSP0"))
                writeHex(command.Substring(4), 4);
            return command.Length > 3 ? command.Substring(0, 3) : command;
        }

        // address (8 hex digits), length (lengthDigits hex digits), then the data as hex pairs
        private void writeHex(string text, int lengthDigits)
        {
            int address = int.Parse(text.Substring(0, 8), NumberStyles.HexNumber);
            int length = int.Parse(text.Substring(8, lengthDigits), NumberStyles.HexNumber);
            string data = text.Substring(8 + lengthDigits);
            byte[] bytes = new byte[Math.Min(length, data.Length / 2)];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(data.Substring(2 * i, 2), NumberStyles.HexNumber);
            write(Image(0), address, bytes);
        }
        #endregion

        #region Binary requests
        internal void Handle(ReadWriteRequest request, int bufferSize)
        {
            if (request is ReadOperands read)
            {
                read.ResponseValues = Enumerable.Range(read.StartAddress, read.NumberOfOperands)
                    .Select(a => ReadOperand(read.OperandType, a)).ToArray();
            }
            else if (request is WriteOperands writeOperands)
            {
                for (int i = 0; i < writeOperands.NumberOfOperands; i++)
                    operands[key(writeOperands.OperandType, writeOperands.StartAddress + i)] = writeOperands.Values[i];
            }
            else if (request is WriteDataTables table)
            {
                write(DataTables, (int)table.StartAddress, table.Values.ToArray());
                table.RaiseProgress(new RequestProgress { NotificationType = RequestProgress.en_NotificationType.Completed, Percentage = 100, PercentageUnRounded = 100 });
            }
            else if (request is BinaryRequest binary)
            {
                Log.Add("#" + binary.CommandCode);
                binary.PlcReceiveResult = handleBinary(binary, bufferSize > 0 ? bufferSize : 512);
            }
        }

        private BinaryRequest.ePlcReceiveResult handleBinary(BinaryRequest request, int bufferSize)
        {
            switch (request.CommandCode)
            {
                case 1: // read memory
                    request.IncomingBuffer = Image(request.SubCommand).Read(request.Address, request.ElementsCount);
                    break;
                case 2: // verify password
                    if (password != null && !password.SequenceEqual(request.OutgoingBuffer ?? new byte[0]))
                        return BinaryRequest.ePlcReceiveResult.PasswordVerificationFailed;
                    break;
                case 7: // status
                    request.IncomingBuffer = new byte[106];
                    request.IncomingBuffer[0] = (byte)(Running ? 'R' : 'S');
                    request.IncomingBuffer[2] = (byte)'I';
                    request.IncomingBuffer[9] = 1;
                    request.IncomingBuffer[28] = 3;
                    break;
                case 10: // erase: a bitmap of flash indexes, or one sector at the address
                    if (request.OutgoingBuffer != null)
                    {
                        for (int i = 0; i < request.OutgoingBuffer.Length * 8; i++)
                            if ((request.OutgoingBuffer[i / 8] & (1 << (i % 8))) != 0)
                                Image(i).Erase(0, int.MaxValue);
                    }
                    else
                        Image(request.SubCommand).Erase(request.Address, 0x2000);
                    break;
                case 11:
                    Blind = true;
                    break;
                case 19:
                    Blind = false;
                    break;
                case 15: // switch mode by magic word
                    switch (BitConverter.ToUInt16(request.OutgoingBuffer, 0))
                    {
                        case 0x5A5A: Mode = PlcMode.Boot; break;
                        case 0x5555: Mode = PlcMode.PreBoot; break;
                        case 0xA5A5: Reset(); break;
                        case 0xAAAA: Mode = PlcMode.OS; Running = false; break;
                        default: return BinaryRequest.ePlcReceiveResult.Undefined;
                    }
                    break;
                case 0x10: // start address and size of a memory area
                    request.IncomingBuffer = BitConverter.GetBytes((request.SubCommand + 1) << 20)
                        .Concat(BitConverter.GetBytes(AreaSize)).ToArray();
                    break;
                case 0x41: // program
                    return program(request, Image(request.SubCommand), bufferSize);
                case 0x42: // set password (66); without data it clears the password
                    password = request.OutgoingBuffer != null && request.OutgoingBuffer.Length > 0 ? request.OutgoingBuffer : null;
                    break;
                case 0x44: // write data table cells (68)
                    return program(request, DataTables, bufferSize);
                case 9:
                case 0x45:
                case 0x4A:
                    break;
                default:
                    return BinaryRequest.ePlcReceiveResult.Undefined;
            }
            return BinaryRequest.ePlcReceiveResult.Success;
        }

        private BinaryRequest.ePlcReceiveResult program(BinaryRequest request, Memory memory, int bufferSize)
        {
            byte[] data = request.OutgoingBuffer ?? new byte[0];
            int sent = 0;
            do
            {
                if (Aborted)
                    return BinaryRequest.ePlcReceiveResult.Undefined;
                int length = Math.Min(bufferSize, data.Length - sent);
                write(memory, request.Address + sent, data.Skip(sent).Take(length).ToArray());
                sent += length;
                request.MessageKey++;
                double percentage = data.Length == 0 ? 100 : 100.0 * sent / data.Length;
                request.RaiseProgress(new RequestProgress { NotificationType = RequestProgress.en_NotificationType.Progress, Percentage = (int)percentage, PercentageUnRounded = percentage });
                request.RaiseProgress(new RequestProgress { NotificationType = RequestProgress.en_NotificationType.TotalPercentageComplete, Percentage = (int)percentage, PercentageUnRounded = percentage });
            }
            while (sent < data.Length);
            request.RaiseProgress(new RequestProgress { NotificationType = RequestProgress.en_NotificationType.Completed, Percentage = 100, PercentageUnRounded = 100 });
            return BinaryRequest.ePlcReceiveResult.Success;
        }
        #endregion

        private void write(Memory memory, int address, byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
                if (!FaultyCells.Contains(address + i))
                    memory[address + i] = data[i];
        }

        private static string key(OperandTypes type, int address)
        {
            return type + "#" + address;
        }

        /// <summary>A sparse byte memory; cells never written or erased read 0xFF.</summary>
        public class Memory
        {
            private readonly Dictionary<int, byte> cells = new Dictionary<int, byte>();

            public byte this[int address]
            {
                get { byte value; return cells.TryGetValue(address, out value) ? value : (byte)0xFF; }
                set { cells[address] = value; }
            }

            public byte[] Read(int address, int length)
            {
                byte[] data = new byte[length];
                for (int i = 0; i < length; i++)
                    data[i] = this[address + i];
                return data;
            }

            public void Erase(int address, int length)
            {
                foreach (int cell in cells.Keys.Where(a => a >= address && a - address < length).ToList())
                    cells.Remove(cell);
            }
        }
    }
}
