// Stand-in for the request classes of the PLC driver Evteria.ComDriver (vendor driver, not in the
// repo). A caller fills them and hands them to PLC.ReadWrite, which fills in the answer.
using System.Collections.Generic;

namespace Evteria.ComDriver.Messages.DataRequest
{
    public abstract class ReadWriteRequest
    {
        /// <summary>The answer of a read: an object[] of the values read.</summary>
        public object ResponseValues { get; set; }
    }

    public class BinaryRequest : ReadWriteRequest
    {
        public enum ePlcReceiveResult
        {
            Undefined,
            Success,
            PasswordVerificationFailed,
        }

        public event ProgressStatusChangedDelegate OnProgressStatusChanged;

        public int CommandCode { get; set; }
        public int SubCommand { get; set; }
        public int Address { get; set; }
        public int ElementsCount { get; set; }
        public int MessageKey { get; set; }
        public int CycledMessageKey { get; set; }
        public int ChunkSizeAlignment { get; set; }
        public int FlashBankSize { get; set; }
        public int DecodeValue { get; set; }
        public bool WaitForIdle { get; set; }
        public byte[] OutgoingBuffer { get; set; }
        public byte[] IncomingBuffer { get; set; }
        public ePlcReceiveResult PlcReceiveResult { get; set; }

        internal void RaiseProgress(RequestProgress progress)
        {
            OnProgressStatusChanged?.Invoke(progress);
        }
    }

    public class ReadOperands : ReadWriteRequest
    {
        public OperandTypes OperandType { get; set; }
        public int NumberOfOperands { get; set; }
        public int StartAddress { get; set; }
    }

    public class WriteOperands : ReadWriteRequest
    {
        public OperandTypes OperandType { get; set; }
        public int NumberOfOperands { get; set; }
        public int StartAddress { get; set; }
        public object[] Values { get; set; }
    }

    public class WriteDataTables : ReadWriteRequest
    {
        public event ProgressStatusChangedDelegate OnProgressStatusChanged;

        public uint StartAddress { get; set; }
        public uint RowSizeInBytes { get; set; }
        public ushort NumberOfRowsToWrite { get; set; }
        public ushort NumberOfBytesToWriteInRow { get; set; }
        public List<byte> Values { get; set; }

        internal void RaiseProgress(RequestProgress progress)
        {
            OnProgressStatusChanged?.Invoke(progress);
        }
    }
}
