/*
 * Holds the running message center: the main window with its view model, and the tray icon (a
 * click on it shows the window). Disposing it stops the read-mark sender (its last marks are sent),
 * removes the icon and closes the window.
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
            this.WindowManager.CanActivate = () =>
            {
                // 製品の起動直後は 1 回だけアクティブにしない
                bool canActivate = !this.ViewModel.IsSkipWindowActive;
                this.ViewModel.IsSkipWindowActive = false;
                return canActivate;
            };
            this.WindowManager.InitializeShowWindowReceiver();

            this.notifyIcon = new NotifyIcon { Text = "メッセージセンター", Visible = true };
            this.TaskIconManager = new TaskIconManager(this, this.notifyIcon);
            this.notifyIcon.Click += (s, e) => this.WindowManager.ShowWindow();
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
            Model.MessageReadSender.Singleton.Stop();
            this.notifyIcon.Visible = false;
            this.notifyIcon.Dispose();
            this.WindowManager.Dispose();
        }
    }
}
