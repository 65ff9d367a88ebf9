/*
 * Window helpers that act only on the current process: listing its top-level windows through a
 * native enumeration callback, and closing the windows owned by the WPF main window.
 */
namespace Obtato.IxroTo.Win32
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows;

    /// <summary>
    /// 自プロセスのウィンドウ操作
    /// </summary>
    public static class WindowControl
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// 自プロセスのトップレベルウィンドウを列挙します。
        /// </summary>
        /// <param name="visibleOnly">表示中のウィンドウだけにする場合 true</param>
        public static IEnumerable<IntPtr> GetProcessWindows(bool visibleOnly)
        {
            int currentId = Process.GetCurrentProcess().Id;
            var windows = new List<IntPtr>();
            // EnumWindows calls the lambda synchronously for each top-level window on the desktop,
            // so the list is complete when it returns; returning true from the lambda keeps the
            // enumeration going.
            EnumWindows((hWnd, lParam) =>
            {
                int processId;
                GetWindowThreadProcessId(hWnd, out processId);
                // Windows of other processes are skipped; with visibleOnly false, hidden windows
                // of this process are included too.
                if (processId == currentId && (!visibleOnly || IsWindowVisible(hWnd)))
                {
                    windows.Add(hWnd);
                }

                return true;
            }, IntPtr.Zero);
            return windows;
        }

        /// <summary>
        /// メインウィンドウが所有するウィンドウを閉じます。
        /// </summary>
        public static void CloseOwnedWindow()
        {
            // Returns without action when there is no WPF application object or it has no main
            // window yet.
            if (Application.Current == null || Application.Current.MainWindow == null)
            {
                return;
            }

            foreach (Window owned in Application.Current.MainWindow.OwnedWindows)
            {
                owned.Close();
            }
        }
    }
}
