/*
 * Interop declarations for sending a custom window message: a message ID constant and the user32
 * SendMessage import.
 */
using System;
using System.Runtime.InteropServices;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    ///　Win32API用クラス
    /// </summary>
    class Win32
    {
        /// <summary>COM_TRANS</summary>
        public const uint COM_TO_KAIKEI = 0x8001;


        /// <summary>
        /// SendMessage waits until the target window procedure has handled the message and returns
        /// its result.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(
                IntPtr hWnd,
                uint Msg,
                IntPtr wParam,
                IntPtr lParam);
  
    }
}
