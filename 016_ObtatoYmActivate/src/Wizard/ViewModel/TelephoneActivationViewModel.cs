/*
 * Backs the telephone activation or deactivation page, which shows an ID for the user to read out
 * and takes the number they receive back. OnSetup chooses activation or deactivation commands from
 * IsActivation and sets IsChanging from the process type. It also builds a hyphenated install ID
 * or license ID for the current product and reads the computer name. The execute command applies
 * ExecutionNo through a LicenseActivation or LicenseDeactivation. A failure sets ExecutionNoError
 * and an NG ExecutionNoResult and leaves the user on the page. A success shows a confirmation
 * dialog whose callback commits Owner.Context as Telephone, except that a deactivation within a
 * license change skips the dialog and returns to the input page.
 */
namespace Obtato.YmActivate.Wizard.ViewModel
{
    using System;
    using System.Text;
    using System.Windows;

    using Obtato.YmActivate.Mvvm;
    using Obtato.YmActivate.Wizard.Utility;
    using Obtato.YmActivate.Wizard.ViewModel.Dialog;
    using Obtato.IxroTo.BizLogic;
    using Obtato.IxroTo.BizLogic.Client;
    using Obtato.IxroTo.BizLogic.Procedures;
    using Obtato.IxroTo.Log;
    using Obtato.YmUtil.Toolkit;

    /// <summary>
    /// 電話認証のページのモデルです。
    /// </summary>
    public class TelephoneActivationViewModel : ContentPageViewModelBase
    {
        //新認証基盤稼動時に古い認証番号を使うと出るエラー
        private static readonly string ERROR_MESSAGE_EXPIRED_NO =
            new StringBuilder(@"{0}番号は発行から3日間有効です。再度ライセンス認証{1}の手続きを行い、")
            .Append(Environment.NewLine)
            .Append(@"新しい{0}番号を取得してください。")
            .ToString();

        /// <summary>
        /// メッセージ編集用の固定文字列です。
        /// </summary>
        private const string ACTIVATION = "認証";

        /// <summary>
        /// メッセージ編集用の固定文字列です。
        /// </summary>
        private const string DEACTIVATION = "解除";

        /// <summary>
        /// エラー時のデフォルトのメッセージです。
        /// </summary>
        private const string ERROR_MESSAGE_DEFAULT = "入力された{0}番号に誤りがあります。";

        /// <summary>
        /// The abort and execute commands differ with IsActivation in their action or maintenance
        /// code; the input-page and help commands are the same in both modes.
        /// </summary>
        private RelayCommand _abortCommand;
        private RelayCommand _navigateInputPageCommand;
        /// <summary>
        /// Runs Activate or Deactivate, chosen once in InitializeCommands.
        /// </summary>
        private RelayCommand _executeCommand;
        private RelayCommand _executionNumberHelpCommand;

        private bool _isPlaying;
        private string _executionNo;
        /// <summary>
        /// Holds the outcome of the last execution; it keeps its default value until the first
        /// attempt sets OK or NG.
        /// </summary>
        private ValidationResult _executionNoResult;
        private string _executionNoError;
        private string _installID;
        private string _licenseID;
        private string _computerName;
        /// <summary>
        /// True only when the page was reached during a license change, that is with Type
        /// ChangingDeactivation at setup.
        /// </summary>
        private bool _isChanging;

        /// <summary>
        /// 新しいインスタンスを作成します。
        /// </summary>
        public TelephoneActivationViewModel()
        {
            if (IsInDesignMode)
            {
            }
        }

        protected override void OnSetup()
        {
            base.OnSetup();

            if (IsActivation)
            {
                logger.Info(new MaintenanceCode(13100, 9), "画面を初期化します。");
            }
            else
            {
                logger.Info(new MaintenanceCode(13100, 15), "画面を初期化します。");
            }

            // Commands are built before LoadID, so they already exist even if generating the ID
            // throws.
            this.InitializeCommands();

            // Computed once at setup; later changes to Owner.Context.Type do not update
            // IsChanging.
            this.IsChanging = (Owner.Context.Type == ProcessType.ChangingDeactivation);
            // LoadID needs Owner.Context.CurrentProduct, and in deactivation mode it also sets the
            // context status to Deactivating.
            this.LoadID();

            // コンピュータ名
            this.ComputerName = SystemEnvironment.GetComputerName();
        }

