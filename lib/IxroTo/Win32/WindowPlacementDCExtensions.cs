/*
 * Null-safe test of whether FromDC can run: the object and all three arrays must be present; array
 * lengths are not checked.
 */
namespace Obtato.IxroTo.Win32
{
    /// <summary>
    /// 保存したウィンドウ配置の拡張メソッド
    /// </summary>
    public static class WindowPlacementDCExtensions
    {
        /// <summary>
        /// 配置が保存されていない（null または位置がない）かどうか。
        /// </summary>
        public static bool IsNullOrEmpty(this WindowPlacementDC placement)
        {
            return placement == null || placement.NormalPosition == null || placement.MinPosition == null || placement.MaxPosition == null;
        }
    }
}
