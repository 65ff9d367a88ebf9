/*
 * Shows an OK-only Win32 message box owned by a raw window handle, so it works for windows that
 * have no WPF Window object.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Obtato.IxroTo.BizLogic
{
    /// <summary>
    /// ウィンドウハンドルを親にして表示するメッセージボックスです。
    /// </summary>
    public static class YmMessageBox
    {
        /// <summary>
        /// Standard Win32 MessageBox style flags; OK combined with one icon flag forms the type
        /// argument.
        /// </summary>
        private const uint MB_OK = 0x0;
        private const uint MB_ICONHAND = 0x10;
        private const uint MB_ICONEXCLAMATION = 0x30;
        private const uint MB_ICONASTERISK = 0x40;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int MessageBoxW(IntPtr hWnd, string text, string caption, uint type);

        /// <summary>OK ボタンだけのメッセージボックスを表示します。</summary>
        public static MessageBoxResult Show(IntPtr owner, string message, string caption, YmMessageBoxTypes type)
        {
            // Critical maps to the stop icon and Warning to the exclamation icon. Any other value,
            // Information included, gets the information icon.
            uint icon = type == YmMessageBoxTypes.Critical ? MB_ICONHAND
                : type == YmMessageBoxTypes.Warning ? MB_ICONEXCLAMATION : MB_ICONASTERISK;
            // Win32 returns 1 (IDOK) for OK, which is the same value as MessageBoxResult.OK. A
            // failure returns 0, which reads as None.
            return (MessageBoxResult)MessageBoxW(owner, message, caption, MB_OK | icon);
        }
    }
}
