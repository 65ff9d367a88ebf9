/*
 * Sequential-layout copy of the native WINDOWPLACEMENT structure, passed to and from the placement
 * calls, with a conversion to a serializable form. The field order must stay as the native layout.
 * The points and the rectangle are flattened into separate ints.
 */
namespace Obtato.IxroTo.Win32
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// ウィンドウの配置（Win32 の WINDOWPLACEMENT）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public int minPositionX;
        public int minPositionY;
        public int maxPositionX;
        public int maxPositionY;
        public int normalLeft;
        public int normalTop;
        public int normalRight;
        public int normalBottom;

        /// <summary>
        /// 保存用の値に変換します。
        /// </summary>
        public WindowPlacementDC ToDC()
        {
            // length and flags are not carried over; FromDC recomputes length from the struct
            // size.
            return new WindowPlacementDC
            {
                ShowCmd = this.showCmd,
                MinPosition = new[] { this.minPositionX, this.minPositionY },
                MaxPosition = new[] { this.maxPositionX, this.maxPositionY },
                NormalPosition = new[] { this.normalLeft, this.normalTop, this.normalRight, this.normalBottom },
            };
        }
    }
}
