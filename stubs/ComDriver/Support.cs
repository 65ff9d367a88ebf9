// Stand-in for support types of the PLC driver Evteria.ComDriver (vendor driver, not in the repo):
// the PLC's version record, forced transfer parameters and request progress notices.
namespace Evteria.ComDriver
{
    public class PlcVersion
    {
        public bool SupportsBinaryProtocol { get; set; }
        public string OPLCModel { get; set; }
        public string HWVersion { get; set; }
        public string OSVersion { get; set; }
        public string OSBuildNum { get; set; }
        public string Boot { get; set; }
        public string BinLib { get; set; }
        public string FactoryBoot { get; set; }
        public int BinLibType1 { get; set; }
        public int BinLibType2 { get; set; }
    }

    public class ForcedParams
    {
        /// <summary>Bytes per frame of a binary transfer; 0 keeps the driver's own size.</summary>
        public ushort BufferSize { get; set; }
        public bool CalcBinaryExecuterForcedBufferSizeOnDataOnly { get; set; }
    }

    public delegate void ProgressStatusChangedDelegate(RequestProgress requestProgress);

    public class RequestProgress
    {
        public enum en_NotificationType
        {
            None,
            Progress,
            Completed,
            TotalPercentageComplete,
        }

        public en_NotificationType NotificationType { get; set; }
        public int Percentage { get; set; }
        public double PercentageUnRounded { get; set; }
    }
}
