/*
 * Holds the running message center: the main window with its view model, and the tray icon.
 * Disposing it removes the icon and closes the window.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Windows.Forms;

    internal class Host : IDisposable
    {
        private readonly NotifyIcon notifyIcon;

        public Host(StartupState startupState)
        {
            this.ViewModel = new InformationWindowViewModel(this, startupState);
            this.WindowManager = new TaskWindowManager<InformationWindow>(this.ViewModel);
            this.WindowManager.CanActivate = () => !this.ViewModel.IsSkipWindowActive;
            this.WindowManager.InitializeShowWindowReceiver();

            this.notifyIcon = new NotifyIcon { Text = "メッセージセンター", Visible = true };
            this.TaskIconManager = new TaskIconManager(this, this.notifyIcon);
        }

        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public TaskWindowManager<InformationWindow> WindowManager { get; private set; }

        public InformationWindowViewModel ViewModel { get; private set; }

        public TaskIconManager TaskIconManager { get; private set; }

        public void Dispose()
        {
            this.ViewModel.Refresher.Dispose();
            this.notifyIcon.Visible = false;
            this.notifyIcon.Dispose();
            this.WindowManager.Dispose();
        }
    }
}
