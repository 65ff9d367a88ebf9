/*
 * Win32 constants and user32 imports for custom window handling. They cover message ids and
 * hit-test codes that a WM_NCHITTEST handler can return to make parts of the client area act as
 * the caption or as resize borders. The imports read and write window style bits and placement,
 * and read the cursor position.
 */
namespace Obtato.IxroTo.Win32
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// ウィンドウ管理の Win32 API
    /// </summary>
    public static class WindowManagementNativeMathods
    {
        public const int GWL_STYLE = -16;
        public const int WM_SIZE = 0x0005;
        public const int WM_COPYDATA = 0x004A;
        public const int WM_NCHITTEST = 0x0084;
        public const int WM_SYSTEMCOMMAND = 0x0112;
        /// <summary>
        /// This is a wParam value of WM_SIZE, not a message id.
        /// </summary>
        public const int WM_SIZE_MAXIMIZED = 2;
        /// <summary>
        /// This is a wParam value of the system command message, not a message id.
        /// </summary>
        public const int SC_CLOSE = 0xF060;

        /// <summary>
        /// WM_NCHITTEST の戻り値
        /// </summary>
        public enum HitTestResult
        {
            /// <summary>
            /// Returning one of these from a hit-test hook tells Windows which part of the frame
            /// the point lies on.
            /// </summary>
            HTCAPTION = 2,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17,
        }

        /// <summary>
        /// The layout must match the native POINT of two 32-bit ints for GetCursorPos to fill it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// マウスカーソルのスクリーン座標
        /// </summary>
        public static Point GetMousePosition()
        {
            POINT p;
            GetCursorPos(out p);
            // The result is in Win32 screen coordinates, not in WPF device-independent units.
            return new Point(p.X, p.Y);
        }
    }
}
