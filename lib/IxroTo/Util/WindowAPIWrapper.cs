using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Obtato.IxroTo.Util
{
    /// <summary>
    /// ウィンドウ操作の Win32 API です。
    /// </summary>
    public static class WindowAPIWrapper
    {
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>同じプログラムの既に起動しているウィンドウを前面に出します。</summary>
        public static void WakeUpExistingIdenticalAppWindows()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process p in Process.GetProcessesByName(current.ProcessName))
            {
                if (p.Id == current.Id || p.MainWindowHandle == IntPtr.Zero)
                    continue;
                ShowWindowAsync(p.MainWindowHandle, SW_RESTORE);
                SetForegroundWindow(p.MainWindowHandle);
            }
        }
    }
}
