/*
 * The start of YmMcClient.exe. It reads the start reason from the arguments, keeps to one
 * instance (a second start hands its start over to the running one), and creates the Host.
 * The window opens at once unless the message center was started at logon, hidden or by a
 * service; a start from a product opens that product's page when the product setting allows it.
 * A window that is not shown still gets its handle, so a login can be handed over from the start.
 */
namespace Obtato.MessageCenter.Client
{
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using Obtato.IxroTo.Win32;
    using Obtato.MessageCenter.Client.Files;

    public partial class App : Application
    {
        private Mutex instanceMutex;

        private Host host;

        /// <summary>
        /// 祖先から指定型の最初の要素を探します。
        /// </summary>
        public static T FindAncestor<T>(DependencyObject obj) where T : DependencyObject
        {
            return obj.FindVisualAncestor<T>();
        }

        /// <summary>
        /// 子孫から指定型の最初の要素を探します。
        /// </summary>
        public static T FindChild<T>(DependencyObject obj) where T : DependencyObject
        {
            return obj.FindVisualChild<T>();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var startupState = new StartupState(e.Args);
            try
            {
                this.instanceMutex = ApplicationInstance.Acquire(startupState);
            }
            catch (ApplicationAlreadyRunningException)
            {
                this.Shutdown();
                return;
            }

            this.host = new Host(startupState);
            this.MainWindow = this.host.WindowManager.Window;
            switch (startupState.Reason)
            {
                case StartupReason.Logon:
                case StartupReason.Hidden:
                case StartupReason.Service:
                    break;
                case StartupReason.DataOpen:
                case StartupReason.DataOpen_Local:
                case StartupReason.DataOpen_OLRenkei:
                    this.host.ViewModel.IsOpenDataOpened = true;
                    this.host.WindowManager.ShowWindow();
                    break;
                case StartupReason.Product:
                    if (ConfigFile.Instance.ProductStart.ShowWindow)
                    {
                        this.host.WindowManager.ShowWindow();
                        if (startupState.HasProductCode())
                        {
                            this.host.ViewModel.ProductTabData.Refresh();
                            this.host.ViewModel.OpenProductCommand.Execute(startupState.ProductCode.Value);
                        }
                    }

                    break;
                default:
                    this.host.WindowManager.ShowWindow();
                    break;
            }

            // 表示しない起動でも、ログインの受け渡し（WM_COPYDATA）を受けるウィンドウのハンドルを作る
            new WindowInteropHelper(this.MainWindow).EnsureHandle();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (this.host != null)
            {
                this.host.Dispose();
            }

            if (this.instanceMutex != null)
            {
                this.instanceMutex.ReleaseMutex();
                this.instanceMutex.Dispose();
            }

            base.OnExit(e);
        }
    }
}
