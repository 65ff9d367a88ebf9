/*
 * Backs the wizard page that offers ways forward after a server connection check, reached in both
 * the activation and the release flow. OnSetup builds the page's five commands, copies the
 * network-available flag from the client's network settings and puts a warning on the owner's
 * message bar. Each command either opens another wizard page, opens a help dialog or, for abort,
 * asks the base class for its cancel-confirmation dialog. The command properties return null until
 * OnSetup has run, because the commands are only created there.
 */
using System.Windows.Controls;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Model;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.Log;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// 互換性のための接続テストページのビューモデルを提供します。
    /// </summary>
    public class EnvironmentConfirmationViewModel : ContentPageViewModelBase
    {
        #region フィールド

        /// <summary>
        /// Filled only by InitializeCommands, and each is exposed through a get-only property, so a
        /// binding that reads one before setup gets null.
        /// </summary>
        private RelayCommand _abortCommand;
        private RelayCommand _retryCommand;
        private RelayCommand _navigateOfflinePageCommand;
        private RelayCommand _navigateInputPageCommand;
        private RelayCommand _securityHelpCommand;

        /// <summary>
        /// Backing fields for the two notifying properties below; their setters raise
        /// PropertyChanged only when the stored value really changes.
        /// </summary>
        private bool _isPlaying;
        private bool _isNetworkAvailable;

        #endregion

        #region コンストラクタ

        ///<summary>
        ///<see cref="EnvironmentConfirmationViewModel"/>クラスの新しいインスタンスを生成します。
        ///</summary>
        public EnvironmentConfirmationViewModel()
        {
            if (IsInDesignMode) return;
        }

        #endregion

        #region 初期化処理

        protected override void OnSetup()
        {
            base.OnSetup();
            logger.Info(new MaintenanceCode(13100, 6), "画面を初期化します。");
            // Commands are built during setup, not in the constructor, because the abort command's
            // maintenance code depends on IsActivation.
            InitializeCommands();

            // A one-time copy taken at setup; a later change in the client settings reaches the
            // view only if something assigns this property again.
            IsNetworkAvailable = ClientInfo.Instance.NetworkSettings.IsNetworkAvailable;
            // The warning goes to the owning wizard's message bar, not to this page, and its text
            // comes from the M105 resource.
            Owner.SetMessageBar(MessageType.Warning, Properties.Resources.M105);
        }

        /// <summary>
        /// コマンドを作成します。
        /// </summary>
        private void InitializeCommands()
        {
            // Both branches bind the same handler; only the maintenance code and log text differ,
            // so the log tells an aborted activation from an aborted release.
            if (IsActivation)
            {
                this._abortCommand = this.NewCommand(this.AbortActivationProcess, new MaintenanceCode(13010, 4), "(ユーザー操作)認証を中止するが押下されました。");
            }
            else
            {
                this._abortCommand = this.NewCommand(this.AbortActivationProcess, new MaintenanceCode(13018, 2), "(ユーザー操作)解除を中止するが押下されました。");
            }
            this._retryCommand = this.NewCommand(this.RetryActivation, new MaintenanceCode(13009), "(ユーザー操作)サーバー接続を確認するが押下されました。");
            this._navigateOfflinePageCommand = this.NewCommand(this.NavigateOfflinePage, new MaintenanceCode(13011), "(ユーザー操作)インターネットに接続できないが押下されました。");
            this._navigateInputPageCommand = this.NewCommand(this.NavigateInputPage, new MaintenanceCode(13015, 1), "(ユーザー操作)認証情報入力へ戻るが押下されました。");
            // Unlike the other four, the help command gets no maintenance code or log text.
            this._securityHelpCommand = this.NewCommand(this.ShowSecurityHelp);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 「認証を中止する」コマンドを取得します。
        /// </summary>
        public RelayCommand AbortCommand { get { return this._abortCommand; } }

        /// <summary>
        /// 認証処理を中止します。
        /// </summary>
        private void AbortActivationProcess()
        {
            // Abort does not leave the page itself; the base class's confirmation dialog decides
            // what happens next.
            ShowConfirmCancelDialog();
        }

        /// <summary>
        /// 「サーバー接続を確認する」コマンドを取得します。
        /// </summary>
        public RelayCommand RetryCommand { get { return this._retryCommand; } }

        /// <summary>
        /// サーバー接続を再度確認します。
        /// </summary>
        private void RetryActivation()
        {
            // Each retry creates a fresh OnlineActivationViewModel, so the connection check page
            // starts from a new instance every time.
            Navigate(new OnlineActivationViewModel());
        }

        /// <summary>
        /// 「インターネットに接続できないときの方法を確認する」コマンドを取得します。
        /// </summary>
        public RelayCommand NavigateOfflinePageCommand { get { return this._navigateOfflinePageCommand; } }

        /// <summary>
        /// オフライン認証ページに遷移します。
        /// </summary>
        private void NavigateOfflinePage()
        {
            Navigate(new SelectOfflineActivationViewModel());
        }

        /// <summary>
        /// 「認証情報入力へ戻る」コマンドを取得します。
        /// </summary>
        public RelayCommand NavigateInputPageCommand { get { return this._navigateInputPageCommand; } }

        /// <summary>
        /// 認証情報入力ページに遷移します。
        /// </summary>
        private void NavigateInputPage()
        {
            Navigate(new InputActivationInfoViewModel());
        }

        /// <summary>
        /// 「セキュリティソフトが原因でインターネットに接続できないときの方法を確認する」コマンドを取得します。
        /// </summary>
        public RelayCommand SecurityHelpCommand { get { return this._securityHelpCommand; } }

        /// <summary>
        /// セキュリティソフトヘルプを表示します。
        /// </summary>
        private void ShowSecurityHelp()
        {
            ShowDialog(new Dialog.SecuritySoftHelpDialogViewModel());
        }

        /// <summary>
        /// 実機認証中かどうかを指定する値を取得または設定します。
        /// </summary>
        public bool IsPlaying
        {
            get { return this._isPlaying; }
            set
            {
                // Guarding on equality keeps repeated assignments of the same value from sending
                // redundant notifications to the view.
                if (this._isPlaying != value)
                {
                    this._isPlaying = value;
                    this.OnPropertyChanged(() => this.IsPlaying);
                }
            }
        }

        /// <summary>
        /// ネットワークが利用可能かどうかを指定する値を取得または設定します。
        /// </summary>
        public bool IsNetworkAvailable
        {
            get { return this._isNetworkAvailable; }
            set
            {
                if (this._isNetworkAvailable != value)
                {
                    this._isNetworkAvailable = value;
                    this.OnPropertyChanged(() => this.IsNetworkAvailable);
                }
            }
        }

        #endregion
    }
}
