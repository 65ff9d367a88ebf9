/*
 * Runs the main window with a custom-drawn title bar and border. Once the native handle exists, a
 * message hook answers WM_NCHITTEST so the edges resize the window and the non-button parts of the
 * header drag it, and it adjusts the layout margin on WM_SIZE. Double-clicking the header's chrome
 * control toggles the maximised state, and resize rectangles named by direction send a system
 * resize command. Keyboard shortcuts move focus into or out of the search box in loginInfoBarView.
 * On Loaded, plug-ins are created and handed, together with a shared tracker, to the
 * InformationWindowViewModel that must be the DataContext.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Interop;

using Obtato.MessageCenter.Client.Files;

using Obtato.IxroTo.Win32;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// InformationWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class InformationWindow : Window
    {

        /// <summary>
        /// Null until Window_Loaded fills it with one instance per plug-in found, in the order they
        /// were found.
        /// </summary>
        private Obtato.MessageCenter.Plugin.IPlugin[] plugins;

        /// <summary>
        /// 画面記録を受け取るビヘイビアへの参照
        /// </summary>
        public Files.IWindowSettings WindowSettings
        {
            get { return (Files.IWindowSettings)GetValue(WindowSettingsProperty); }
            set { SetValue(WindowSettingsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for WindowSettings.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WindowSettingsProperty =
            DependencyProperty.Register("WindowSettings", typeof(Files.IWindowSettings), typeof(InformationWindow), new UIPropertyMetadata(null));

        /// <summary>
        /// One tracker is created with the window, and Window_Loaded hands this same instance to
        /// the view model.
        /// </summary>
        private Plugin.Tracker<object> provider = new Plugin.Tracker<object>();

        public InformationWindow()
        {
            InitializeComponent();

            // 各コントロールの初期化
            InitializeControls();

            // キーイベント登録
            IntiializeKeyEvent();
        }

        /// <summary>
        /// キーイベント登録
        /// </summary>
        private void IntiializeKeyEvent()
        {
            // Alt + Left / Alt + Right で WebBrowser を戻る / 進む機能を削除する
            NavigationCommands.BrowseBack.InputGestures.Clear();
            // These gesture collections belong to static commands, so clearing them removes
            // Alt+Left and Alt+Right navigation for every control in the application, not only
            // this window.
            NavigationCommands.BrowseForward.InputGestures.Clear();

            PreviewKeyDown += InformationWindow_PreviewKeyDown;
        }

        private void InformationWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Only Ctrl+F with no other modifier matches; with Shift or Alt also held it
                // breaks out and the key passes on. Ctrl+F is marked handled, whereas F3 and
                // Escape leave the event to keep routing.
                case Key.F:
                    if (Keyboard.Modifiers != ModifierKeys.Control) break;

                    e.Handled = true;
                    loginInfoBarView.FocusOnSearchBox();
                    return;

                case Key.F3: loginInfoBarView.FocusOnSearchBox(); return;

                case Key.Escape: loginInfoBarView.ExitFocusFromSearchBox(); break;

            }

        }


        private void InitializeControls()
        {
            // タイトルのヘッダー部分をドラッグで移動できるようにする
            header.PreviewMouseLeftButtonDown += (sender, e) =>
            {
                DependencyObject source = e.OriginalSource as DependencyObject;
                if (source != null && source.FindVisualAncestor<Button>() != null)
                {
                    return;
                }
                this.DragMove();
            };
        }

        /// <summary>
        /// リサイズ長方形のマウスダウン処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowResize(object sender, MouseButtonEventArgs e)
        {
            // Zero means the sender is not one of the named resize rectangles, so nothing is sent.
            int direction = GetDirection(sender);

            if (direction == 0)
            {
                return;
            }

            IntPtr handle = (PresentationSource.FromVisual(sender as Visual) as HwndSource).Handle;

            // The handle comes from the sender's presentation source; the direction's integer
            // value is sent as the WM_SYSTEMCOMMAND wParam, with lParam zero.
            WindowManagementNativeMathods.SendMessage(handle, WindowManagementNativeMathods.WM_SYSTEMCOMMAND, direction, IntPtr.Zero);
        }

        /// <summary>
        /// リサイズ方向取得
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private int GetDirection(object sender)
        {
            if (false == (sender is System.Windows.Shapes.Rectangle))
            {
                return 0;
            }

            //名称と方向値抽出
            System.Windows.Shapes.Rectangle rec = sender as System.Windows.Shapes.Rectangle;
            ResizeDirection direction;
            // Keys must match the rectangles' Name values exactly, spelling included; a rectangle
            // with any other name yields 0.
            Dictionary<string, ResizeDirection> directionList = new Dictionary<string, ResizeDirection>()
            {
                { "ResizeHeigthTop",    ResizeDirection.Top}, 
                { "ResizeWidthLeft",    ResizeDirection.Left},
                { "ResizeWidthRight",   ResizeDirection.Right},
                { "ResizeHeigthBottom", ResizeDirection.Bottom},
                { "ResizeLeftTop",      ResizeDirection.TopLeft},
                { "ResizeRightTop",     ResizeDirection.TopRight},
                { "ResizeLeftBottom",   ResizeDirection.BottomLeft},
                { "ResizeRightBottom",  ResizeDirection.BottomRight}
            };
            
            if(false == directionList.TryGetValue(rec.Name, out direction))
            {
                return 0;
            }

            return (int)direction;
        }

        /// <summary>
        /// このウィンドウの親を取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private T FindAncestor<T>() where T : DependencyObject
        {
            // Starts at this window's parent, not the window itself, and climbs until it finds a T
            // or passes the top of the tree, in which case it returns null.
            T item = null;
            DependencyObject reference = this;

            do
            {
                reference = VisualTreeHelper.GetParent(reference);
                item = reference as T;
            } while (item == null && reference != null);
            
            return item;
        }

        /// <summary>
        /// 画面登録を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InFrame_LoadCompleted(object sender, NavigationEventArgs e)
        {
            ((InformationWindowViewModel)DataContext).NavigationFrameRegist();            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each plug-in info found produces exactly one instance at the same index; an empty
            // result gives an empty array.
            var plugin_info = Plugin.PluginInfo.FindPlugins();
            plugins = new Obtato.MessageCenter.Plugin.IPlugin[plugin_info.Length];
            for(int i=0; i<plugins.Length; i++){
                plugins[i]=plugin_info[i].CreateInstance();
            }
            ((InformationWindowViewModel) DataContext).Plugins = plugins;

            ((InformationWindowViewModel)DataContext).Provider = provider;
        }

        /// <summary>
        /// ウィンドウが初期化された時の処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The native handle exists only from this point on, so the style change and the hook
            // cannot be done in the constructor.
            base.OnSourceInitialized(e);

            AttachWindowResizeProc();
        }


        /// <summary>
        /// WindowのResizeModeがリサイズが可能なモードかを判定します
        /// </summary>
        /// <returns></returns>
        private bool IsResizeMode()
        {
            // NoResize and CanMinimize return false, and then neither the hook nor the
            // double-click handler is attached.
            switch (this.ResizeMode)
            {
                case System.Windows.ResizeMode.CanResizeWithGrip:
                case System.Windows.ResizeMode.CanResize:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 最大化・移動・最大化の復元時の挙動を書き換える
        /// </summary>
        private void AttachWindowResizeProc()
        {
            if (IsResizeMode() == false)
            {
                return;
            }

            // Only the first Control that FindVisualChild finds under header gets the double-click
            // handler; if there is none, double-click maximising is absent.
            Control chrome = header.FindVisualChild<Control>();
            if (chrome != null)
            {
                chrome.MouseDoubleClick += new MouseButtonEventHandler(control_MouseDoubleClick);
            }

            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            if (windowHandle != IntPtr.Zero)
            {
                // GWL_STYLEにWS_CAPTIONを追加
                int exStyle = WindowManagementNativeMathods.GetWindowLong(windowHandle, WindowManagementNativeMathods.GWL_STYLE);
                // The OR keeps every existing style bit and only adds the caption bits.
                exStyle |= 0x00C00000;
                WindowManagementNativeMathods.SetWindowLong(windowHandle, WindowManagementNativeMathods.GWL_STYLE, exStyle);

                // 最大化・移動・最大化の復元時の挙動を書き換える
                HwndSource source = HwndSource.FromHwnd(windowHandle);
                // From here on, every message to the window passes through WindowProc before WPF's
                // own handling.
                source.AddHook(WindowProc);
            }
        }

        /// <summary>
        /// 最大化・移動・最大化の復元時の挙動を復元する
        /// </summary>
        private void DetachWindowResizeProc()
        {
            if (IsResizeMode() == false)
            {
                return;
            }

            Control chrome = header.FindVisualChild<Control>();
            if (chrome != null)
            {
                // A new delegate for the same method on the same instance compares equal, so this
                // removes the handler added in AttachWindowResizeProc.
                chrome.MouseDoubleClick -= new MouseButtonEventHandler(control_MouseDoubleClick);
            }

            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            if (windowHandle != IntPtr.Zero)
            {
                // 最大化・移動・最大化の復元時の挙動を復元する
                HwndSource source = HwndSource.FromHwnd(windowHandle);
                source.RemoveHook(WindowProc);
            }
        }

        /// <summary>
        /// ダブルクリックした時にウィンドウを最大化する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void control_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A minimised window is left unchanged.
            switch (this.WindowState)
            {
                case WindowState.Normal:
                    this.WindowState = WindowState.Maximized;
                    break;

                case WindowState.Maximized:
                    this.WindowState = WindowState.Normal;
                    break;
            }
        }

        /// <summary>
        /// 最大化・移動・最大化の復元時の挙動を書き換える
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WindowProc(IntPtr handle, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only a non-null hit-test result marks the message handled; otherwise it falls
            // through and returns zero with handled still false, so normal processing goes on.
            if (msg == WindowManagementNativeMathods.WM_NCHITTEST)  // WM_NCHITTEST
            {
                IntPtr? result = OnNcHitTest(handle, wParam, lParam);
                if (result.HasValue)
                {
                    handled = true;
                    return result.Value;
                }
            }
            else if (msg == WindowManagementNativeMathods.WM_SIZE)    // WM_SIZE
            {
                if (wParam == (IntPtr)WindowManagementNativeMathods.WM_SIZE_MAXIMIZED)
                {
                    // A maximised window gives LayoutRoot a margin of 5 on every side; any other
                    // size type, including restore or minimise, resets it to zero. WM_SIZE is
                    // never marked handled.
                    this.LayoutRoot.Margin = new Thickness(5.0);
                }
                else
                {
                    this.LayoutRoot.Margin = new Thickness(0.0);
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// 最大化・移動・最大化の復元時の判定を返却する
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private IntPtr? OnNcHitTest(IntPtr handle, IntPtr wParam, IntPtr lParam)
        {
            // The cursor position is read again rather than taken from lParam, then turned into
            // window coordinates so it can be compared with ActualWidth and ActualHeight.
            Point screenMousePos = WindowManagementNativeMathods.GetMousePosition();
            Point windowMousePos = this.PointFromScreen(screenMousePos);

            WindowManagementNativeMathods.HitTestResult? result = null;

            // Borders are checked before the title area, so a point within 5 units of the top edge
            // resizes instead of dragging; when both checks return null, the message is left to
            // default handling.
            result = GetBorderHitTest(windowMousePos);
            if (result.HasValue)
            {
                return (IntPtr)(int)result.Value;
            }

            result = GetChromeHitTest(windowMousePos);
            if (result.HasValue)
            {
                return (IntPtr)(int)result.Value;
            }

            return null;
        }

        /// <summary>
        /// 最大化・移動・最大化の復元時の境界線の判定を返却する
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private WindowManagementNativeMathods.HitTestResult? GetBorderHitTest(Point point)
        {
            // NORMAL時のみ判定
            if (WindowState != WindowState.Normal)
            {
                return null;
            }

            // Each edge band is 5 units wide, and corners take precedence over sides. Example: in
            // an 800 by 600 window, (3, 598) has isBottom (598 ≥ 595) and isLeft, which gives
            // HTBOTTOMLEFT; (400, 300) matches nothing and returns null.
            bool isTop = point.Y <= 5;
            bool isBottom = point.Y >= ActualHeight - 5;

            bool isLeft = point.X <= 5;
            bool isRight = point.X >= ActualWidth - 5;

            if (isTop)
            {
                if (isLeft)
                {
                    return WindowManagementNativeMathods.HitTestResult.HTTOPLEFT;
                }
                else if (isRight)
                {
                    return WindowManagementNativeMathods.HitTestResult.HTTOPRIGHT;
                }
                else
                {
                    return WindowManagementNativeMathods.HitTestResult.HTTOP;
                }
            }
            else if (isBottom)
            {
                if (isLeft)
                {
                    return WindowManagementNativeMathods.HitTestResult.HTBOTTOMLEFT;
                }
                else if (isRight)
                {
                    return WindowManagementNativeMathods.HitTestResult.HTBOTTOMRIGHT;
                }
                else
                {
                    return WindowManagementNativeMathods.HitTestResult.HTBOTTOM;
                }
            }
            else if (isLeft)
            {
                return WindowManagementNativeMathods.HitTestResult.HTLEFT;
            }
            else if (isRight)
            {
                return WindowManagementNativeMathods.HitTestResult.HTRIGHT;
            }

            return null;
        }

        /// <summary>
        /// 最大化・移動・最大化の復元時のタイトルバーの判定を返却する
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private WindowManagementNativeMathods.HitTestResult? GetChromeHitTest(Point point)
        {
            // Hit-testing starts from the nearest Grid above header, and falls back to header
            // itself when there is no Grid ancestor.
            Visual start = header.FindVisualAncestor<Grid>();
            if (start == null)
            {
                start = this.header;
            }
            
            HitTestResult result = VisualTreeHelper.HitTest(start, point);

            if (result != null)
            {
                // Any visual under the point that is not inside a Button counts as caption, so the
                // window drags from there while the header buttons still take clicks; when no
                // visual is hit, the result is null.
                Button buttonAncestor = result.VisualHit.FindVisualAncestor<Button>();
                if (buttonAncestor == null)
                {
                    return WindowManagementNativeMathods.HitTestResult.HTCAPTION;                    
                }
            }


            return null;
        }
    }
}
