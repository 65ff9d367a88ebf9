/*
 * Three ShowWindow show-state values, named as in the Win32 API.
 */
namespace Obtato.IxroTo.Win32
{
    /// <summary>
    /// ShowWindow の表示状態
    /// </summary>
    public static class SW
    {
        public const int SW_HIDE = 0;
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
    }
}