        /// <summary>
        /// 画面で行うコマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            // Abort and execute log different maintenance codes and messages per mode, so
            // activation and deactivation actions can be told apart in the log.
            if (IsActivation)
            {
                _abortCommand = this.NewCommand(
                    () =>
                    {
                        AbortActivationProcess();
                    }, new MaintenanceCode(13010, 7), "(ユーザー操作)認証を中止するが押下されました。");

                _executeCommand = this.NewCommand(
                    () =>
                    {
                        Activate();
                    }, new MaintenanceCode(13014, 2), "(ユーザー操作)認証番号が入力されました。");
            }
            else
            {
                _abortCommand = this.NewCommand(
                    () =>
                    {
                        AbortActivationProcess();
                    }, new MaintenanceCode(13018, 6), "(ユーザー操作)解除を中止するが押下されました。");

                _executeCommand = this.NewCommand(
                    () =>
                    {
                        Deactivate();
                    }, new MaintenanceCode(13022, 2), "(ユーザー操作)解除番号が入力されました。");
            }

            // Going back to input logs the same code in both modes; the help command below is
            // created without a maintenance code.
            _navigateInputPageCommand = this.NewCommand(
                () =>
                {
                    NavigateInputPage();
                }, new MaintenanceCode(13015, 4), "(ユーザー操作)認証情報入力へ戻るが押下されました。");

            _executionNumberHelpCommand = this.NewCommand(() =>
                {
                    ShowActivationNumberHelp();
                });
        }

        private void LoadID()
        {
            // The raw code is split by CodeUtility.SplitCode with the arguments 5 and 7, and the
            // first five pieces are joined as cut[0]-cut[1]-cut[2]-cut[3]-cut[4]; any further
            // pieces are dropped, and fewer than five would throw IndexOutOfRangeException.
            if (IsActivation)
            {
                //インストールID
                string[] cut = CodeUtility.SplitCode(new LicenseActivation(ClientInfo.Instance, Owner.Context.CurrentProduct).CreateInstallID(), 5, 7);
                StringBuilder builder = new StringBuilder();
                builder.Append(cut[0]).Append("-");
                builder.Append(cut[1]).Append("-");
                builder.Append(cut[2]).Append("-");
                builder.Append(cut[3]).Append("-");
                builder.Append(cut[4]);
                InstallID = builder.ToString();
            }
            else
            {
                //ライセンスID
                string[] cut = CodeUtility.SplitCode(new LicenseDeactivation(ClientInfo.Instance, Owner.Context.CurrentProduct).CreateLicenseID(), 5, 7);
                StringBuilder builder = new StringBuilder();
                builder.Append(cut[0]).Append("-");
                builder.Append(cut[1]).Append("-");
                builder.Append(cut[2]).Append("-");
                builder.Append(cut[3]).Append("-");
                builder.Append(cut[4]);
                LicenseID = builder.ToString();

                // Only the deactivation branch marks the context as Deactivating; the activation
                // branch leaves Status unchanged.
                this.Owner.Context.Status = ActivationStatus.Deactivating;
            }
        }

        #region Commands

        /// <summary>
        /// 認証処理を中止するコマンドを取得します。
        /// </summary>
        public RelayCommand AbortCommand
        {
            get { return _abortCommand; }
        }

        /// <summary>
        /// ユーザー情報入力ページに戻るためのコマンドを取得します。
        /// </summary>
        public RelayCommand NavigateInputPageCommand
        {
            get { return _navigateInputPageCommand; }
        }
        #endregion

        #region Commands (PaymentAuth)

        /// <summary>
        /// 認証番号に対する処理を実行するコマンドを取得します。
        /// </summary>
        public RelayCommand ExecuteCommand
        {
            get { return _executeCommand; }
        }
        #endregion

