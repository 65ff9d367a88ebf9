/*
 * Drives the wizard page where a license is activated or deactivated by exchanging numbers through
 * another computer. OnSetup builds the commands for the direction given by IsActivation, generates
 * and formats the install ID or license ID for display, and fills in the computer name. The
 * execute command applies the typed ExecutionNo through LicenseActivation or LicenseDeactivation.
 * Any failure becomes an error message and an NG validation result. On success the result is OK,
 * and the page either opens a confirm dialog whose callback commits the process or returns to the
 * input page.
 */
using System;
using System.Text;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.ViewModel.Dialog;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.Procedures;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// 他のコンピューターを使用した認証・解除画面を取り扱うクラスです。
    /// </summary>
    public class OtherComputerActivationViewModel : ContentPageViewModelBase
    {
        #region Const

        /// <summary>
        /// エラーメッセージ：既定
        /// </summary>
        /// <remarks>
        /// メッセージに応じて{0}に「認証」または「解除」が入力される。
        /// </remarks>
        private static readonly String ERROR_MESSAGE_DEFAULT = "入力された{0}番号に誤りがあります。";

        /// <summary>
        /// エラーメッセージ：番号期限切れ
        /// </summary>
        /// <remarks>
        /// メッセージに応じて{0}に「認証」または「解除」、{1}に「解除」または空文字が入力される。
        /// </remarks>
        private static readonly String ERROR_MESSAGE_EXPIRED_NO = $"{{0}}番号は発行から3日間有効です。再度ライセンス認証{{1}}の手続きを行い、{Environment.NewLine}新しい{{0}}番号を取得してください。";

        /// <summary>
        /// 認証
        /// </summary>
        private const String ACTIVATION = "認証";

        /// <summary>
        /// 解除
        /// </summary>
        private const String DEACTIVATION = "解除";

        #endregion

        #region Field

        /// <summary>
        /// 中止コマンドの実体
        /// </summary>
        private RelayCommand _abortCommand;

        /// <summary>
        /// 電話認証を行うコマンドの実体
        /// </summary>
        private RelayCommand _navigateTelAuthPageCommand;

        /// <summary>
        /// 認証情報入力へ戻るコマンドの実体
        /// </summary>
        private RelayCommand _navigateInputPageCommand;

        /// <summary>
        /// 実行コマンドの実体
        /// </summary>
        private RelayCommand _executeCommand;

        /// <summary>
        /// ヘルプコマンドの実体
        /// </summary>
        private RelayCommand _executionNumberHelpCommand;

        /// <summary>
        /// 真が指すと処理中であることを表す
        /// </summary>
        private Boolean _isPlaying;

        /// <summary>
        /// 実行番号プロパティの実体です。
        /// </summary>
        private String _executionNo;

        /// <summary>
        /// 実行番号の入力値検証結果プロパティの実体です。
        /// </summary>
        private ValidationResult _executionNoResult;

        /// <summary>
        /// 実行番号のエラープロパティの実体
        /// </summary>
        private String _executionNoError;

        /// <summary>
        /// インストールIDプロパティの実体
        /// </summary>
        private String _installID;

        /// <summary>
        /// ライセンスIDプロパティの実体
        /// </summary>
        private String _licenseID;

        /// <summary>
        /// コンピュータ名プロパティの実体
        /// </summary>
        private String _computerName;

        /// <summary>
        /// 有効期限中
        /// </summary>
        private Boolean _isChanging;

        #endregion

        #region Constructor

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public OtherComputerActivationViewModel()
        {
            // Outside the designer the constructor does nothing else. All setup waits for OnSetup,
            // which reads Owner.Context, so commands and IDs stay null until then.
            if (IsInDesignMode)
            {
                // デザイナ用処理。
                return;
            }
        }

        #endregion

        #region Methode

        /// <summary>
        /// View層が読み込まれたタイミングで呼ばれる処理
        /// </summary>
        protected override void OnSetup()
        {
            // base.OnSetup runs before this page touches logger, Owner.Context or its own
            // commands.
            base.OnSetup();

            // The same message is logged under a different maintenance code for each direction, so
            // the log shows whether the page opened for activation or deactivation.
            if (IsActivation)
            {
                logger.Info(new MaintenanceCode(13100, 8), "画面を初期化します。");
            }
            else
            {
                logger.Info(new MaintenanceCode(13100, 14), "画面を初期化します。");
            }

            // Commands depend on IsActivation, because each direction binds the abort, telephone
            // and execute commands to different handlers and log codes. Only the return and help
            // commands are shared.
            InitializeCommands();

            // 有効期限中
            IsChanging = Owner.Context.Type == ProcessType.ChangingDeactivation;

            // IsChanging, set just above, is true only for ProcessType.ChangingDeactivation.
            // Deactivate later reads the context type directly rather than this property.
            this.LoadID();

            // The computer name is read once here, and nothing on this page refreshes it.
            var computerName = SystemEnvironment.GetComputerName();
            this.ComputerName = computerName;
        }

        /// <summary>
        /// アクティベート処理確定時に行う、コマンド初期化
        /// </summary>
        private void InitializeCommands()
        {
            // In the activation branch the execute command runs Activate, and in the other branch
            // it runs Deactivate. The abort handler is the same method in both branches; only its
            // log code and text differ.
            if (this.IsActivation)
            {
                // 中止ボタン
                _abortCommand = NewCommand(
                    () => this.AbortActivationProcess(),
                                            new MaintenanceCode(13010, 6), "(ユーザー操作)認証を中止するが押下されました。");

                // 電話認証（アクティベーション）ボタン
                _navigateTelAuthPageCommand = NewCommand(
                    () => this.NavigateTelAuthPage(),
                                                         new MaintenanceCode(13013, 2), "(ユーザー操作)電話で認証を行うが押下されました。");

                // 次へ（アクティベーション）
                _executeCommand = NewCommand(
                    () => this.Activate(),
                                              new MaintenanceCode(13014, 1), "(ユーザー操作)認証番号が入力されました。");
            }
            else
            {
                // 中止ボタン
                _abortCommand = NewCommand(
                    () => this.AbortActivationProcess(),
                                            new MaintenanceCode(13018, 5), "(ユーザー操作)解除を中止するが押下されました。");

                // 電話認証（デアクティベーション）ボタン
                _navigateTelAuthPageCommand = NewCommand(
                    () => this.NavigateTelAuthPage(),
                                                         new MaintenanceCode(13021, 2), "(ユーザー操作)電話で解除を行うが押下されました。");

                // 次へ（デアクティベーション）
                _executeCommand = NewCommand(
                    () => this.Deactivate(),
                                              new MaintenanceCode(13022, 1), "(ユーザー操作)解除番号が入力されました。");
            }

            // 認証情報入力へ戻るボタン
            _navigateInputPageCommand = NewCommand(
                () => this.NavigateInputPage(),
                                                   new MaintenanceCode(13015, 3), "(ユーザー操作)認証情報入力へ戻るが押下されました。");

            // 認証番号発行について
            _executionNumberHelpCommand = NewCommand(
                () => this.ShowActivationNumberHelp());
        }

        /// <summary>
        /// ロードID取得の処理です。
        /// </summary>
        private void LoadID()
        {
            // Both branches follow the same pattern. The ID is created for the current product,
            // split with CodeUtility.SplitCode(id, 5, 7), and its first five pieces are joined
            // with hyphens. For example, pieces P0 to P4 become "P0-P1-P2-P3-P4". Pieces past
            // index 4 are dropped, and fewer than five pieces would throw
            // IndexOutOfRangeException.
            if (this.IsActivation)
            {
                // This LicenseActivation exists only to produce the install ID. Activate builds
                // another instance when applying the number.
                var proc = new LicenseActivation(ClientInfo.Instance, this.Owner.Context.CurrentProduct);
                string installID = proc.CreateInstallID();
                string[] createdInstallID = CodeUtility.SplitCode(installID, 5, 7);
                var formatedInstallID = new StringBuilder();
                formatedInstallID.Append(createdInstallID[0]).Append("-");
                formatedInstallID.Append(createdInstallID[1]).Append("-");
                formatedInstallID.Append(createdInstallID[2]).Append("-");
                formatedInstallID.Append(createdInstallID[3]).Append("-");
                formatedInstallID.Append(createdInstallID[4]);
                this.InstallID = formatedInstallID.ToString();
            }
            else
            {
                var proc = new LicenseDeactivation(ClientInfo.Instance, this.Owner.Context.CurrentProduct);
                string licenseID = proc.CreateLicenseID();
                string[] createdLicenseID = CodeUtility.SplitCode(licenseID, 5, 7);
                var formatedLicenseID = new StringBuilder();
                formatedLicenseID.Append(createdLicenseID[0]).Append("-");
                formatedLicenseID.Append(createdLicenseID[1]).Append("-");
                formatedLicenseID.Append(createdLicenseID[2]).Append("-");
                formatedLicenseID.Append(createdLicenseID[3]).Append("-");
                formatedLicenseID.Append(createdLicenseID[4]);
                this.LicenseID = formatedLicenseID.ToString();
                // Only the deactivation direction changes the shared context status at load. The
                // status becomes Deactivating as soon as the license ID is shown, before any
                // number is entered.
                this.Owner.Context.Status = ActivationStatus.Deactivating;
            }
        }

        /// <summary>
        /// 中止ボタンプロパティを取得します。
        /// </summary>
        public RelayCommand AbortCommand
        {
            get { return _abortCommand; }
        }

        /// <summary>
        /// アクティベーションプロセスの中止クリック時の処理
        /// </summary>
        private void AbortActivationProcess()
        {
            // Aborting only opens the cancel confirmation; this page's state is not changed here.
            this.ShowConfirmCancelDialog();
        }

        /// <summary>
        /// 電話認証コマンドプロパティを取得します。
        /// </summary>
        public RelayCommand NavigateTelAuthPageCommand
        {
            get { return _navigateTelAuthPageCommand; }
        }

        /// <summary>
        /// 電話認証画面(アクティベーション)クリック時の処理
        /// </summary>
        private void NavigateTelAuthPage()
        {
            // A new TelephoneActivationViewModel instance is created, and no value from this page
            // is passed to it directly.
            this.Navigate(new TelephoneActivationViewModel());
        }

        /// <summary>
        /// 認証情報入力へ戻るコマンドプロパティを取得します。
        /// </summary>
        public RelayCommand NavigateInputPageCommand
        {
            get { return _navigateInputPageCommand; }
        }

        /// <summary>
        /// アクティベーション情報入力画面クリック時の処理
        /// </summary>
        private void NavigateInputPage()
        {
            this.Navigate(new InputActivationInfoViewModel());
        }

        /// <summary>
        /// 実行コマンドプロパティを取得します。
        /// </summary>
        public RelayCommand ExecuteCommand
        {
            get { return _executeCommand; }
        }

        /// <summary>
        /// アクティベーション実行クリック時の処理
        /// </summary>
        private void Activate()
        {
            // The previous error is cleared first, so an earlier message disappears before the new
            // attempt is judged. A failure below sets a new one.
            this.ExecutionNoError = null;

            string actNo = this.ExecutionNo;
            LicenseActivation proc;
            // Both the construction and the apply call are inside the try, so a failure in either
            // one is reported to the user as a number problem.
            try
            {
                proc = new LicenseActivation(ClientInfo.Instance, this.Owner.Context.CurrentProduct);
                proc.ApplyActivationNo(actNo);
            }
            catch (ActivateException ex)
            {
                // 入力された認証番号の有効期限が切れている
                if (ex.ErrorType == ActivateErrorType.ActivationNoExpired)
                {
                    // The second argument is null, which String.Format renders as empty text,
                    // giving "再度ライセンス認証の手続き" for activation. Deactivate passes DEACTIVATION there
                    // instead, giving "ライセンス認証解除の手続き".
                    this.ExecutionNoError = String.Format(ERROR_MESSAGE_EXPIRED_NO, ACTIVATION, null);
                }
                else
                {
                    // Every ActivateException error type other than expiry gets the generic
                    // wrong-number message.
                    this.ExecutionNoError = String.Format(ERROR_MESSAGE_DEFAULT, ACTIVATION);
                }
                // The NG result and the message are both set before the early return, so a failed
                // attempt never reaches the commit dialog.
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }
            catch (Exception)
            {
                // Any other exception also yields the generic message. The exception itself is
                // neither logged nor rethrown here.
                this.ExecutionNoError = String.Format(ERROR_MESSAGE_DEFAULT, ACTIVATION);
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }

            // OK is set only after ApplyActivationNo returns without throwing. The number is
            // applied before the user confirms, and Commit with ActivationMethod.OtherComputer
            // runs only when the dialog invokes CallbackExecutedCommitCommand.
            this.ExecutionNoResult = ValidationResult.OK;

            // 確定確認ダイアログを作成する
            var dialog = new ConfirmCommitActivationNoDialogViewModel();

            // ダイアログのOKボタンが押下されたタイミングで呼ばれるメソッドを設定する
            dialog.CallbackExecutedCommitCommand = () =>
            {
                // アクティベーションプロセスの確定
                this.Owner.Context.Commit(ActivationMethod.OtherComputer);
            };
            // 確定確認ダイアログを表示する
            this.ShowDialog(dialog);
        }

        /// <summary>
        /// デアクティベーション実行クリック時の処理
        /// </summary>
        private void Deactivate()
        {
            // Mirrors Activate, using DEACTIVATION in the messages and ApplyDeactivationNo. The
            // difference is in what happens after success.
            this.ExecutionNoError = null;

            string deactNo = this.ExecutionNo;
            LicenseDeactivation proc;
            try
            {
                proc = new LicenseDeactivation(ClientInfo.Instance, this.Owner.Context.CurrentProduct);
                proc.ApplyDeactivationNo(deactNo);
            }
            catch (ActivateException ex)
            {
                // 入力された解除番号の有効期限が切れている
                if (ex.ErrorType == ActivateErrorType.ActivationNoExpired)
                {
                    // Here both placeholders get DEACTIVATION, so the message names the
                    // deactivation number and asks for the deactivation procedure again.
                    this.ExecutionNoError = String.Format(ERROR_MESSAGE_EXPIRED_NO, DEACTIVATION, DEACTIVATION);
                }
                else
                {
                    this.ExecutionNoError = String.Format(ERROR_MESSAGE_DEFAULT, DEACTIVATION);
                }
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }
            catch (Exception)
            {
                this.ExecutionNoError = String.Format(ERROR_MESSAGE_DEFAULT, DEACTIVATION);
                this.ExecutionNoResult = ValidationResult.NG;
                return;
            }

            // For ProcessType.ChangingDeactivation, success goes straight back to the input page
            // to enter other product information, without a confirm dialog or Commit. Otherwise
            // the same confirm-and-commit sequence as Activate follows.
            this.ExecutionNoResult = ValidationResult.OK;

            // 有効期限中はこれまで利用していた製品以外の製品情報を入力して
            // 再アクティベーションの実行
            if (this.Owner.Context.Type == ProcessType.ChangingDeactivation)
            {
                this.Navigate(new InputActivationInfoViewModel());
            }
            // 有効期限満了の場合
            else
            {
                // 確定確認ダイアログを作成する
                var dialog = new ConfirmCommitActivationNoDialogViewModel();

                // ダイアログのOKボタンが押下されたタイミングで呼ばれるメソッドを設定する
                dialog.CallbackExecutedCommitCommand = () =>
                {
                    // アクティベーションプロセスの確定
                    this.Owner.Context.Commit(ActivationMethod.OtherComputer);
                };
                // 確定確認ダイアログを表示する
                this.ShowDialog(dialog);
            }
        }

        /// <summary>
        /// ヘルプコマンドプロパティを取得します。
        /// </summary>
        public RelayCommand ExecutionNumberHelpCommand
        {
            get { return _executionNumberHelpCommand; }
        }

        /// <summary>
        /// （？）ボタン押下で呼ばれるメソッド
        /// </summary>
        private void ShowActivationNumberHelp()
        {
            ShowDialog(new ActivationNoHelpDialogViewModel());
        }

        /// <summary>
        /// 真が指すと処理中であることを表すプロパティを取得、設定します
        /// </summary>
        public Boolean IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    OnPropertyChanged(() => IsPlaying);
                }
            }
        }

        /// <summary>
        /// 実行番号プロパティを取得、設定します。
        /// </summary>
        public String ExecutionNo
        {
            get { return _executionNo; }
            set
            {
                // Like every setter in this class, it compares before assigning, and it passes
                // OnPropertyChanged a lambda naming the property rather than a string.
                if (_executionNo != value)
                {
                    _executionNo = value;
                    OnPropertyChanged(() => ExecutionNo);
                }
            }
        }

        /// <summary>
        /// 実行番号の入力値検証結果プロパティを取得、設定します。
        /// </summary>
        public ValidationResult ExecutionNoResult
        {
            get { return _executionNoResult; }
            set
            {
                // Because of the guard, two failures in a row keep NG without a second
                // notification. ExecutionNoError is cleared and reassigned on each attempt, so its
                // text still notifies.
                if (_executionNoResult != value)
                {
                    _executionNoResult = value;
                    OnPropertyChanged(() => ExecutionNoResult);
                }
            }
        }

        /// <summary>
        /// 実行番号のエラープロパティを取得、設定します。
        /// </summary>
        public String ExecutionNoError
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
        /// インストールIDプロパティを取得、設定します。
        /// </summary>
        public String InstallID
        {
            get { return _installID; }
            set
            {
                // Set once by LoadID in the activation direction, where LicenseID stays null; in
                // the deactivation direction the reverse holds.
                if (_installID != value)
                {
                    _installID = value;
                    OnPropertyChanged(() => InstallID);
                }
            }
        }

        /// <summary>
        /// ライセンスIDプロパティを取得、設定します。
        /// </summary>
        public String LicenseID
        {
            get { return _licenseID; }
            set
            {
                if (_licenseID != value)
                {
                    _licenseID = value;
                    OnPropertyChanged(() => LicenseID);
                }
            }
        }

        /// <summary>
        /// コンピュータ名プロパティを取得設定します。
        /// </summary>
        public String ComputerName
        {
            get { return _computerName; }
            set
            {
                if (_computerName != value)
                {
                    _computerName = value;
                    OnPropertyChanged(() => ComputerName);
                }
            }
        }

        /// <summary>
        /// 有効期限中プロパティを取得、設定します。
        /// </summary>
        public Boolean IsChanging
        {
            get { return _isChanging; }
            set
            {
                // Copied from Owner.Context.Type during OnSetup. Nothing on this page updates it
                // afterwards.
                if (_isChanging != value)
                {
                    _isChanging = value;
                    OnPropertyChanged(() => IsChanging);
                }
            }
        }
        #endregion
    }
}
