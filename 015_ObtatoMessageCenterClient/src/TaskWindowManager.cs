/*
 * Wraps one WPF window of type T, creating it with the given view model and turning every close
 * into a hide until Dispose releases the close lock. Once the native handle exists, a message hook
 * takes WM_COPYDATA from another process, passes the carried user info to
 * AppModel.Singleton.Login, and writes error records into two shared-memory areas if login throws.
 * A named event lets another process ask for the window. After InitializeShowWindowReceiver is
 * called, a background worker waits on that event and queues ShowWindow on the dispatcher until
 * Dispose signals stopEvent. Window placement is restored from StateFile when the handle is
 * created and saved on closing and on disposal.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Obtato.CommonApp.CCProxy.Communication;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory;
using Obtato.CommonApp.CCProxy.Communication.Communicate.SendMessage;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;
using Obtato.MessageCenter.Common;
using Obtato.IxroTo.Win32;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// T needs a parameterless constructor because the manager creates its own instance, and the
    /// InformationWindow-specific steps run only when T is exactly that type.
    /// </summary>
    internal class TaskWindowManager<T> : IDisposable where T : Window, new()
    {
        #region Variables.
        bool isPositionInitialized = false;    //ウィンドウの初期位置設定完了後はtrueに設定する。
        WaitHandle waitHandle;
        /// <summary>
        /// While true, Window_Closing cancels the close and hides the window. Dispose clears it
        /// just before calling Close so that the close goes through.
        /// </summary>
        bool isCloseLock = true;
        /// <summary>
        /// Second handle in the worker's WaitAny. It is manual-reset, so once Dispose sets it, it
        /// stays signaled and the wait loop ends.
        /// </summary>
        ManualResetEvent stopEvent = new ManualResetEvent(false);
        /// <summary>
        /// Checked when a queued show action runs, so a request dispatched after Dispose does
        /// nothing.
        /// </summary>
        bool isDisposed = false;
        #endregion

        #region Properties
        /// <summary>
        /// One-shot callback that Window_Activated runs on the next activation and then clears.
        /// </summary>
        public Action ActivatedAction { get; set; }
        /// <summary>
        /// Consulted only when the window is already visible. Null means activation is allowed.
        /// </summary>
        public Func<bool> CanActivate { get; set; }
        #endregion
        #region Constructors.
        public TaskWindowManager(INotifyPropertyChanged viewModel)
        {
            this.Window = new T();
            this.Window.DataContext = viewModel;
            this.Window.SourceInitialized += Window_SourceInitialized;
            this.Window.Closing += Window_Closing;
            // Window_Loaded is attached to SourceInitialized, so the WndProc hook is added as soon
            // as the HWND exists. It is subscribed after Window_SourceInitialized, so the
            // placement is restored first.
            this.Window.SourceInitialized += Window_Loaded;
            this.Window.Activated += Window_Activated;
        }
        #region Event handlers
        private void Window_Activated(object sender, EventArgs e)
        {
            if (this.ActivatedAction != null)
            {
                this.ActivatedAction();
            }
            // Cleared so the callback runs on one activation only; later activations do nothing
            // until a new action is assigned.
            this.ActivatedAction = null;
        }
        private void Window_Loaded(object sender, EventArgs e)
        {
            // The handle is valid here because SourceInitialized is raised after the HWND is
            // created.
            HwndSource source = HwndSource.FromHwnd((new WindowInteropHelper(this.Window).Handle)); // Window handle
            source.AddHook(WndProc);
        }

        #endregion

        #endregion
        #region Methods.

        #region Cross processCommunicate
        /// <summary>
        ///  Called by message reciever.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // WM_COPYDATA
            if (msg == WindowManagementNativeMathods.WM_COPYDATA)
            {
                // Marking it handled stops further processing. The returned value (1 for a
                // successful login, 0 otherwise) becomes the sender's SendMessage result.
                handled = true;
                return this.RecieveMessage(lParam);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        ///  Recieved information from submitter.
        /// </summary>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private IntPtr RecieveMessage(IntPtr lParam)
        {
            MessageReciever reciever = new MessageReciever();

            // lParam is handed to MessageReciever, which yields the CrossProcessUserInfo whose
            // Info goes to Login.
            CrossProcessUserInfo userInfo = reciever.Recieve<CrossProcessUserInfo>(lParam);

            bool result = false;
            try
            {
                // If Login throws, result stays false and the catch publishes the error. A plain
                // false return writes nothing to shared memory.
                result = AppModel.Singleton.Login(userInfo.Info);
            }
            catch (Exception ex)
            {
                // アクセストークンエラーは、実際のユーザー情報が取得できないため。エラー入力値のみを共有メモリーに入力する

                // 対新ID
                MMFManagerSigleton.Instance.Write<UniIDAuthInfo>(new UniIDAuthInfo()
                {
                    AccessToken = String.Empty,
                    Status = StatusType.Error,
                    ErrorInfo = ex.Message,
                    IsUserInfoType2 = false,
                });
                // 対旧ID
                MMFManagerSigleton.InstanceOld.Write<UniIDAuthInfoOld>(new UniIDAuthInfoOld()
                {
                    AccessToken = String.Empty,
                    Status = StatusType.Error,
                    ErrorInfo = ex.Message,
                    IsUserInfoType2 = false,
                });
            }

            // Only a successful login refreshes the displayed user info.
            if (result)
            {
                this.UpdateLoginUserInfo();
            }

            return result ? new IntPtr(1) : IntPtr.Zero;
        }

        public void UpdateLoginUserInfo()
        {
            // For any T other than InformationWindow this method does nothing.
            if (typeof(T) == typeof(InformationWindow))
            {
                // Requires that the view model passed to the constructor is an
                // InformationWindowViewModel.
                InformationWindowViewModel viewModel = (this.Window as InformationWindow).DataContext as InformationWindowViewModel;
                viewModel.UpdateLoginUserInfo();
                // Requests a manual-mode refresh after the user info changes, so the displayed
                // data follows the newly logged-in user.
                viewModel.Refresher.AsyncRefresh(Client.Center.RefreshMode.Manual);
            }
        }
        #endregion

        public T Window { get; private set; }
        /// <summary>
        /// Zero when there is no window. WindowInteropHelper.Handle is also zero before the HWND is
        /// created.
        /// </summary>
        public IntPtr WindowHandle
        {
            get
            {
                if (this.Window == null)
                {
                    return IntPtr.Zero;
                }
                WindowInteropHelper helper = new WindowInteropHelper(this.Window);
                return helper.Handle;
            }
        }

        public bool IsVisible
        {
            get
            {
                if (this.Window == null || this.Window == null)
                {
                    return false;
                }
                return this.Window.IsVisible;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// InitializeEvent swallows its failures and leaves waitHandle null, so the listener starts
        /// only when a handle was obtained.
        /// </summary>
        public void InitializeShowWindowReceiver()
        {
            InitializeEvent();
            if (this.waitHandle != null)
            {
                EventWaitStart();
            }
        }

        /// <summary>
        /// Restores a minimized window first, so that Show or Activate brings it up at normal size.
        /// </summary>
        public void ShowWindow()
        {
            // 最小化されていたら元に戻す。
            if (WindowState.Minimized == this.Window.WindowState)
            {
                this.Window.WindowState = WindowState.Normal;
            }
            if (!this.Window.IsVisible)
            {
                this.Window.ShowInTaskbar = true;
                this.Window.Show();
            }
            else
            {
                if (this.CanActivate == null || this.CanActivate())
                {
                    // Activate returns false when the window could not be brought to the front. It
                    // is tried up to three times, sleeping 500 ms after each failure, so three
                    // failures block the UI thread for 1.5 seconds.
                    for (int i = 0; i < 3; i++)
                    {
                        if (this.Window.Activate())
                        {
                            break;
                        }
                        Thread.Sleep(500);
                    }
                }
            }
        }
        #region Support Functions
        /// <summary>
        /// Order matters. stopEvent ends the listener loop, and the position is saved while the
        /// window may still be visible. isCloseLock is cleared before Close so that Window_Closing
        /// lets the close finish.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            this.isDisposed = true;
            this.stopEvent.Set();
            SaveStateFile();
            this.isCloseLock = false;
            this.Window.Close();
        }
        void Window_SourceInitialized(object sender, EventArgs e)
        {
            // 初回Window表示時にOnWindowDpiChanged()から画面位置が設定されるので
            // OnWindowDpiChanged()の完了後に位置調整を行う
            if (this.isPositionInitialized == false)
            {
                this.InitializeWindowPosition();
                isPositionInitialized = true;
            }
        }
        void InitializeWindowPosition()
        {
            if (typeof(T) == typeof(InformationWindow))
            {
                (this.Window as InformationWindow).WindowSettings = StateFile.Instance;
                // Placement is applied only when the state file holds a saved value. Otherwise the
                // window keeps its default position.
                if (!StateFile.Instance.Placement.IsNullOrEmpty())
                {
                    IntPtr hwnd = new WindowInteropHelper(this.Window).Handle;

                    WINDOWPLACEMENT place = StateFile.Instance.Placement.FromDC();
                    // SetWindowPlacement requires length to equal the struct size. Flags are
                    // zeroed so that no saved flag carries over.
                    place.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                    place.flags = 0;
                    // A window saved minimized is restored as normal, so it never starts
                    // minimized.
                    place.showCmd = (place.showCmd == SW.SW_SHOWMINIMIZED ? SW.SW_SHOWNORMAL : place.showCmd);
                    // 表示しない起動でハンドルだけ作った場合は、位置だけを戻し表示はしない
                    place.showCmd = (this.Window.Visibility == Visibility.Visible ? place.showCmd : SW.SW_HIDE);

                    WindowManagementNativeMathods.SetWindowPlacement(hwnd, ref place);
                }
            }
        }
        /// <summary>
        /// Every close attempt saves the position first, including one that is then cancelled.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            SaveStateFile();
            // XenApp実行中の場合は強制終了する
            XenAppMode.Reload();
            // In that mode the close is not cancelled: owned windows are closed and the whole
            // application shuts down.
            if (XenAppMode.IsEffective)
            {
                Logger.Instance.Info(new MaintenanceCode(61405, 2), Resources.L61405_2, null);
                WindowControl.CloseOwnedWindow();
                Application.Current.Shutdown();
                return;
            }

            // check windowType.

            var window = sender as T;
            if (window != null)
            {
                // While locked, the close becomes a hide, keeping the window and its state for the
                // next ShowWindow.
                if (this.isCloseLock)
                {
                    window.Hide();
                    e.Cancel = true;
                }
            }
        }
        void SaveWindowPosition()
        {
            WINDOWPLACEMENT place;
            // GetWindowPlacement also reports the restored bounds, so a maximized window's normal
            // size is kept.
            WindowManagementNativeMathods.GetWindowPlacement(new WindowInteropHelper(this.Window).Handle, out place);
            StateFile.Instance.Placement = place.ToDC();
            StateFile.Instance.Save();
        }
        void InitializeEvent()
        {
            try
            {
                // The Local\ prefix limits the event to the current session.
                string eventName = "Local\\Obtato.MessageCenter.ShowWindow";
                try
                {
                    // Synchronize rights are enough to wait on the event. If opening fails, for
                    // example because the event does not exist yet, it is created below.
                    this.waitHandle = EventWaitHandle.OpenExisting(eventName, EventWaitHandleRights.Synchronize);
                }
                catch
                {
                    // Event gets a permission to everyone.
                    EventWaitHandleAccessRule ewhAccessRule = new EventWaitHandleAccessRule(
                        new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                        EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize,
                        AccessControlType.Allow);
                    EventWaitHandleSecurity ewhSecurity = new EventWaitHandleSecurity();
                    ewhSecurity.AddAccessRule(ewhAccessRule);

                    bool createdNew;
                    // Auto-reset, so each Set wakes one wait and produces one show request. The
                    // ACL lets everyone signal and wait on the event. If creation also fails, the
                    // outer catch leaves waitHandle null.
                    this.waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, eventName, out createdNew, ewhSecurity);
                }
            }
            catch (Exception ex)
            {
            }
        }
        void EventWaitStart()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                // WaitAny returns 0 when the show event is signaled and 1 when stopEvent is set.
                // The loop continues only on 0.
                while (WaitHandle.WaitAny(new WaitHandle[] { this.waitHandle, this.stopEvent }) == 0)
                {
                    Logger.Instance.Info(new MaintenanceCode(61402, 0), Resources.L61402_0, null);
                    var showWindowAction = new Action(() => { if (!this.isDisposed) this.ShowWindow(); });
                    // The worker thread cannot touch the window, so the show is queued on the UI
                    // dispatcher. isDisposed is checked when the action runs, not when it is
                    // queued.
                    Application.Current.Dispatcher.BeginInvoke(showWindowAction, null);
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                var bw = s as BackgroundWorker;
                if (bw != null)
                {
                    bw.Dispose();
                }
                // The event handle is closed only after the loop has exited, so it is never closed
                // while being waited on.
                this.waitHandle.Close();
            };
            worker.RunWorkerAsync();
        }
        void SaveStateFile()
        {
            try
            {
                // A hidden window leaves the previously saved placement in the state file.
                if (this.Window.IsVisible)
                {
                    SaveWindowPosition();
                    Logger.Instance.Info(new MaintenanceCode(61407, 0), Resources.L61407_0, null);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not thrown, so closing and disposal continue.
                Logger.Instance.Error(new MaintenanceCode(61407, 2000), Resources.L61407_2000, ex);
            }
        }
        #endregion



        #endregion

    }
}