        #region Methods for commands

        /// <summary>
        /// 認証処理を中止します。
        /// </summary>
        private void AbortActivationProcess()
        {
            this.ShowConfirmCancelDialog();
        }

        /// <summary>
        /// ユーザー情報入力ページに戻るためのコマンドです。
        /// </summary>
        private void NavigateInputPage()
        {
            // Returns to the input page without changing Owner.Context.
            this.Navigate(new InputActivationInfoViewModel());
        }

        #region Methods for commands (PaymentAuth)

        /// <summary>
        /// 認証番号の処理を実行します。
        /// </summary>
        private void Activate()
        {
            // The entered number is passed on as is, with no trimming or check in this method; a
            // failure is known only from an exception.
            string input = this.ExecutionNo;
            try
            {
                LicenseActivation transaction = new LicenseActivation(ClientInfo.Instance, Owner.Context.CurrentProduct);
                transaction.ApplyActivationNo(input);
            }
            catch (ActivateException aex)
            {
                // An expired number fills the template with the activation word and an empty
                // second argument; any other ActivateException gets the default wrong-number
                // message.
                if (aex.ErrorType == ActivateErrorType.HaseActivationNoExpire3Days)
                {
                    this.ExecutionNoError = string.Format(ERROR_MESSAGE_EXPIRED_NO, ACTIVATION, string.Empty);
                }
                else
                {
                    this.ExecutionNoError = string.Format(ERROR_MESSAGE_DEFAULT, ACTIVATION);
                }

                // NG followed by return keeps the user on the page to retype; nothing is
                // committed.
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }
            catch (Exception)
            {
                // Any other exception is shown exactly like a wrong number, so the user sees no
                // difference between the two cases.
                this.ExecutionNoError = string.Format(ERROR_MESSAGE_DEFAULT, ACTIVATION);
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }

            // OK is set before the dialog opens; Commit happens only if the dialog runs its commit
            // callback.
            this.ExecutionNoResult = ValidationResult.OK;

            // 認証成功なので、認証成功ダイアログを表示する。
            // OKボタンを押下したら、完了画面に遷移する。
            ConfirmCommitActivationNoDialogViewModel viewModel = new ConfirmCommitActivationNoDialogViewModel();
            // Commit as Telephone is deferred to the dialog's commit command and acts on this
            // page's Owner.Context.
            viewModel.CallbackExecutedCommitCommand = () =>
            {
                this.Owner.Context.Commit(ActivationMethod.Telephone);
            };

            this.ShowDialog(viewModel);
        }

        /// <summary>
        /// 解除番号の処理を実行します。
        /// </summary>
        private void Deactivate()
        {
            string input = this.ExecutionNo;
            try
            {
                LicenseDeactivation transaction = new LicenseDeactivation(ClientInfo.Instance, Owner.Context.CurrentProduct);
                transaction.ApplyDeactivationNo(input);
            }
            catch (ActivateException aex)
            {
                if (aex.ErrorType == ActivateErrorType.HaseActivationNoExpire3Days)
                {
                    // For deactivation both placeholders get the deactivation word, whereas
                    // Activate passes an empty second argument.
                    this.ExecutionNoError = string.Format(ERROR_MESSAGE_EXPIRED_NO, DEACTIVATION, DEACTIVATION);
                }
                else
                {
                    this.ExecutionNoError = string.Format(ERROR_MESSAGE_DEFAULT, DEACTIVATION);
                }

                // Same as activation: NG and return leave the page open for another try.
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }
            catch (Exception)
            {
                this.ExecutionNoError = string.Format(ERROR_MESSAGE_DEFAULT, DEACTIVATION);
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }

            this.ExecutionNoResult = ValidationResult.OK;

            //ライセンス変更時は再認証
            if (this.Owner.Context.Type == ProcessType.ChangingDeactivation)
            {
                // In a license change the page goes straight to re-activation input, without the
                // dialog and without a Commit call in this method.
                this.Navigate(new InputActivationInfoViewModel());
            }
            else
            {
                // 認証成功なので、認証成功ダイアログを表示する。
                // OKボタンを押下したら、完了画面に遷移する。
                ConfirmCommitActivationNoDialogViewModel viewModel = new ConfirmCommitActivationNoDialogViewModel();
                viewModel.CallbackExecutedCommitCommand = () =>
                {
                    Owner.Context.Commit(ActivationMethod.Telephone);
                };

                // Outside a license change, deactivation ends like activation: the dialog's commit
                // callback records ActivationMethod.Telephone.
                this.ShowDialog(viewModel);
            }
        }
        #endregion
        #endregion

