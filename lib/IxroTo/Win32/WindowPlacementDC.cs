/*
 * Serializable copy of a window placement for saving to a file through the data contract
 * serializer, with arrays for the points and the normal rectangle and a conversion back to the
 * native struct.
 */
namespace Obtato.IxroTo.Win32
{
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// ファイルに保存するウィンドウの配置
    /// </summary>
    [DataContract]
    public class WindowPlacementDC
    {
        [DataMember]
        public int ShowCmd { get; set; }

        [DataMember]
        public int[] MinPosition { get; set; }

        [DataMember]
        public int[] MaxPosition { get; set; }

        [DataMember]
        public int[] NormalPosition { get; set; }

        /// <summary>
        /// Win32 の WINDOWPLACEMENT に戻します。
        /// </summary>
        public WINDOWPLACEMENT FromDC()
        {
            // Needs at least two items in MinPosition and MaxPosition and four in NormalPosition;
            // null arrays throw, so test IsNullOrEmpty first.
            return new WINDOWPLACEMENT
            {
                length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)),
                showCmd = this.ShowCmd,
                minPositionX = this.MinPosition[0],
                minPositionY = this.MinPosition[1],
                maxPositionX = this.MaxPosition[0],
                maxPositionY = this.MaxPosition[1],
                normalLeft = this.NormalPosition[0],
                normalTop = this.NormalPosition[1],
                normalRight = this.NormalPosition[2],
                normalBottom = this.NormalPosition[3],
            };
        }
    }
}
