/*
 * Hosts the user entry view model in a window that closes when the view model raises RequestClose
 * and can be dragged by its header. Once loaded, the window strips the system menu from its native
 * style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.YmActivate.Wizard.ViewModel;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// UserEntryView.xaml の相互作用ロジック
    /// </summary>
    public partial class UserEntryView : Window
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UserEntryView(UserEntryViewModel vm )
        {
            InitializeComponent();

            _vm = vm;

            // The handler is declared first so the lambda can refer to itself and unsubscribe. The
            // window closes on the first RequestClose only, and afterwards the view model holds no
            // handler that points at it.
            EventHandler handler = null;
            handler = ( sender, e ) =>
            {
                _vm.RequestClose -= handler;
                this.Close();
            };
            _vm.RequestClose += handler;

            this.DataContext = _vm;

            this.header.MouseLeftButtonDown += ( d, e ) =>
            {
                this.DragMove();
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var window = sender as Window;
            if (window == null)
            {
                return;
            }

            // The native handle exists by the time Loaded fires, so the style change is made here
            // rather than in the constructor.
            var windowHandle = new WindowInteropHelper(window).Handle;

            // クローズボタンを無効にする
            int dwStyle = NativeMethods.GetWindowLong(windowHandle, NativeMethods.GWL_STYLE);
            dwStyle &= ~NativeMethods.WS_SYSMENU;
            NativeMethods.SetWindowLongPtr(windowHandle, NativeMethods.GWL_STYLE, new IntPtr(dwStyle));

            // SWP_NOMOVE and SWP_NOSIZE make the 0, 0, 100, 100 arguments be ignored;
            // SWP_FRAMECHANGED makes the frame redraw with the new style.
            NativeMethods.SetWindowPos(
                windowHandle, 
                IntPtr.Zero, 
                0, 
                0, 
                100, 
                100,
                NativeMethods.SWP_NOMOVE | NativeMethods.SWP_FRAMECHANGED | NativeMethods.SWP_NOSIZE );
        }

        private UserEntryViewModel _vm;
    }
}
