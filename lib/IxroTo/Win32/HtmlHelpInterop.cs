/*
 * HTML Help (hhctrl.ocx) calls: opens a compiled help file at a topic given by its context id.
 */
using System;
using System.Runtime.InteropServices;

namespace Obtato.IxroTo.Win32
{
    /// <summary>
    /// HTML ヘルプ API のラッパー
    /// </summary>
    public static class HtmlHelpInterop
    {
        private const uint HH_HELP_CONTEXT = 0x000F;

        [DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
        private static extern IntPtr HtmlHelp(IntPtr hwndCaller, string pszFile, uint uCommand, UIntPtr dwData);

        /// <summary>
        /// ヘルプファイルを指定のコンテキスト ID で表示する
        /// </summary>
        /// <param name="hwndCaller">呼び出し元ウィンドウ（0 でデスクトップ）</param>
        /// <param name="helpFile">ヘルプファイル（.chm）のパス</param>
        /// <param name="contextId">コンテキスト ID</param>
        /// <returns>ヘルプウィンドウのハンドル。表示できなかった場合は 0</returns>
        public static int HtmlHelp_HelpContext(int hwndCaller, string helpFile, uint contextId)
        {
            return HtmlHelp(new IntPtr(hwndCaller), helpFile, HH_HELP_CONTEXT, new UIntPtr(contextId)).ToInt32();
        }
    }
}
