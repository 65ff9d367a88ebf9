/*
 * Runs the product-information entry page of the activation wizard. The user picks a product and
 * enters a registration number, which is checked asynchronously through a network transaction.
 * Depending on the registration result, the user then chooses how the number was obtained and
 * enters either a serial number or a customer number, then moves on to the online, telephone,
 * environment-check or completion page. OnSetup resets the page, may jump straight to automatic
 * online activation, restores stored numbers and loads the product list. Command handlers write
 * into the nested ViewStateManager, which remembers the last accepted values and derives
 * enablement; LoadViewState copies that derived state into the bound properties, while
 * Owner.Context carries product, process type and last activation method between pages.
 */
namespace Obtato.YmActivate.Wizard.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using Obtato.YmActivate.Mvvm;
    using Obtato.YmActivate.Wizard.Utility;
    using Obtato.IxroTo.BizLogic.Activation;
    using Obtato.IxroTo.BizLogic.Client;
    using Obtato.IxroTo.BizLogic.ProductApp;
    using Obtato.IxroTo.BizLogic.Procedures;
    using Obtato.IxroTo.BizLogic.Registration;
    using Obtato.IxroTo.Laou.OpeLog.LicenseAuth;
    using Obtato.IxroTo.Log;
    using Obtato.IxroTo.Win32;
    using Obtato.YmUtil.Toolkit;
    using Obtato.YmWorkflow.Transaction;

    /// <summary>
    /// 「弥生会計 認証アシスタント」ウィンドウ下部の「製品情報の入力」画面に対する ViewModel を表わします。
    /// </summary>
    public class InputActivationInfoViewModel : ContentPageViewModelBase
    {
        #region Constructors

        /// <summary>
        /// The constructor builds no state: commands and the view-state manager are created only in
        /// OnSetup, so the command properties return null and the handlers cannot run until setup
        /// has happened.
        /// </summary>
        public InputActivationInfoViewModel()
        {
            // テストでの警告抑止
            bool inDesignMode = this.IsInDesignMode;
        }

        #endregion

        #region Methods

        /// <summary>
        /// IsInitializing is held true while the page is rebuilt and cleared at the end. When
        /// automatic activation navigates away, the method returns before clearing IsInitializing
        /// and before the product list is loaded.
        /// </summary>
        protected override void OnSetup()
        {
            this.IsInitializing = true;
            base.OnSetup();

            logger.Info(new MaintenanceCode(13100, 3), "画面を初期化します。");

            // Order matters: InitializeViewState creates the viewState manager that LoadSaveInfo
            // and every register method write into, so it must run before the restore step below.
            this.InitializeCommands();
            this.InitializeViewState();

            // 認証画面のユーザー操作ログの記録開始
            if (this.Owner.Context.Type == ProcessType.Activation || this.Owner.Context.Type == ProcessType.AutoActivation || this.Owner.Context.Type == ProcessType.ChangingActivation)
            {
                // ChangingDeactivation has not yet been converted to ChangingActivation at this
                // point, so a changing deactivation entering the page does not start this log.
                Logger.Instance.InputActivationInfo(this.Owner.Context.CurrentProduct);
            }

            // 自動認証判定
            if (this.DoAutoActivation())
            {
                // Auto activation has already navigated to the online activation page, so
                // restoring numbers and loading products is skipped.
                return;
            }

            // 復元処理
            if (this.Owner.Context.LastActivationMethod != ActivationMethod.Auto && this.Owner.Context.Type != ProcessType.ChangingDeactivation)
            {
                // Restoring is skipped after an automatic attempt and for a changing deactivation;
                // in the latter case InitializeViewState has already shown the completion message
                // instead.
                this.LoadSaveInfo();
            }

            // 変更認証を認証に戻す
            if (this.Owner.Context.Type == ProcessType.ChangingDeactivation)
            {
                // The conversion comes after the restore check so that the check still sees
                // ChangingDeactivation; from here on the page behaves as a changing activation.
                this.Owner.Context.Type = ProcessType.ChangingActivation;
            }

            // 製品情報
            this.loader = new ProductItemLoader();
            // The loader's items are handed to the context, and the ProductItems property later
            // reads them back through Owner.Context.ViewProductItems rather than from the loader.
            loader.Load();
            this.Owner.Context.InitializeProductItems(loader.ProductItems);

            this.IsInitializing = false;
        }

        private void InitializeCommands()
        {
            // Commands that report a user operation get a maintenance code and message along with
            // their action; the two help commands below get only the action.
            this._executeCommand = this.NewCommand(
                () => { this.Execute(); },
                new MaintenanceCode(13008),
                "(ユーザー操作)認証するが押下されました。");

            this._abortCommand = this.NewCommand(
                () => { this.AbortActivationProcess(); },
                new MaintenanceCode(13010, 2),
                "(ユーザー操作)認証を中止するが押下されました。");

            this._securityHelpCommand = this.NewCommand(
                () => { this.ShowSecurityHelp(); });
            this._myPageCommand = this.NewCommand(
                () => { this.ShowLicenseStatusHelp(); });

            // The product and way-to-get commands are typed, so the view supplies a ProductInfo or
            // a bool as the command parameter.
            this._selectProductCommand = this.NewCommand<ProductInfo>(
                (p) => {this.SelectProduct(p); },
                new MaintenanceCode(13003, 2),
                "(ユーザー操作)製品が選択されました。");

            this._registerObtatoRegistryNoCommand = this.NewCommand(
                () => { this.RegisterObtatoRegistryNo(); },
                new MaintenanceCode(13004),
                "(ユーザー操作)弥生製品登録番号が入力されました。");

            this._selectWayToGetCommand = this.NewCommand<bool>(
                (p) => { this.SelectWayToGet(p); },
                new MaintenanceCode(13005),
                "(ユーザー操作)入手方法が選択されました。");

            this._registerSerialNoCommand = this.NewCommand(
                () => { this.RegisterSerialNo(); },
                new MaintenanceCode(13006),
                "(ユーザー操作)製品シリアル番号が入力されました。");

            this._registerCustomerNoCommand = this.NewCommand(
                () => { this.RegisterCustomerNo(); },
                new MaintenanceCode(13007),
                "(ユーザー操作)お客様番号が入力されました。");
        }

        /// <summary>
        /// Resets the bound properties and replaces the manager, so the page starts with no
        /// remembered numbers, every input below the registration number disabled, and the execute
        /// button hidden. SelectProduct calls this again for each newly chosen product that is not
        /// activated.
        /// </summary>
        private void InitializeViewState()
        {
            this.IsNetworkProduct = false;
            this.CompletedMessageVisible = false;

            this.CanInputWayToGet = false;
            this.CanInputCustomerNo = false;
            this.CanInputSerialNo = false;
            this.ExecuteVisible = false;

            this.ObtatoRegNoResult = ValidationResult.None;
            this.WayToGetResult = ValidationResult.None;
            this.CustomerNoResult = ValidationResult.None;
            this.SerialNoResult = ValidationResult.None;
            this.IsFromObtato = false;
            this.ObtatoRegNo = null;
            this.SerialNo = null;
            this.CustomerNo = null;

            // A new manager is created rather than reset, discarding all remembered values;
            // Initialize records the current product, which CompareLastProduct later uses to
            // ignore a reselection of the same product.
            this.viewState = new ViewStateManager();
            this.viewState.Initialize(this.Owner.Context.CurrentProduct);

            if (this.Owner.Context.Type == ProcessType.ChangingDeactivation)
            {
                // For a changing deactivation, the message bar shows resource message M103 as
                // information and the completion message is turned on while the page waits for new
                // activation input.
                this.Owner.SetMessageBar(MessageType.Information, Properties.Resources.M103);
                this.CompletedMessageVisible = true;
            }
        }

        /// <summary>
        /// Runs at most once per context: the flag is cleared before the product is checked, so
        /// even when online activation cannot run, a later OnSetup will not try again. It returns
        /// true only after setting the process type to AutoActivation and navigating to the online
        /// activation page.
        /// </summary>
        private bool DoAutoActivation()
        {
            // 自動認証をしていいか確認（１度しか自動認証をさせない）
            if (!this.Owner.Context.CanAutoActivation)
            {
                return false;
            }
            this.Owner.Context.CanAutoActivation = false;

            // Whether online activation can start is decided by the current product; a false
            // result leaves the page to be set up normally.
            if (this.Owner.Context.CurrentProduct.CanExecOnlineActivation(true))
            {
                logger.Info(new MaintenanceCode(13023), "自動認証を開始します。");
                this.Owner.Context.Type = ProcessType.AutoActivation;
                this.Navigate(new OnlineActivationViewModel());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores a registration number stored on the current product. A stored number whose text
        /// fails CheckAllTableSource is treated as absent and nothing is restored. With a valid
        /// number, a stored customer number takes precedence over a stored serial; each is marked
        /// OK together with the matching RegistResult, so only that field is enabled. If neither is
        /// stored, the number is put into the input and sent through the network check again.
        /// </summary>
        private void LoadSaveInfo()
        {
            // 弥生会計１１以前を使用してるかも
            ObtatoRegNo oldObtatoRegNo = this.Owner.Context.CurrentProduct.GetRegisteredObtatoRegNo();
            if (oldObtatoRegNo != null)
            {
                string oldObtatoRegNoTableSource = oldObtatoRegNo.ToString();

                if (!Obtato.IxroTo.BizLogic.Registration.ObtatoRegNo.CheckAllTableSource(oldObtatoRegNoTableSource))
                {
                    // Dropping the number here makes the following null check return, so an
                    // invalid stored value leaves every field empty.
                    oldObtatoRegNo = null;
                }
            }
            if (oldObtatoRegNo == null)
            {
                return;
            }

            // 本製品で入力したかも
            if (this.Owner.Context.CurrentProduct.AccountInfo != null)
            {
                string customerNo = this.Owner.Context.CurrentProduct.AccountInfo.CustomerNo;
                if (customerNo != null)
                {
                    // RegistResult.CustomerNo makes SetupSubsequent enable only the customer
                    // field; UpdateCustomer then marks it OK, which shows the execute button and
                    // makes CanExecute true because the registration result is also OK.
                    this.viewState.UpdateObtatoRegNo(oldObtatoRegNo.ToString(), ValidationResult.OK, RegistResult.CustomerNo);
                    this.viewState.UpdateCustomer(customerNo, ValidationResult.OK);
                    this.LoadViewState();
                    return;
                }
            }
            // Reached only when no customer number is stored; the serial path mirrors the customer
            // path, using RegistResult.SerialNo to enable only the serial field.
            if (this.Owner.Context.CurrentProduct.SerialNo != null)
            {
                SerialNo serialNo = this.Owner.Context.CurrentProduct.SerialNo;
                if (serialNo != null)
                {
                    this.viewState.UpdateObtatoRegNo(oldObtatoRegNo.ToString(), ValidationResult.OK, RegistResult.SerialNo);
                    this.viewState.UpdateSerial(serialNo.ToString(), ValidationResult.OK);
                    this.LoadViewState();
                    return;
                }
            }

            // 弥生会計１１時代のデータが復元されてるもので、それを上書きしたいが今は入力を続けてる場合
            // → 登録してしまう
            this.ObtatoRegNo = oldObtatoRegNo.ToString();
            this.RegisterObtatoRegistryNo();

            return;
        }

        #endregion

        #region Command : Abort

        public RelayCommand AbortCommand
        {
            get
            {
                return this._abortCommand;
            }
        }

        /// <summary>
        /// Only asks for confirmation through ShowConfirmCancelDialog; this page resets nothing
        /// itself when the user cancels.
        /// </summary>
        private void AbortActivationProcess()
        {
            this.ShowConfirmCancelDialog();
        }
        #endregion

        #region Command : Execute

        public RelayCommand ExecuteCommand
        {
            get
            {
                return this._executeCommand;
            }
        }

        /// <summary>
        /// Chooses the next page. A network product skips activation and goes to completion; after
        /// an automatic attempt that ended offline the environment check is shown; after a
        /// telephone attempt the telephone page is shown again; every other case goes to online
        /// activation. The last method is set to None before navigating, so a repeated Execute goes
        /// online.
        /// </summary>
        private void Execute()
        {
            // 弥生ネットワーク製品の場合、オンライン認証を行わずに次へ進む
            if (this.IsNetworkProduct)
            {
                this.Navigate(new ActivationCompletionViewModel());
                return;
            }

            if (Owner.Context.LastActivationMethod == ActivationMethod.Auto)
            {
                // The offline flag is copied before both context values are cleared. Example: Auto
                // with true leads to the environment check, while Auto with false or null falls
                // through to online activation.
                bool? autoActivationOffline = Owner.Context.IsAutoActivationOffline;

                Owner.Context.LastActivationMethod = ActivationMethod.None;
                Owner.Context.IsAutoActivationOffline = null;

                // オンライン認証でサーバーに接続するか、環境問題を確認するか
                if (autoActivationOffline != null && autoActivationOffline.Value)
                {
                    this.Navigate(new EnvironmentConfirmationViewModel());
                    return;
                }
            }
            else if (Owner.Context.LastActivationMethod == ActivationMethod.Telephone)
            {
                Owner.Context.LastActivationMethod = ActivationMethod.None;
                this.Navigate(new TelephoneActivationViewModel());
                return;
            }

            this.Navigate(new OnlineActivationViewModel());
        }

        public RelayCommand SecurityHelpCommand
        {
            get
            {
                return this._securityHelpCommand;
            }
        }

        private void ShowSecurityHelp()
        {
            // The target URL comes from the resources; the security link is always visible because
            // SecurityHelpVisible returns true.
            Browser.Open(Properties.Resources.Url_Security);
        }

        public RelayCommand MyPageCommand
        {
            get
            {
                return this._myPageCommand;
            }
        }

        private void ShowLicenseStatusHelp()
        {
            // Opens the license-status page from the resources; like the security help, it changes
            // no page state.
            Browser.Open(Properties.Resources.Url_LicenseStatus);
        }

        #endregion

        #region Command : Control

        public RelayCommand<ProductInfo> SelectProductCommand
        {
            get
            {
                return this._selectProductCommand;
            }
        }

        /// <summary>
        /// Reselecting the product that the manager recorded does nothing. Otherwise the context
        /// switches to the new product, and its activation status decides what happens. Activated
        /// and trial states start deactivation, multiple activation goes to the page that chooses
        /// what to deactivate, and the unactivated states reset the inputs and restore stored
        /// numbers. Any status not listed leaves the new product current and the page unchanged.
        /// </summary>
        private void SelectProduct(ProductInfo p)
        {
            // 変化なしの場合
            if (this.viewState.CompareLastProduct(p))
            {
                return;
            }

            // IsInitializing is raised around the switch, as in OnSetup, and lowered again after
            // any of the branches.
            this.IsInitializing = true;
            this.Owner.Context.CurrentProduct = p;

            switch (p.GetActivateStatus())
            {
                case ActivateStatus.Activated:
                case ActivateStatus.ResetNeededActivated:
                case ActivateStatus.ActivatedTrial:
                case ActivateStatus.ResetNeededTrial:
                    this.Owner.Context.Type = ProcessType.Deactivation;
                    this.Navigate(new StartDeactivationViewModel());
                    break;
                case ActivateStatus.ActivatedMulti:
                    this.Owner.Context.Type = ProcessType.Deactivation;
                    this.Navigate(new SelectDeactivatingViewModel());
                    break;
                case ActivateStatus.NotActivated:
                case ActivateStatus.ActivateFailed:
                case ActivateStatus.CanTrial:
                case ActivateStatus.TrialExpired:
                    // InitializeViewState builds a new manager for the new product before
                    // LoadSaveInfo restores its numbers, so later reselection checks compare
                    // against this product.
                    this.InitializeViewState();
                    this.LoadSaveInfo();
                    break;
            }

            this.IsInitializing = false;     
        }

        public RelayCommand RegisterObtatoRegistryNoCommand
        {
            get
            {
                return this._registerObtatoRegistryNoCommand;
            }
        }

        /// <summary>
        /// Checks the registration number in three stages. An unchanged value replays the
        /// remembered result without a network call, and a value that is not 16 characters once
        /// spaces are removed is marked NG locally. Otherwise the owner window is disabled and a
        /// RegistNoAndCheckAccountState transaction runs asynchronously, finishing in
        /// Register_Completed. The ValidateObtatoRegNoCompleted event is raised on every path once
        /// the outcome is known.
        /// </summary>
        private void RegisterObtatoRegistryNo()
        {
            // 変化なしの場合
            if (this.viewState.CompareLastObtatoRegNo(this.ObtatoRegNo))
            {
                // NG値が入っているかもしれないため
                this.LoadViewState();
                this.OnValidateObtatoRegNoCompleted();
                return;
            }

            // While the network check runs, the field shows no result instead of the previous one;
            // both the NG path and Register_Completed replace it afterwards.
            this.ObtatoRegNoResult = ValidationResult.None;

            // 入力数が未達ならNG
            if (!this.viewState.ValidateLengthObtatoRegNo(this.ObtatoRegNo))
            {
                // Example: a value with 12 characters left after removing spaces fails.
                // UpdateObtatoRegNo shows it as NG but does not remember it, because only
                // 16-character values become the last value, so correcting and re-entering it goes
                // through validation again.
                this.viewState.UpdateObtatoRegNo(this.ObtatoRegNo, ValidationResult.NG, null);
                this.LoadViewState();
                this.OnValidateObtatoRegNoCompleted();
                return;
            }

            // The window stays disabled with a wait cursor until Register_Completed re-enables it,
            // on both the error and the success path.
            this.Owner.IsEnabled = false;
            this.Owner.IsWaitCursor = true;
            this.IsValidating = true;

            RegistNoAndCheckAccountState trans = new RegistNoAndCheckAccountState(ClientInfo.Instance.NetworkSettings);
            // A new transaction and a new subscription are created for each check, and the current
            // product is passed with the number.
            trans.RegistAndCheckCompleted += this.RegistNoAndCheckAccountState_RegistAndCheckCompleted;
            trans.AsyncExecuteTransaction(this.Owner.Context.CurrentProduct, this.ObtatoRegNo);
        }

        /// <summary>
        /// Hands the result to the view's Dispatcher with a synchronous Invoke, so
        /// Register_Completed runs on the UI thread whichever thread raised the event.
        /// </summary>
        private void RegistNoAndCheckAccountState_RegistAndCheckCompleted(object sender, RegistAndCheckCompletedEventArgs e)
        {
            Action<RegistAndCheckCompletedEventArgs> action = this.Register_Completed;
            this.Owner.View.Dispatcher.Invoke(action, new object[] { e });
        }

        /// <summary>
        /// Re-enables the window first, then handles errors. Access-denied and access-violation
        /// errors are logged and shown in a dialog without changing the field, while any other
        /// error, timeouts included, marks the number NG. On success, RegistResult.OK marks a
        /// network product, for which Execute skips activation; any other result goes into the
        /// manager and decides which field comes next.
        /// </summary>
        private void Register_Completed(RegistAndCheckCompletedEventArgs e)
        {
            this.IsValidating = false;
            this.Owner.IsWaitCursor = false;
            this.Owner.IsEnabled = true;

            if (e.HasError)
            {
                if (e.Error is AccessDeniedException)
                {
                    string dir = YmUtil.Toolkit.FilePath.GetObtatoSupportDirectory();
                    logger.Error(new MaintenanceCode(13031, 1), "弥生製品登録番号の検証でエラーが発生しました。", e.Error);
                    // The error message is formatted with the support directory and the contact
                    // information resource.
                    DialogService.ShowErrorMessageBox(string.Format(IxroTo.Properties.Resources.M022, dir, Properties.Resources.Info_CCInfo));
                }
                else if (e.Error is IxroTo.Win32.AccessViolationException)
                {
                    logger.Error(new MaintenanceCode(13031, 2), "弥生製品登録番号の検証でエラーが発生しました。", e.Error);
                    DialogService.ShowErrorMessageBox(string.Format(IxroTo.Properties.Resources.M023, Properties.Resources.Info_CCInfo));
                }
                else
                {
                    // A timeout is only logged as a warning here; it is then handled like any
                    // other invalid number.
                    if (e.IsTimeout)
                    {
                        logger.Warn(new MaintenanceCode(13030), "弥生製品登録番号の検証がタイムアウトしました。");
                    }

                    // 入力された弥生製品登録番号が不正です。
                    this.viewState.UpdateObtatoRegNo(this.ObtatoRegNo, ValidationResult.NG, null);
                    this.LoadViewState();
                }

                this.OnValidateObtatoRegNoCompleted();
                return;
            }

            // ログを記録
            Logger.Instance.RegistChecked(e.IsTimeout);

            // For OK only the bound properties change, while viewState keeps its previous values;
            // the lower fields stay as they were.
            if (e.RegistResult == RegistResult.OK)
            {
                this.IsNetworkProduct = true;
                this.ObtatoRegNoResult = ValidationResult.OK;
            }
            else
            {
                this.IsNetworkProduct = false;
                // Passing ValidationResult.OK with the returned RegistResult clears the serial and
                // customer inputs in the manager and lets SetupSubsequent enable the matching
                // field.
                this.viewState.UpdateObtatoRegNo(this.ObtatoRegNo, ValidationResult.OK, e.RegistResult);
                this.LoadViewState();
            }

            this.OnValidateObtatoRegNoCompleted();

            // 番号の入力が可能になった場合は、番号入力の開始を記録
            if (this.CanInputSerialNo || this.CanInputCustomerNo)
            {
                // Logged only when the result enabled a serial or customer field, which happens
                // for the SerialNo and CustomerNo results but not before the way-to-get choice for
                // ProductNo.
                Logger.Instance.StartInputNumber();
            }
        }

        public RelayCommand<bool> SelectWayToGetCommand
        {
            get
            {
                return this._selectWayToGetCommand;
            }
        }

        /// <summary>
        /// A true choice enables the customer field and a false one the serial field, and the
        /// way-to-get result becomes OK. Example: after a ProductNo result, choosing false enables
        /// serial input, but CanExecute stays false until a serial is accepted, because the manager
        /// reset SerialNoResult to None.
        /// </summary>
        private void SelectWayToGet(bool isFromObtato)
        {
            this.viewState.UpdateWayToGet(isFromObtato);
            this.LoadViewState();

            // 番号の入力が可能になった場合は、番号入力の開始を記録
            if (this.CanInputSerialNo || this.CanInputCustomerNo)
            {
                Logger.Instance.StartInputNumber();
            }
        }

        public RelayCommand RegisterSerialNoCommand
        {
            get
            {
                return this._registerSerialNoCommand;
            }
        }

        /// <summary>
        /// Follows the same pattern as the registration number but runs synchronously. An unchanged
        /// value replays its result, and a length other than 11 after removing spaces is NG.
        /// Otherwise RegistNumbers.RegistSerialNo is tried, and any exception becomes NG with a
        /// warning. Unlike the registration number, no completion event is raised.
        /// </summary>
        private void RegisterSerialNo()
        {
            // 変化なしの場合
            if (this.viewState.CompareLastSerial(this.SerialNo))
            {
                // NG値が入っているかもしれないため
                this.LoadViewState();
                return;
            }

            this.SerialNoResult = ValidationResult.None;

            // 入力数が未達ならNG
            if (!this.viewState.ValidateLengthSerialNo(this.SerialNo))
            {
                // Example: "1234 567 890" has 10 characters without spaces, so it is NG and is not
                // remembered as the last serial.
                this.viewState.UpdateSerial(this.SerialNo, ValidationResult.NG);
            }
            else
            {
                try
                {
                    // OK is recorded, and the completion log written, only after RegistSerialNo
                    // returns without throwing.
                    RegistNumbers.RegistSerialNo(this.Owner.Context.CurrentProduct, this.SerialNo);
                    this.viewState.UpdateSerial(this.SerialNo, ValidationResult.OK);

                    // 製品シリアル番号の入力を完了
                    Logger.Instance.CompleteInputNumber(false);
                }
                catch (Exception ex)
                {
                    logger.Warn(new MaintenanceCode(13040), "製品シリアル番号の判定エラーです", ex);
                    this.viewState.UpdateSerial(this.SerialNo, ValidationResult.NG);
                }
            }

            // Every outcome except the unchanged case ends here, so the bound fields,
            // ExecuteVisible and CanExecute always reflect the manager's new state.
            this.LoadViewState();
        }

        public RelayCommand RegisterCustomerNoCommand
        {
            get
            {
                return this._registerCustomerNoCommand;
            }
        }

        /// <summary>
        /// Mirrors RegisterSerialNo for the customer number, with a required length of 7 and
        /// RegistNumbers.RegistAccountNo as the check; the completion log passes true to tell it
        /// apart from the serial number.
        /// </summary>
        private void RegisterCustomerNo()
        {
            // 変化なしの場合
            if (this.viewState.CompareLastCustomer(this.CustomerNo))
            {
                // NG値が入っているかもしれないため
                this.LoadViewState();
                return;
            }

            this.CustomerNoResult = ValidationResult.None;

            // 入力数が未達ならNG
            if (!this.viewState.ValidateLengthCustomerNo(this.CustomerNo))
            {
                // Reached only when the length without spaces is not 7: "12 34 567" passes as
                // "1234567", while "123456" fails here.
                this.viewState.UpdateCustomer(this.CustomerNo, ValidationResult.NG);
            }
            else
            {
                try
                {
                    // Any exception from RegistAccountNo is caught below and turns the value into
                    // NG, so the OK state is never recorded for a number that failed to register.
                    RegistNumbers.RegistAccountNo(this.Owner.Context.CurrentProduct, this.CustomerNo);
                    this.viewState.UpdateCustomer(this.CustomerNo, ValidationResult.OK);
                    
                    // お客様番号の入力を完了
                    Logger.Instance.CompleteInputNumber(true);
                }
                catch (Exception ex)
                {
                    logger.Warn(new MaintenanceCode(13050), "お客様番号の判定エラーです", ex);
                    this.viewState.UpdateCustomer(this.CustomerNo, ValidationResult.NG);
                }
            }

            this.LoadViewState();
        }

        #endregion

        #region Properties

        /// <summary>
        /// 入手方法を再入力可能かどうかを取得します。
        /// </summary>
        public bool CanInputWayToGet
        {
            get
            {
                return this._canInputWayToGet;
            }

            // Each setter raises PropertyChanged only when the value differs, so LoadViewState can
            // copy every field each time without redundant notifications.
            set
            {
                if (this._canInputWayToGet != value)
                {
                    this._canInputWayToGet = value;
                    this.OnPropertyChanged(() => this.CanInputWayToGet);
                }
            }
        }

        /// <summary>
        /// 製品シリアル番号を再入力可能かどうかを取得します。
        /// </summary>
        public bool CanInputSerialNo
        {
            get
            {
                return this._canInputSerialNo;
            }

            set
            {
                if (this._canInputSerialNo != value)
                {
                    this._canInputSerialNo = value;
                    this.OnPropertyChanged(() => this.CanInputSerialNo);
                }
            }
        }

        /// <summary>
        /// お客様番号を再入力可能かどうかを取得します。
        /// </summary>
        public bool CanInputCustomerNo
        {
            get
            {
                return this._canInputCustomerNo;
            }

            set
            {
                if (this._canInputCustomerNo != value)
                {
                    this._canInputCustomerNo = value;
                    this.OnPropertyChanged(() => this.CanInputCustomerNo);
                }
            }
        }

        /// <summary>
        /// 弥生ネットワーク製品かどうかを取得します。
        /// </summary>
        public bool IsNetworkProduct
        {
            get
            {
                return this._isNetworkProduct;
            }

            set
            {
                if (this._isNetworkProduct != value)
                {
                    this._isNetworkProduct = value;
                    this.OnPropertyChanged(() => this.IsNetworkProduct);
                }
            }
        }

        /// <summary>
        /// オンライン認証処理に進むボタンを表示するかどうかを取得します。
        /// </summary>
        public bool ExecuteVisible
        {
            get
            {
                return this._executeVisible;
            }

            set
            {
                if (this._executeVisible != value)
                {
                    this._executeVisible = value;
                    this.OnPropertyChanged(() => this.ExecuteVisible);
                }
            }
        }

        /// <summary>
        /// オンライン認証処理に進むことが可能な入力状態かどうかを取得します。
        /// </summary>
        public bool CanExecute
        {
            get
            {
                return this._canExecute;
            }

            // The setter is private; CanExecute changes only through LoadViewState, which copies
            // the manager's computed value.
            private set
            {
                if (this._canExecute != value)
                {
                    this._canExecute = value;
                    this.OnPropertyChanged(() => this.CanExecute);
                }
            }
        }

        /// <summary>
        /// 弥生株式会社から登録番号を取得したかどうかを取得します。
        /// </summary>
        public bool IsFromObtato
        {
            get
            {
                return this._isFromObtato;
            }

            set
            {
                if (this._isFromObtato != value)
                {
                    this._isFromObtato = value;
                    this.OnPropertyChanged(() => this.IsFromObtato);
                }
            }
        }

        /// <summary>
        /// 弥生製品登録番号を取得または設定します。
        /// </summary>
        public string ObtatoRegNo
        {
            get
            {
                return this._obtatoRegNo;
            }
            
            set
            {
                if (this._obtatoRegNo != value)
                {
                    this._obtatoRegNo = value;
                    this.OnPropertyChanged(() => this.ObtatoRegNo);
                }
            }
        }

        /// <summary>
        /// 製品シリアル番号を取得または設定します。
        /// </summary>
        public string SerialNo
        {
            get
            {
                return this._serialNo;
            }

            set
            {
                if (this._serialNo != value)
                {
                    this._serialNo = value;
                    this.OnPropertyChanged(() => this.SerialNo);
                }
            }
        }

        /// <summary>
        /// お客様番号を取得または設定します。
        /// </summary>
        public string CustomerNo
        {
            get
            {
                return this._customerNo;
            }

            set
            {
                if (this._customerNo != value)
                {
                    this._customerNo = value;
                    this.OnPropertyChanged(() => this.CustomerNo);
                }
            }
        }

        /// <summary>
        /// 弥生製品登録番号の入力検証の結果を取得または設定します。
        /// </summary>
        public ValidationResult ObtatoRegNoResult
        {
            get
            {
                return this._obtatoRegNoResult;
            }

            set
            {
                if (this._obtatoRegNoResult != value)
                {
                    this._obtatoRegNoResult = value;
                    this.OnPropertyChanged(() => this.ObtatoRegNoResult);
                }
            }
        }

        /// <summary>
        /// 製品シリアル番号の入力検証の結果を取得または設定します。
        /// </summary>
        public ValidationResult SerialNoResult
        {
            get
            {
                return this._serialNoResult;
            }

            set
            {
                if (this._serialNoResult != value)
                {
                    this._serialNoResult = value;
                    this.OnPropertyChanged(() => this.SerialNoResult);
                }
            }
        }

        /// <summary>
        /// お客様番号の入力検証の結果を取得または設定します。
        /// </summary>
        public ValidationResult CustomerNoResult
        {
            get
            {
                return this._customerNoResult;
            }

            set
            {
                if (this._customerNoResult != value)
                {
                    this._customerNoResult = value;
                    this.OnPropertyChanged(() => this.CustomerNoResult);
                }
            }
        }

        /// <summary>
        /// 入手方法欄の入力検証の結果を取得または設定します。
        /// </summary>
        public ValidationResult WayToGetResult
        {
            get
            {
                return this._wayToGetResult;
            }

            set
            {
                // An NG is coerced to None, so the way-to-get field never shows an error state;
                // the manager itself only ever produces None or OK for it.
                var validValue = (value == ValidationResult.NG) ? ValidationResult.None : value;
                if (this._wayToGetResult != validValue)
                {
                    this._wayToGetResult = validValue;
                    this.OnPropertyChanged(() => this.WayToGetResult);
                }
            }
        }

        /// <summary>
        /// 完了メッセージの表示状態を取得または設定します。
        /// </summary>
        public bool CompletedMessageVisible
        {
            get
            {
                return this._completedMessageVisible;
            }

            set
            {
                if (this._completedMessageVisible != value)
                {
                    this._completedMessageVisible = value;
                    this.OnPropertyChanged(() => this.CompletedMessageVisible);
                }
            }
        }

        /// <summary>
        /// セキュリティーの詳細リンクの表示状態を取得します。
        /// </summary>
        public bool SecurityHelpVisible
        {
            get
            {
                // Always true, so the security link is shown regardless of product or input state.
                return true;
            }
        }

        /// <summary>
        /// 入力検証中かどうかを取得または設定します。
        /// </summary>
        public bool IsValidating
        {
            get
            {
                return this._isValidating;
            }

            set
            {
                if (this._isValidating != value)
                {
                    this._isValidating = value;
                    this.OnPropertyChanged(() => this.IsValidating);
                }
            }
        }

        /// <summary>
        /// 初期化中かどうかを取得または設定します。
        /// </summary>
        public bool IsInitializing
        {
            get { return _isInitializing; }
            set
            {
                if (_isInitializing != value)
                {
                    _isInitializing = value;
                    this.OnPropertyChanged(() => this.IsInitializing);
                }
            }
        }

        /// <summary>
        /// 一覧に表示する製品情報を取得します。
        /// </summary>
        public ObservableCollection<ProductItem> ProductItems
        {
            get
            {
                // Returns the context's collection on every read; the page keeps no copy of its
                // own.
                return Owner.Context.ViewProductItems;
            }
        }

        /// <summary>
        /// 複数製品番号を認証中である製品が存在するか取得します。
        /// </summary>
        public bool ExistMultiVersionProduct
        {
            get
            {
                return Owner.Context.ExistMultiVersionProduct;
            }
        }

        /// <summary>
        /// すべての製品情報を表示するかどうかを取得または設定します。
        /// </summary>
        public bool AllProductVisible
        {
            get
            {
                return Owner.Context.AllProductVisible;
            }

            set
            {
                // The value lives in Owner.Context rather than in a field, so it is shared with
                // anything else that reads the context.
                if (Owner.Context.AllProductVisible != value)
                {
                    Owner.Context.AllProductVisible = value;
                    this.OnPropertyChanged(() => this.AllProductVisible);
                }
            }
        }

        #endregion

        #region Data Binding Methods

        /// <summary>
        /// Copies every display value from the manager into the bound properties. The manager
        /// raises no notifications itself, so each handler that changes it must call this
        /// afterwards for the view to update.
        /// </summary>
        private void LoadViewState()
        {
            this.ObtatoRegNo = this.viewState.ObtatoRegNo;
            this.IsFromObtato = this.viewState.IsFromObtato;
            this.SerialNo = this.viewState.SerialNo;
            this.CustomerNo = this.viewState.CustomerNo;

            this.CanInputWayToGet = this.viewState.CanInputWayToGet;
            this.CanInputSerialNo = this.viewState.CanInputSerialNo;
            this.CanInputCustomerNo = this.viewState.CanInputCustomerNo;
            this.ExecuteVisible = this.viewState.ExecuteVisible;
            this.ObtatoRegNoResult = this.viewState.ObtatoRegNoResult;
            this.WayToGetResult = this.viewState.WayToGetResult;
            this.SerialNoResult = this.viewState.SerialNoResult;
            this.CustomerNoResult = this.viewState.CustomerNoResult;
            this.CanExecute = this.viewState.CanExecute;
        }
        #endregion

        #region Events

        public event EventHandler ValidateObtatoRegNoCompleted;

        private void OnValidateObtatoRegNoCompleted()
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot lead to invoking null.
            var handler = this.ValidateObtatoRegNoCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region State Manager

        /// <summary>
        /// Holds the page's display state as plain properties without notifications, plus the last
        /// accepted value and result of each number. The last values let an unchanged re-entry
        /// restore its earlier result without validating again, and they are remembered only when
        /// the value has the required length.
        /// </summary>
        private class ViewStateManager
        {
            private ProductInfo _lastProduct;
            private string _lastObtatoRegNo;
            private string _lastSerialNo;
            private string _lastCustomerNo;
            /// <summary>
            /// Null means it is not known which follow-up input the registration allows;
            /// SetupSubsequent then changes nothing.
            /// </summary>
            private RegistResult? _lastObtatoRegNoRegistResult;
            private ValidationResult _lastObtatoRegNoResult;
            private ValidationResult _lastSerialNoResult;
            private ValidationResult _lastCustomerNoResult;

            public bool CanInputWayToGet { get; private set; }

            public bool CanInputSerialNo { get; private set; }

            public bool CanInputCustomerNo { get; private set; }

            public bool ExecuteVisible { get; private set; }

            public bool CanExecute { get; private set; }

            public string ObtatoRegNo { get; private set; }

            public bool IsFromObtato { get; private set; }

            public string SerialNo { get; private set; }

            public string CustomerNo { get; private set; }

            public ValidationResult ObtatoRegNoResult { get; private set; }

            public ValidationResult WayToGetResult { get; private set; }

            public ValidationResult SerialNoResult { get; private set; }

            public ValidationResult CustomerNoResult { get; private set; }

            /// <summary>
            /// 表示状態を初期化し、最終入力値も初期化状態に戻します。
            /// </summary>
            /// <param name="product">登録番号が登録されている製品。</param>
            public void Initialize(ProductInfo product)
            {
                this.CanInputWayToGet = false;
                this.CanInputCustomerNo = false;
                this.CanInputSerialNo = false;
                this.ExecuteVisible = false;

                this.ObtatoRegNoResult = ValidationResult.None;
                this.WayToGetResult = ValidationResult.None;
                this.CustomerNoResult = ValidationResult.None;
                this.SerialNoResult = ValidationResult.None;
                this.IsFromObtato = false;
                this.ObtatoRegNo = null;
                this.SerialNo = null;
                this.CustomerNo = null;

                // The product stored here is what CompareLastProduct checks. The last numbers
                // reset to null, which the Compare methods never treat as a match.
                this._lastProduct = product;
                this._lastObtatoRegNo = null;
                this._lastSerialNo = null;
                this._lastCustomerNo = null;
            }

            /// <summary>
            /// 最終入力製品と比較を実行し、同じ製品の場合はtrueを返却します。
            /// </summary>
            /// <param name="product">
            /// 比較を行う製品。
            /// </param>
            /// <returns>
            /// 最終入力製品との比較結果を返却します。
            /// </returns>
            public bool CompareLastProduct(ProductInfo product)
            {
                return product == this._lastProduct;
            }

            /// <summary>
            /// 最終入力値と比較を実行し、変化がない場合は表示を更新してtrueを返却します。
            /// </summary>
            /// <param name="obtatoRegNo">
            /// 比較を行う登録番号。
            /// </param>
            /// <returns>
            /// 最終入力値との比較結果を返却します。
            /// </returns>
            public bool CompareLastObtatoRegNo(string obtatoRegNo)
            {
                // A null or empty last value never matches, so the first entry always goes to
                // validation. On a match, the field, the result and the follow-up inputs are
                // rebuilt from the remembered registration result, and CanExecute is recomputed.
                if (!string.IsNullOrEmpty(this._lastObtatoRegNo) && obtatoRegNo == this._lastObtatoRegNo)
                {
                    this.ObtatoRegNo = this._lastObtatoRegNo;
                    this.ObtatoRegNoResult = this._lastObtatoRegNoResult;
                    SetupSubsequent(this._lastObtatoRegNoRegistResult);
                    this.UpdateCanExecute();
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 弥生製品登録番号の表示状態を更新します。
            /// </summary>
            /// <param name="obtatoRegNo">入力された弥生製品登録番号。</param>
            /// <param name="resValidation">入力検証の結果。</param>
            /// <param name="resRegist">どのネットワーク処理が可能になったか。</param>
            public void UpdateObtatoRegNo(string obtatoRegNo, ValidationResult resValidation, RegistResult? resRegist)
            {
                // Example: a 16-character number the server rejected is remembered with NG, so
                // re-entering it replays NG without a network call, while a 15-character value is
                // shown but not remembered.
                if (ValidateLengthObtatoRegNo(obtatoRegNo))
                {
                    this._lastObtatoRegNo = obtatoRegNo;
                    this._lastObtatoRegNoResult = resValidation;
                    this._lastObtatoRegNoRegistResult = resRegist;
                }

                this.ObtatoRegNo = obtatoRegNo;
                this.ObtatoRegNoResult = resValidation;

                // NG方向に変更、またはネットワーク処理が完了したどうか分からない場合は、
                // 入手方法などの表示を更新する必要ない
                if (resValidation != ValidationResult.OK)
                {
                    // For NG or None the lower fields keep their state; only CanExecute is
                    // recomputed, and it becomes false because the registration result is not OK.
                    this.UpdateCanExecute();
                    return;
                }

                // 下記を更新する前に、最終値をクリアして一致判定を無効にする
                this.IsFromObtato = false;
                this.WayToGetResult = ValidationResult.None;
                this.SerialNo = null;
                this.SerialNoResult = ValidationResult.None;
                this.CustomerNo = null;
                this.CustomerNoResult = ValidationResult.None;

                this._lastSerialNo = null;
                this._lastSerialNoResult = ValidationResult.None;
                this._lastCustomerNo = null;
                this._lastCustomerNoResult = ValidationResult.None;

                // The serial and customer results were just reset to None, so for ProductNo the
                // button is hidden because no lower field is enabled yet; for SerialNo or
                // CustomerNo it stays visible only if it already was.
                SetupSubsequent(resRegist);

                this.UpdateCanExecute();
            }

            /// <summary>
            /// Maps the registration result to the lower field it enables. ProductNo asks for the
            /// way-to-get choice first and enables serial or customer input only once that choice
            /// is OK, while SerialNo and CustomerNo enable their single field directly. Any other
            /// value, OK included, leaves enablement and ExecuteVisible unchanged.
            /// </summary>
            private void SetupSubsequent(RegistResult? resRegist)
            {
                if (resRegist == null)
                {
                    return;
                }

                // 下の入力状態を更新する
                switch (resRegist.Value)
                {
                    case RegistResult.ProductNo:

                        this.CanInputWayToGet = true;
                        this.CanInputSerialNo = this.IsOK(this.WayToGetResult) && !this.IsFromObtato;
                        this.CanInputCustomerNo = this.IsOK(this.WayToGetResult) && this.IsFromObtato;

                        break;
                    case RegistResult.SerialNo:

                        this.CanInputWayToGet = false;
                        this.CanInputSerialNo = true;
                        this.CanInputCustomerNo = false;

                        break;
                    case RegistResult.CustomerNo:

                        this.CanInputWayToGet = false;
                        this.CanInputSerialNo = false;
                        this.CanInputCustomerNo = true;

                        break;

                    default:
                        break;
                }

                // 上記の更新内容を考慮して、submitボタンを表示するか判定する
                switch (resRegist.Value)
                {
                    case RegistResult.ProductNo:

                        // Once shown, the button stays while a lower field is still enabled, and
                        // it is turned on when the enabled field already holds an OK result.
                        // Example: with IsFromObtato false, WayToGetResult OK and SerialNoResult
                        // OK, CanInputSerialNo is true, so ExecuteVisible becomes true.
                        this.ExecuteVisible =
                            (this.ExecuteVisible && (this.CanInputSerialNo || this.CanInputCustomerNo))
                            || (this.CanInputSerialNo && this.IsOK(this.SerialNoResult))
                            || (this.CanInputCustomerNo && this.IsOK(this.CustomerNoResult));

                        break;
                    case RegistResult.SerialNo:

                        // ExecuteVisible is never turned off in this branch; it only becomes true
                        // once a serial result is OK.
                        this.ExecuteVisible = this.ExecuteVisible || this.IsOK(this.SerialNoResult);

                        break;
                    case RegistResult.CustomerNo:

                        this.ExecuteVisible = this.ExecuteVisible || this.IsOK(this.CustomerNoResult);

                        break;

                    default:
                        break;
                }
            }

            /// <summary>
            /// 弥生株式会社から登録番号を入手したかどうかの表示状態を更新します。
            /// </summary>
            /// <param name="isFromObtato">
            /// 弥生株式会社から登録番号を入手したかどうか。
            /// </param>
            public void UpdateWayToGet(bool isFromObtato)
            {
                // Switching the choice keeps the other field's value and result and changes only
                // enablement; UpdateCanExecute ignores the result of whichever field is disabled.
                this.IsFromObtato = isFromObtato;
                this.WayToGetResult = ValidationResult.OK;

                // 表示制御
                if (this.IsFromObtato)
                {
                    this.CanInputSerialNo = false;
                    this.CanInputCustomerNo = true;
                }
                else
                {
                    this.CanInputSerialNo = true;
                    this.CanInputCustomerNo = false;
                }

                this.UpdateCanExecute();
            }

            /// <summary>
            /// 最終入力値と比較を実行し、変化がない場合は表示を更新してtrueを返却します。
            /// </summary>
            /// <param name="serialNo">
            /// 比較を行う製品シリアル番号。
            /// </param>
            /// <returns>
            /// 最終入力値との比較結果を返却します。
            /// </returns>
            public bool CompareLastSerial(string serialNo)
            {
                // Replays only the serial field; enablement and ExecuteVisible are left as they
                // are, and the result is recomputed into CanExecute.
                if (!string.IsNullOrEmpty(this._lastSerialNo) && serialNo == this._lastSerialNo)
                {
                    this.SerialNo = this._lastSerialNo;
                    this.SerialNoResult = this._lastSerialNoResult;
                    this.UpdateCanExecute();
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 製品シリアル番号の表示状態を更新します。
            /// </summary>
            /// <param name="serialNo">入力された製品シリアル番号。</param>
            /// <param name="result">入力検証の結果。</param>
            public void UpdateSerial(string serialNo, ValidationResult result)
            {
                // Only 11-character values are remembered, so a short entry can be corrected and
                // retried, while a correct-length value marked NG replays NG when entered again.
                if (ValidateLengthSerialNo(serialNo))
                {
                    this._lastSerialNo = serialNo;
                    this._lastSerialNoResult = result;
                }

                this.SerialNo = serialNo;
                this.SerialNoResult = result;

                // The button appears once both the registration number and this number are OK, and
                // it is never hidden here, even when the result is NG.
                if (this.IsOK(this.ObtatoRegNoResult) && this.IsOK(result))
                {
                    this.ExecuteVisible = true;
                }

                this.UpdateCanExecute();
            }

            /// <summary>
            /// 最終入力値と比較を実行し、変化がない場合は表示を更新してtrueを返却します。
            /// </summary>
            /// <param name="customerNo">
            /// 比較を行うお客様番号。
            /// </param>
            /// <returns>
            /// 最終入力値との比較結果を返却します。
            /// </returns>
            public bool CompareLastCustomer(string customerNo)
            {
                if (!string.IsNullOrEmpty(this._lastCustomerNo) && customerNo == this._lastCustomerNo)
                {
                    this.CustomerNo = this._lastCustomerNo;
                    this.CustomerNoResult = this._lastCustomerNoResult;
                    this.UpdateCanExecute();
                    return true;
                }

                return false;
            }

            /// <summary>
            /// お客様番号の表示状態を更新します。
            /// </summary>
            /// <param name="customerNo">入力されたお客様番号。</param>
            /// <param name="result">入力検証の結果。</param>
            public void UpdateCustomer(string customerNo, ValidationResult result)
            {
                // Only 7-character values are remembered, with the same replay behaviour as the
                // serial number.
                if (ValidateLengthCustomerNo(customerNo))
                {
                    this._lastCustomerNo = customerNo;
                    this._lastCustomerNoResult = result;
                }

                this.CustomerNo = customerNo;
                this.CustomerNoResult = result;

                if (this.IsOK(this.ObtatoRegNoResult) && this.IsOK(result))
                {
                    this.ExecuteVisible = true;
                }

                this.UpdateCanExecute();
            }

            private bool IsOK(ValidationResult result)
            {
                return result == ValidationResult.OK;
            }

            /// <summary>
            /// canExecute（オンライン認証処理に進むための条件を満たしているかどうか）を更新します。
            /// </summary>
            private void UpdateCanExecute()
            {
                // Example: registration OK, serial disabled, customer enabled with an OK result
                // gives true; with the registration NG, the result is false whatever the other
                // fields hold.
                bool canExecute;
                if (!this.IsOK(this.ObtatoRegNoResult))
                {
                    canExecute = false;
                }
                else if (this.CanInputSerialNo && this.IsOK(this.SerialNoResult))
                {
                    canExecute = true;
                }
                else if (this.CanInputCustomerNo && this.IsOK(this.CustomerNoResult))
                {
                    canExecute = true;
                }
                else
                {
                    canExecute = false;
                }

                this.CanExecute = canExecute;
            }

            /// <summary>
            /// 弥生製品登録番号が正しい桁数かどうかを判定します。
            /// </summary>
            /// <param name="obtatoRegNo">
            /// 弥生製品登録番号。
            /// </param>
            /// <returns>
            /// 判定結果を返却します。
            /// </returns>
            public bool ValidateLengthObtatoRegNo(string obtatoRegNo)
            {
                // Only ordinary spaces are removed before counting. Example: "1234 5678 9012 3456"
                // leaves 16 characters and passes, while null or a string of spaces leaves nothing
                // and fails.
                string s = (obtatoRegNo != null) ? obtatoRegNo.Replace(" ", string.Empty) : null;
                return !string.IsNullOrEmpty(s) && s.Length == 0x10;
            }

            /// <summary>
            /// 製品シリアル番号が正しい桁数かどうかを判定します。
            /// </summary>
            /// <param name="serialNo">
            /// 製品シリアル番号。
            /// </param>
            /// <returns>
            /// 判定結果を返却します。
            /// </returns>
            public bool ValidateLengthSerialNo(string serialNo)
            {
                string s = (serialNo != null) ? serialNo.Replace(" ", string.Empty) : null;
                // The spaceless length must be exactly 11, so "1234 5678 901" passes and
                // "1234567890" fails.
                return !string.IsNullOrEmpty(s) && s.Length == 0x0B;
            }

            /// <summary>
            /// お客様番号が正しい桁数かどうかを判定します。
            /// </summary>
            /// <param name="customerNo">
            /// お客様番号。
            /// </param>
            /// <returns>
            /// 判定結果を返却します。
            /// </returns>
            public bool ValidateLengthCustomerNo(string customerNo)
            {
                string s = (customerNo != null) ? customerNo.Replace(" ", string.Empty) : null;
                // The spaceless length must be exactly 7; longer and shorter values both fail.
                return !string.IsNullOrEmpty(s) && s.Length == 0x07;
            }
        }

        /// <summary>
        /// Replaced by InitializeViewState; every handler dereferences it, so OnSetup must have run
        /// before any command or selection is handled.
        /// </summary>
        private ViewStateManager viewState;
        /// <summary>
        /// Set in OnSetup; its items are handed to the context, and the page never reads it again.
        /// </summary>
        private ProductItemLoader loader;
        /// <summary>
        /// The command fields stay null until InitializeCommands runs in OnSetup.
        /// </summary>
        private RelayCommand _abortCommand, _executeCommand;
        private RelayCommand _securityHelpCommand;
        private RelayCommand _myPageCommand;
        private RelayCommand<ProductInfo> _selectProductCommand;
        private RelayCommand _registerObtatoRegistryNoCommand;
        private RelayCommand<bool> _selectWayToGetCommand;
        private RelayCommand _registerSerialNoCommand;
        private RelayCommand _registerCustomerNoCommand;

        /// <summary>
        /// Backing fields for the bound properties; LoadViewState fills most of them from the
        /// manager, and InitializeViewState resets them.
        /// </summary>
        private bool _canInputWayToGet;

        private bool _canInputSerialNo;

        private bool _canInputCustomerNo;

        private bool _isNetworkProduct;

        private bool _executeVisible;

        private bool _canExecute;

        private bool _isFromObtato;

        private string _obtatoRegNo;

        private string _serialNo;

        private string _customerNo;

        private ValidationResult _obtatoRegNoResult;

        private ValidationResult _serialNoResult;

        private ValidationResult _customerNoResult;

        private ValidationResult _wayToGetResult;

        private bool _completedMessageVisible;

        private bool _isValidating;

        private bool _isInitializing;

        #endregion
    }
}
