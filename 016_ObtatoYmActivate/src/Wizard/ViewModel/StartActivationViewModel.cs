/*
 * Backs the first wizard page, where the user starts or aborts activation or opens one of two help
 * pages. All four commands are built in the constructor. The abort and start commands pass a
 * maintenance code and a message to NewCommand; the help commands pass neither. Starting begins a
 * new process in the shared Owner.Context, marks it as Activation and moves to the activation info
 * input page.
 */
namespace Obtato.YmActivate.Wizard.ViewModel
{
    using Obtato.YmActivate.Mvvm;
    using Obtato.IxroTo.Log;
    using Obtato.YmActivate.Properties;
    using Obtato.YmActivate.Wizard.Utility;

    /// <summary>
    /// 認証開始の選択ページのモデルです。
    /// </summary>
    public class StartActivationViewModel : ContentPageViewModelBase
    {
        private RelayCommand _abortCommand;
        private RelayCommand _startCommand;
        private RelayCommand _licenseHelpCommand;
        private RelayCommand _securityHelpCommand;

        /// <summary>
        /// 新しいインスタンスを作成します。
        /// </summary>
        public StartActivationViewModel()
        {
            // Unlike the other pages, commands are built in the constructor, so the command
            // properties are non-null even before OnSetup.
            this.InitializeCommands();

            if (IsInDesignMode)
            {
            }
        }
        #region Initialize

        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            _abortCommand = this.NewCommand(
              () =>
              {
                  AbortActivationProcess();
              }, new MaintenanceCode(13010, 1), "(ユーザー操作)認証を中止するが押下されました。");

            _startCommand = this.NewCommand(
               () =>
               {
                   StartActivationProcess();
               }, new MaintenanceCode(13002, 1), "(ユーザー操作)認証を開始するが押下されました。");

            _licenseHelpCommand = this.NewCommand(
                () =>
                {
                    ShowLicenseHelp();
                });

            _securityHelpCommand = this.NewCommand(
              () =>
              {
                  ShowSecurityHelp();
              });
        }

        protected override void OnSetup()
        {
            base.OnSetup();

            logger.Info(new MaintenanceCode(13100, 2), "画面を初期化します。");
        }
        #endregion
        #region Properties for command

        /// <summary>
        /// 認証処理を中止するコマンドを取得します。
        /// </summary>
        public RelayCommand AbortCommand
        {
            get { return _abortCommand; }
        }

        /// <summary>
        /// 認証処理を開始するコマンドを取得します。
        /// </summary>
        public RelayCommand StartCommand
        {
            get { return _startCommand; }
        }

        public RelayCommand LicenseHelpCommand
        {
            get { return _licenseHelpCommand; }
        }

        public RelayCommand SecurityHelpCommand
        {
            get { return _securityHelpCommand; }
        }
        #endregion

        #region Method for command

        /// <summary>
        /// 認証処理を中止します。
        /// </summary>
        private void AbortActivationProcess()
        {
            // Abort leaves Owner.Context as it is and only asks for cancel confirmation.
            ShowConfirmCancelDialog();
        }

        /// <summary>
        /// 認証処理を開始します。
        /// </summary>
        private void StartActivationProcess()
        {
            // Begin runs before Type is assigned, so Activation is the last value written to Type
            // whatever Begin does to the context.
            this.Owner.Context.Begin();
            this.Owner.Context.Type = ProcessType.Activation;

            // Every start goes straight to the input page; no connectivity or status check happens
            // here.
            this.Navigate(new InputActivationInfoViewModel());
        }

        private void ShowLicenseHelp()
        {
            // Opens the URL held in the resource string; this command and the security help
            // command log no maintenance code.
            Browser.Open(Resources.Url_License1);
        }

        private void ShowSecurityHelp()
        {
            Browser.Open(Resources.Url_Security);
        }
        #endregion
    }
}
