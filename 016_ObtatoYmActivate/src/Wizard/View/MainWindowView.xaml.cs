/*
 * Hosts the wizard window around a MainWindowViewModel and lets it close only after the view model
 * raises RequestClose or ForceClose is called; OnClosing cancels every other close. OnLoaded hooks
 * WndProc to swallow Alt+F4, removes the last two system menu entries and clears the WS_SYSMENU
 * style. A PreviewKeyDown handler blocks arrow keys whenever focus is not in a TextBox.
 * CreateMainWindowView builds the window and links the view model back to it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.IxroTo.BizLogic;
using System.Windows.Interop;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// MainWindowView.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindowView : Window
    {
        public MainWindowView(MainWindowViewModel vm)
        {
            InitializeComponent();

            /// <summary>
            /// MainWindowのHeader要素をドラッグ可能にする
            /// </summary>
            header.MouseLeftButtonDown += delegate
            {
                DragMove();
            };

            /// <summary>
            /// 指定されたVMとの関連付けを行う
            /// </summary>
            this.ViewModel = vm;

            /// <summary>
            /// VMから閉じる要求があった場合は、単に終了する
            /// </summary>
            EventHandler handler = null;
            // The handler removes itself before closing, and it sets _isCloseRequested before
            // calling Close so that OnClosing lets this close through.
            handler = (sender, e) =>
            {
                this.ViewModel.RequestClose -= handler;
                _isCloseRequested = true;
                this.Close();
            };
            this.ViewModel.RequestClose += handler;

            /// <summary>
            /// DataContextセット
            /// </summary>
            this.DataContext = this.ViewModel;

            /// <summary>
            /// TextBox以外にフォーカスがあるときのキー入力を制御するためのイベント登録
            /// </summary>
            this.PreviewKeyDown += new KeyEventHandler(MainWindowView_PreviewKeyDown);

            /// <summary>
            /// 起動時の処理
            /// </summary>
            this.Loaded += (s, e) =>
            {
                // Once the window has loaded, the splash name string is passed to
                // SplashEventControl.RequestClose.
                SplashEventControl.RequestClose("Obtato.YmStartup.Splash");
            };
        }

        #region プロパティ

        /// <summary>
        /// 関連付け先のVMを取得する
        /// </summary>
        public MainWindowViewModel ViewModel
        {
            get;
            private set;
        }

        #endregion

        #region システムメニュー削除

        /// <summary>
        /// Set only by the RequestClose handler and by ForceClose; while it is false, OnClosing
        /// cancels every close.
        /// </summary>
        bool _isCloseRequested = false;

        public static MainWindowView CreateMainWindowView<T>(T mainVm, ContentPageViewModelBase firstPageContent) where T : MainWindowViewModel
        {
            MainWindowView newMainWindow = new MainWindowView(mainVm);
            // CurrentPageViewModel is assigned after the constructor has already set DataContext
            // to the view model.
            mainVm.View = newMainWindow;
            newMainWindow.ViewModel.CurrentPageViewModel = firstPageContent;

            return newMainWindow;
        }

        /// <summary>
        /// システムメニュー関連のメッセージ処理
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int msg,
                                       IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_SYSKEYDOWN = 0x0104;
            const int VK_F4 = 0x73;

            // Alt+F4 arrives as WM_SYSKEYDOWN with VK_F4 in wParam; handled = true keeps WPF from
            // processing it further, and an Escape WM_KEYDOWN is sent to the window instead.
            if (msg == WM_SYSKEYDOWN
               && wParam.ToInt32() == VK_F4)
            {
                // [Alt] + [F4]をキャンセル
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_KEYDOWN, new IntPtr(NativeMethods.VK_ESCAPE), IntPtr.Zero);
                handled = true;
            }

            return IntPtr.Zero;
        }

        public void ForceClose()
        {
            // The flag is set before Close, so OnClosing does not cancel this close.
            _isCloseRequested = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // base.OnClosing raises Closing before Cancel is set, so Closing subscribers still see
            // Cancel as false.
            base.OnClosing(e);

            if (_isCloseRequested == false)
            {
                // リクエスト以外は全て無視する
                e.Cancel = true;
            }
        }

        /// <summary>
        /// ロード時のシステムメニューの削除。
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            const uint MF_BYPOSITION = 0x0400;
            const uint MF_REMOVE = 0x1000;
            const int GWL_STYLE = -16;
            const int WS_SYSMENU = 0x00080000;
            const uint SWP_NOSIZE = 0x0001;
            const uint SWP_NOMOVE = 0x0002;
            const uint SWP_FRAMECHANGED = 0x0020;

            Window window = sender as Window;
            if (window == null)
                return;

            IntPtr hwnd = new WindowInteropHelper(window).Handle;

            HwndSource source = HwndSource.FromHwnd(hwnd);
            // By the time the window has loaded it has a handle, which WindowInteropHelper and
            // HwndSource.FromHwnd need before the hook can be added.
            source.AddHook(WndProc);

            /// <summary>
            /// システムメニューの末尾2項目を削除する
            /// </summary>
            IntPtr hmenu = NativeMethods.GetSystemMenu(hwnd, false);
            int n = NativeMethods.GetMenuItemCount(hmenu);
            if (n > 1)
            {
                // Position n - 1 is removed first so that n - 2 still points at the intended item;
                // with 7 entries, positions 6 and then 5 are removed. A menu with one entry or
                // none is left alone.
                NativeMethods.RemoveMenu(hmenu, (uint)(n - 1), MF_BYPOSITION | MF_REMOVE);
                NativeMethods.RemoveMenu(hmenu, (uint)(n - 2), MF_BYPOSITION | MF_REMOVE);
                NativeMethods.DrawMenuBar(hwnd);
            }

            /// <summary>
            /// Window Descriptionの WS(WindowStyle)_SYSMENU　の None化
            /// </summary>
            int style = NativeMethods.GetWindowLong(hwnd, GWL_STYLE);
            // Only the WS_SYSMENU bit is cleared; all other style bits stay as they were.
            style &= ~WS_SYSMENU;
            // SetWindowPos with SWP_FRAMECHANGED follows so that the new style takes effect, and
            // SWP_NOSIZE with SWP_NOMOVE makes its 0, 0, 100, 100 arguments ignored.
            NativeMethods.SetWindowLongPtr(
                hwnd, GWL_STYLE,
                new IntPtr(style));

            /// <summary>
            /// SetWindowPos : 位置とサイズを変えずにスタイルの変更を反映する
            /// </summary>
            NativeMethods.SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 100, 100, SWP_NOSIZE | SWP_NOMOVE | SWP_FRAMECHANGED);
        }

        #endregion

        #region ステータス 2013.08.26
        /// <summary>
        /// TextBox以外にフォーカスがあるときは矢印キーを無効にする
        /// </summary>
        private void MainWindowView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys pass through when a TextBox has keyboard focus; otherwise this preview
            // handler marks them handled before the focused control sees them.
            if (Keyboard.FocusedElement != null &&
                Keyboard.FocusedElement is TextBox)
                return;

            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    e.Handled = true;
                    break;
            }
        }
        #endregion
    }
}
