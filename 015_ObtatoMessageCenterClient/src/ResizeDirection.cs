/*
 * Each value is the offset for one edge or corner, so BottomRight means SC_SIZE plus 8.
 */
namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// ウィンドウのリサイズ方向（WM_SYSCOMMAND SC_SIZE に加える値）
    /// </summary>
    public enum ResizeDirection
    {
        Left = 1,
        Right = 2,
        Top = 3,
        TopLeft = 4,
        TopRight = 5,
        Bottom = 6,
        BottomLeft = 7,
        BottomRight = 8,
    }
}