        #region Properties for commands

        /// <summary>
        /// 認証番号の説明画面表示コマンドを取得します。
        /// </summary>
        public RelayCommand ExecutionNumberHelpCommand
        {
            get { return _executionNumberHelpCommand; }
        }
        #endregion

        #region Methods for commands

        /// <summary>
        /// 認証番号の説明画面を開きます。
        /// </summary>
        private void ShowActivationNumberHelp()
        {
            // Opens the number help dialog; the same dialog is used in both modes.
            ShowDialog(new ActivationNoHelpDialogViewModel());
        }
        #endregion

        #region Properties

        /// <summary>
        /// ユーザー情報を表示中か否かの値を取得／設定します。
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }

            set
            {
                // Notifies only on a real change, as do the other properties below.
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    OnPropertyChanged(() => IsPlaying);
                }
            }
        }

        /// <summary>
        /// 番号を取得／設定します。
        /// </summary>
        public string ExecutionNo
        {
            get { return _executionNo; }
            set
            {
                // Reassigning the same text raises no PropertyChanged.
                if (_executionNo != value)
                {
                    _executionNo = value;
                    OnPropertyChanged(() => ExecutionNo);
                }
            }
        }

        /// <summary>
        /// 認証コードの判定結果を取得／設定します。
        /// </summary>
        public ValidationResult ExecutionNoResult
        {
            get { return _executionNoResult; }
            set
            {
                // Because only changes notify, a second NG after an earlier NG raises no event for
                // ExecutionNoResult, though ExecutionNoError may still change and notify.
                if (_executionNoResult != value)
                {
                    _executionNoResult = value;
                    OnPropertyChanged(() => ExecutionNoResult);
                }
            }
        }

        /// <summary>
        /// 認証コードのエラー内容を取得／設定します。
        /// </summary>
        public string ExecutionNoError
        {
            get { return _executionNoError; }
            set
            {
                if (_executionNoError != value)
                {
                    _executionNoError = value;
                    OnPropertyChanged(() => ExecutionNoError);
                }
            }
        }

        /// <summary>
        /// インストールIDを取得／設定します。
        /// </summary>
        public string InstallID
        {
            get { return _installID; }
            set
            {
                // Set by LoadID only in activation mode; stays null in deactivation mode.
                if (_installID != value)
                {
                    _installID = value;
                    OnPropertyChanged(() => InstallID);
                }
            }
        }

        /// <summary>
        /// ライセンスIDを取得／設定します。
        /// </summary>
        public string LicenseID
        {
            get
            {
                return _licenseID;
            }
            set
            {
                // Set by LoadID only in deactivation mode; stays null in activation mode.
                if (_licenseID != value)
                {
                    _licenseID = value;
                    OnPropertyChanged(() => LicenseID);
                }
            }
        }

        /// <summary>
        /// コンピュータ名を取得／設定します。
        /// </summary>
        public string ComputerName
        {
            get { return _computerName; }
            set
            {
                if (_computerName != value)
                {
                    // Filled once from SystemEnvironment.GetComputerName during setup.
                    _computerName = value;
                    OnPropertyChanged(() => ComputerName);
                }
            }
        }

        public bool IsChanging
        {
            get
            {
                return _isChanging;
            }
            set
            {
                if (_isChanging != value)
                {
                    // Set only in OnSetup from the process type.
                    _isChanging = value;
                    OnPropertyChanged(() => IsChanging);
                }
            }
        }

        #endregion
    }
}
