/*
 * Declares the user32 functions and Win32 constants the wizard windows use to read and change
 * native window styles, system menus and messages. GWL_STYLE is the standard Win32 index for a
 * window's style, and the SWP_ values are SetWindowPos flags. SetWindowLongPtr is the one managed
 * wrapper: it picks the 64-bit or 32-bit entry point by pointer size, so callers pass a single
 * IntPtr on either platform. UserEntryView reads its style as an int with GetWindowLong, clears
 * the WS_SYSMENU bit, writes the result back through that wrapper, and then calls SetWindowPos so
 * the frame is redrawn.
 */
using System;
using System.Runtime.InteropServices;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// 外部DLLをインポートするためのクラスです。
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>オフセットに渡す値</summary>
        public const int GWL_STYLE = -16;
        /// <summary>メニューバー表示の有無などの設定値を通知</summary>
        public const uint SWP_FRAMECHANGED = 0x0020;
        /// <summary>現在のサイズを維持</summary>
        public const uint SWP_NOSIZE = 0x0001;
        /// <summary>現在の位置を維持</summary>
        public const uint SWP_NOMOVE = 0x0002;
        /// <summary>メニューボックスを消す定数</summary>
        public const int WS_SYSMENU = 0x00080000;
        /// <summary>位置指定フラグ</summary>
        public const int MF_BYPOSITION = 0x400;
        /// <summary>使用不可フラグ</summary>
        public const int MF_REMOVE = 0x1000;
        /// <summary>キーダウンメッセージ</summary>
        public const int WM_KEYDOWN = 0x100;
        /// <summary>キーダウンメッセージ(システムキー)</summary>
        public const int WM_SYSKEYDOWN = 0x0104;
        /// <summary>F4キーの仮想キーコード</summary>
        public const int VK_F4 = 0x73;
        /// <summary>ESCボタンの仮想キーコード</summary>
        public const int VK_ESCAPE = 0x1B;

        /// <summary>
        /// 指定したウィンドウに関連するシステムメニュー(コントロールメニュー)の
        /// ハンドルを返します。
        /// </summary>
        /// <param name="hWnd">メニューを含むウィンドウのハンドル</param>
        /// <param name="bRevert">動作</param>
        /// <returns>システムメニューのハンドル</returns>
        /// <remarks>
        /// bRevertの設定によって動作が異なる
        /// FALSE : 現在のメニューのハンドルを返却
        /// TRUE  : メニューをデフォルトに戻す
        /// </remarks>
        [DllImport( "user32.dll", EntryPoint = "GetSystemMenu" )]
        public static extern IntPtr GetSystemMenu( IntPtr hWnd, bool bRevert );

        /// <summary>
        /// メニューアイテム数を返します。
        /// </summary>
        /// <param name="hMenu">対象とするメニューのハンドル</param>
        /// <returns>メニューアイテム数</returns>
        [DllImport( "user32.dll", EntryPoint = "GetMenuItemCount" )]
        public static extern int GetMenuItemCount( IntPtr hMenu );

        /// <summary>
        /// メニューバーを再描画します。
        /// </summary>
        /// <param name="hWnd">メーニューバーがあるウィンドウ</param>
        /// <returns>true:成功| false:失敗</returns>
        [DllImport( "user32.dll", EntryPoint = "DrawMenuBar" )]
        public static extern bool DrawMenuBar( IntPtr hWnd );

        /// <summary>
        /// メニューアイテムを削除します。
        /// </summary>
        /// <param name="hMenu">対象とするメニューのハンドル</param>
        /// <param name="uPosition">削除アイテムの位置</param>
        /// <param name="uFlags">オフセットに渡す値</param>
        /// <returns>true:成功| false:失敗</returns>
        [DllImport( "user32.dll", EntryPoint = "RemoveMenu" )]
        public static extern bool RemoveMenu( IntPtr hMenu, uint uPosition, uint uFlags );

        /// <summary>
        /// 指定したウィンドウのウィンドウプロシージャにメッセージを送信します。
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="Msg">送信するメッセージ</param>
        /// <param name="wParam">送信するメッセージの付加情報</param>
        /// <param name="lParam">送信するメッセージの付加情報</param>
        /// <returns>失敗:0|成功:メッセージの種類 によって返す</returns>
        [DllImport( "user32.dll", EntryPoint = "SendMessage" )]
        public static extern IntPtr SendMessage( IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam );

        /// <summary>
        /// 整数値のウインドウ拡張スタイルを取得します。
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="nIndex">取得する拡張スタイルの値を示す値</param>
        /// <returns>拡張スタイルの値</returns>
        [DllImport( "user32.dll", EntryPoint = "GetWindowLong", SetLastError = true )]
        public static extern int GetWindowLong( IntPtr hWnd, int nIndex );

        /// <summary>
        /// 整数値のウインドウ拡張スタイルを設定します。
        /// 
        /// 32bit版OSの場合
        /// </summary> 
        /// <param name="hWnd">ウィンドウのハンドル</param> 
        /// <param name="nIndex">設定する拡張スタイルの値を示す値</param> 
        /// <param name="dwNewLong">スタイル設定値</param> 
        /// <returns>失敗:0|成功:以前の値</returns> 
        [DllImport( "user32.dll", EntryPoint = "SetWindowLong" )]
        public static extern int SetWindowLong32( IntPtr hWnd, int nIndex, int dwNewLong );

        /// <summary>
        /// 整数値のウインドウ拡張スタイルを設定します。
        /// 
        /// 64bit版OSの場合
        /// </summary> 
        /// <param name="hWnd">ウィンドウのハンドル</param> 
        /// <param name="nIndex">設定する拡張スタイルの値を示す値</param> 
        /// <param name="dwNewLong">スタイル設定値</param> 
        /// <returns>成功:以前の値|失敗:0</returns> 
        [DllImport( "user32.dll", EntryPoint = "SetWindowLongPtr" )]
        public static extern IntPtr SetWindowLongPtr64( IntPtr hWnd, int nIndex, IntPtr dwNewLong );

        /// <summary>
        /// ウィンドウ拡張スタイルを設定します。
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="nIndex">設定するウィンドウ拡張スタイル</param>
        /// <param name="dwNewLong">設定値</param>
        /// <returns>成功:以前の値|失敗:0</returns>
        public static IntPtr SetWindowLongPtr( IntPtr hWnd, int nIndex, IntPtr dwNewLong )
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this choice follows
            // the running process. In the 32-bit branch the value is narrowed with ToInt32, and
            // the int result is widened back to IntPtr. For example, the style UserEntryView
            // passes has WS_SYSMENU (0x00080000) cleared and fits in 32 bits on either branch.
            // UserEntryView ignores the previous value that is returned.
            if ( IntPtr.Size == 8 )
                return SetWindowLongPtr64( hWnd, nIndex, dwNewLong );
            else return new IntPtr( SetWindowLong32( hWnd, nIndex, dwNewLong.ToInt32() ) );
        }

        /// <summary>
        /// ウィンドウのサイズ変更、移動、並び順変更、部分変更などを行います。
        /// </summary>
        /// <param name="hWnd">対象ウィンドウのハンドル</param>
        /// <param name="hWndInsertAfter">指定したウィンドウの前後に配置（配置順）</param>
        /// <param name="X">ウィンドウ左端の水平位置</param>
        /// <param name="Y">ウィンドウ上端の垂直位置</param>
        /// <param name="cx">ウィンドウの幅</param>
        /// <param name="cy">ウィンドウの高さ</param>
        /// <param name="uFlags">ウィンドウサイズ変更の方法を指定する</param>
        /// <returns>0:失敗| 0以外:成功</returns>
        [DllImport( "user32.dll", EntryPoint = "SetWindowPos", SetLastError = true )]
        public static extern int SetWindowPos( IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags );
    }
}
