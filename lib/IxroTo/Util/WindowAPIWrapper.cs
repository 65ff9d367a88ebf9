/*
 * Win32 window calls: brings the main window of another running copy of this program (same
 * executable file, same session) to the front, restoring it when it is minimised.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Obtato.IxroTo.Util
{
    /// <summary>
    /// ウィンドウ操作 API のラッパー
    /// </summary>
    public static class WindowAPIWrapper
    {
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// 同じセッションで起動している同一アプリケーションのウィンドウを最前面に表示する
        /// </summary>
        public static void WakeUpExistingIdenticalAppWindows()
        {
            using (Process current = Process.GetCurrentProcess())
            {
                foreach (Process other in Process.GetProcessesByName(current.ProcessName))
                {
                    using (other)
                    {
                        if (other.Id == current.Id || other.SessionId != current.SessionId)
                        {
                            continue;
                        }
                        IntPtr hWnd = other.MainWindowHandle;
                        if (hWnd == IntPtr.Zero)
                        {
                            continue;
                        }
                        if (IsIconic(hWnd))
                        {
                            ShowWindowAsync(hWnd, SW_RESTORE);
                        }
                        SetForegroundWindow(hWnd);
                    }
                }
            }
        }
    }
}
