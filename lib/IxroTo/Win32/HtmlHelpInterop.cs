using System;
using System.Runtime.InteropServices;

namespace Obtato.IxroTo.Win32
{
    /// <summary>
    /// HTML ヘルプ(hhctrl.ocx)の呼び出しです。
    /// </summary>
    public static class HtmlHelpInterop
    {
        private const uint HH_HELP_CONTEXT = 0x000F;

        [DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
        private static extern IntPtr HtmlHelp(IntPtr hwndCaller, string pszFile, uint uCommand, IntPtr dwData);

        /// <summary>ヘルプファイルの指定したコンテキストを表示します。</summary>
        public static int HtmlHelp_HelpContext(int hwndCaller, string helpFile, uint contextId)
        {
            return HtmlHelp(new IntPtr(hwndCaller), helpFile, HH_HELP_CONTEXT, new IntPtr(contextId)).ToInt32();
        }
    }
}
