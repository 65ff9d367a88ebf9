/*
 * Asks the user to confirm a self-update download in a warning-style dialog and reports OK or
 * Cancel. The constructor is private, so the dialog can only be used through Show, which runs it
 * modally and returns _result. The OK and Cancel buttons set _result before closing. Any other way
 * of closing leaves None, which Window_Closed turns into Cancel. On load, the window hooks its
 * native message procedure so that Alt+F4 becomes an Escape key press, and it strips the
 * size-related entries from its system menu.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Obtato.IxroTo;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.YmUpdate.Properties;

namespace Obtato.YmUpdate
{

    /// <summary>
    /// 自己アップデートモジュールダウンロード確認メッセージボックスを表します。
    /// </summary>
    public partial class SelfUpdateConfirmMessageBox : Window
    {

        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly Logger log = new Logger();

        /// <summary>
        /// ダイアログの返却ボタン状態
        /// </summary>
        private MessageBoxResult _result;



        /// <summary>
        /// <see cref= "SelfUpdateConfirmMessageBox"/> クラスのインスタンスを初期化します。
        /// </summary>
        private SelfUpdateConfirmMessageBox()
        {
            this.InitializeComponent();

            #region 実装記述

            // The caption comes from the application resources. The icon is the system Warning
            // icon handle converted into a WPF bitmap source.
            this.Title = Properties.Resources.AppCaption;
            this.IconImage.Source = Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Warning.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            this.AddUacNote();
            // None marks that no button has been pressed yet, which lets Window_Closed tell a
            // button press apart from any other way of closing.
            this._result = MessageBoxResult.None;
            // Each button stores its result before closing, so Window_Closed sees a value other
            // than None and keeps it.
            this.OKButton.Click += (sender, e) => { this._result = MessageBoxResult.OK; this.Close(); };
            this.CancelButton.Click += (sender, e) => { this._result = MessageBoxResult.Cancel; this.Close(); };

            #endregion

        }



        /// <summary>
        /// UACの注意メモを追加します。
        /// </summary>
        private void AddUacNote()
        {
            OperatingSystem osv = Environment.OSVersion;
            // Win32NT at version 6.0 or later means Windows Vista or newer, which have UAC. On
            // older systems the message text is left unchanged.
            if ((osv.Platform == PlatformID.Win32NT) &&
                (osv.Version >= new Version(6, 0)))
            {
                var builder = new StringBuilder();
                // The two line breaks put a blank line between the existing message text and the
                // note.
                builder.AppendLine();
                builder.AppendLine();
                builder.Append("※ユーザーアカウント制御 (UAC) が有効である場合、権限を昇格する必要があります。");
                this.MessageBlock.Inlines.Add(builder.ToString());
            }
        }

        /// <summary>
        /// ウィンドウがロードされたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists by the time Loaded runs, so the hook can be added and the
            // system menu fetched here.
            var handle = new WindowInteropHelper(this).Handle;
            HwndSource source = HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);

            // Passing false returns the window's own system menu so it can be edited.
            IntPtr systemMenu = NativeMethods.GetSystemMenu(handle, false);
            int itemCount = NativeMethods.GetMenuItemCount(systemMenu);
            // The separator is removed by position first, while the positions still match the full
            // menu, because the removals by command below shift them. For example, a menu of 7
            // entries (Restore, Move, Size, Minimize, Maximize, separator, Close) gives position
            // 5, the separator above Close.
            if (itemCount > 1)
            {
                // Remove separator
                NativeMethods.RemoveMenu(systemMenu, (uint)(itemCount - 2), NativeMethods.MF_BYPOSITION | NativeMethods.MF_REMOVE);

                // Without MF_BYPOSITION these calls identify the entries by their system-command
                // IDs.
                NativeMethods.RemoveMenu(systemMenu, NativeMethods.SC_MAXIMIZE, NativeMethods.MF_REMOVE);
                NativeMethods.RemoveMenu(systemMenu, NativeMethods.SC_MINIMIZE, NativeMethods.MF_REMOVE);
                NativeMethods.RemoveMenu(systemMenu, NativeMethods.SC_SIZE, NativeMethods.MF_REMOVE);
                NativeMethods.RemoveMenu(systemMenu, NativeMethods.SC_RESTORE, NativeMethods.MF_REMOVE);

                // Redraws the window's menu bar after the removals.
                NativeMethods.DrawMenuBar(handle);
            }
        }

        /// <summary>
        /// ウィンドウがクローズされたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Reached with None when the window was closed by any means other than the OK or
            // Cancel buttons.
            if (this._result == MessageBoxResult.None)
            {
                this._result = MessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// ハイパーリンクがクリックされたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Any failure to start the browser is swallowed, so the dialog stays open and usable.
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/ou/aut/");
            }
            catch
            {
            }
        }

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <returns>ダイアログの返却ボタン状態を返却します。</returns>
        public static MessageBoxResult Show()
        {
            var messageBox = new SelfUpdateConfirmMessageBox();
            // ShowDialog blocks until the window has closed, so _result is final, including the
            // Cancel substitution from Window_Closed, when it is read.
            messageBox.ShowDialog();
            return messageBox._result;
        }

        /// <summary>
        /// ウィンドウプロシージャのコールバックメソッドを実行します。
        /// </summary>
        /// <param name = "hwnd">ウィンドウハンドル</param>
        /// <param name = "msg">メッセージ識別子</param>
        /// <param name = "wParam">メッセージ固有の追加情報1</param>
        /// <param name = "lParam">メッセージ固有の追加情報2</param>
        /// <param name = "handled">true メッセージを処置する; false メッセージを処置しない</param>
        /// <returns>処理結果</returns>
        [UIPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Alt+F4 arrives as WM_SYSKEYDOWN with VK_F4. It is replaced by an Escape key-down
            // sent to the same window. Setting handled to true keeps the default processing from
            // closing the window directly.
            if (msg == NativeMethods.WM_SYSKEYDOWN &&
                wParam.ToInt32() == NativeMethods.VK_F4)
            {
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_KEYDOWN, new IntPtr(NativeMethods.VK_ESCAPE), IntPtr.Zero);
                handled = true;
            }

            // Zero is returned for every message; it is only used when handled is set.
            return IntPtr.Zero;
        }


        /// <summary>
        /// ネイティブメソッドを定義します。
        /// </summary>
        internal static class NativeMethods
        {

            // MENU
            #region MENU

            public const int MF_BYPOSITION = 0x400;
            public const int MF_REMOVE = 0x1000;

            [DllImport("user32.dll")]
            public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

            [DllImport("user32.dll")]
            public static extern int GetMenuItemCount(IntPtr hMenu);

            [DllImport("user32.dll")]
            public static extern bool DrawMenuBar(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

            #endregion


            // WINDOW
            #region WINDOW

            public const int WM_KEYDOWN = 0x100;
            public const int WM_SYSKEYDOWN = 0x104;
            public const int VK_F4 = 0x73;
            public const int VK_ESCAPE = 0x1B;

            /// <summary>
            /// System-command IDs used with RemoveMenu in by-command mode.
            /// </summary>
            public const int SC_MAXIMIZE = 0xF030;
            public const int SC_MINIMIZE = 0xF020;
            public const int SC_SIZE = 0xF000;
            public const int SC_RESTORE = 0xF120;

            [DllImport("user32.dll")]
            public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

            #endregion

        }


    }

}
