/*
 * Backs the wizard's error page, whose text and optional parts are set by the code that creates
 * it. OnSetup builds the commands and pushes Message to the owner's error message bar, so Message
 * has to be assigned before setup runs. The footer button is wired either to the owner's close
 * command, when CanClose is true, or to an abort command that opens the base class's cancel
 * confirmation. Other commands open the license status page in a browser, return to the activation
 * input page, or reset the process type and return to product selection. ExtraSpace,
 * LicensePanelVisible and NavigateSelectPanelVisible let the caller decide which extra parts of
 * the page show.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Model;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo.Log;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// ライセンスが取得出来ない場合に表示されるページを提供します。
    /// </summary>
    public sealed class ErrorViewModel : ContentPageViewModelBase
    {
        #region フィールド
        /// <summary>
        /// All four commands stay null until OnSetup calls InitializeCommands.
        /// </summary>
        private RelayCommand _footerCommand;
        private RelayCommand _licenseHelpCommand;
        private RelayCommand _navigateSelectPageCommand;
        private RelayCommand _navigateInputPageCommand;

        /// <summary>
        /// A null value means no extra control is shown; ExtraSpaceVisible is computed from this
        /// field and has no field of its own.
        /// </summary>
        private UIElement _extraSpace;
        private bool _licensePanelVisible;
        private bool _navigateSelectPanelVisible;

        /// <summary>
        /// Set once by the constructor and read by InitializeCommands to choose the footer command.
        /// </summary>
        private bool _canClose;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// <see cref="ErrorViewModel"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        public ErrorViewModel() : this(true) { }

        /// <summary>
        /// <see cref="ErrorViewModel"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="canClose">閉じるボタンの表示有無。</param>
        public ErrorViewModel(bool canClose)
        {
            // Assigned before the design-mode return, so the designer also gets the value.
            this.CanClose = canClose;
            if (IsInDesignMode) return;
        }
        #endregion

        #region 初期化処理
        /// <summary>
        /// 初期化処理。
        /// </summary>
        protected override void OnSetup()
        {
            base.OnSetup();
            logger.Info(new MaintenanceCode(13100, 99), "画面を初期化します。");
            InitializeCommands();

            // Message is read only here; assigning it after setup leaves the message bar
            // unchanged.
            this.Owner.SetMessageBar(MessageType.Error, this.Message);
        }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        private void InitializeCommands()
        {
            // Only this command has no maintenance code or log text.
            this._licenseHelpCommand = this.NewCommand(this.ShowLicenseHelp);
            this._navigateInputPageCommand = this.NewCommand(this.NavigateInputPage,
                new MaintenanceCode(13015, 5),
                "(ユーザー操作)認証情報入力へ戻るが押下されました。");

            this._navigateSelectPageCommand = this.NewCommand(this.NavigateSelectProductPage,
                new MaintenanceCode(13001, 5),
                "(ユーザー操作)最初の画面に戻るが押下されました。");

            // The choice is made once; changing CanClose after setup does not rebuild
            // FooterCommand. With true, the footer shares the owner's close command object.
            if (this.CanClose) this._footerCommand = this.Owner.CloseCommand;
            else
            {
                // As on the other pages, the two branches differ only in maintenance code and log
                // text; both run the same abort handler.
                if (IsActivation)
                {
                    this._footerCommand = this.NewCommand(this.AbortActivationProcess,
                        new MaintenanceCode(13010, 7),
                        "(ユーザー操作)認証を中止するが押下されました。");
                }
                else
                {
                    this._footerCommand = this.NewCommand(this.AbortActivationProcess,
                        new MaintenanceCode(13018, 8),
                        "(ユーザー操作)解除を中止するが押下されました。");
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// フッターのボタンに関連付けられているコマンドを取得します。
        /// </summary>
        public RelayCommand FooterCommand { get { return this._footerCommand; } }

        /// <summary>
        /// 認証処理を中止します。
        /// </summary>
        private void AbortActivationProcess()
        {
            ShowConfirmCancelDialog();
        }

        /// <summary>
        /// ライセンスについてコマンドを取得します。
        /// </summary>
        public RelayCommand LicenseHelpCommand { get { return this._licenseHelpCommand; } }

        /// <summary>
        /// ライセンスヘルプを表示します。
        /// </summary>
        private void ShowLicenseHelp()
        {
            // Opens the license status address from the resources with the Browser utility instead
            // of navigating inside the wizard.
            Browser.Open(Properties.Resources.Url_LicenseStatus);
        }

        /// <summary>
        /// 製品選択ページに移動するコマンドを取得します。
        /// </summary>
        public RelayCommand NavigateSelectPageCommand { get { return this._navigateSelectPageCommand; } }

        /// <summary>
        /// 製品選択ページに遷移し、セッション情報を破棄します。
        /// </summary>
        private void NavigateSelectProductPage()
        {
            // The process type on the shared context is reset to None before product selection is
            // created, so the earlier choice of activation or release is not carried over.
            this.Owner.Context.Type = ProcessType.None;
            Navigate(new SelectProductViewModel());
        }

        /// <summary>
        /// 認証情報入力ページに移動するコマンドを取得します。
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
        /// 追加のコントロールが表示される場合は<c>true</c>。
        /// </summary>
        public bool ExtraSpaceVisible { get { return this._extraSpace != null; } }

        /// <summary>
        /// 追加のコントロールを取得または設定します。
        /// </summary>
        public UIElement ExtraSpace
        {
            get
            {
                return this._extraSpace;
            }
            set
            {
                if (this._extraSpace != value)
                {
                    this._extraSpace = value;
                    this.OnPropertyChanged(() => this.ExtraSpace);
                    // Needed because ExtraSpaceVisible has no setter to raise its own
                    // notification; without it, a view bound to visibility would keep showing the
                    // old state.
                    this.OnPropertyChanged(() => this.ExtraSpaceVisible);
                }
            }
        }

        /// <summary>
        /// ライセンス登録パネルが表示される場合は<c>true</c>。
        /// </summary>
        public bool LicensePanelVisible
        {
            get { return this._licensePanelVisible; }
            set
            {
                if (this._licensePanelVisible != value)
                {
                    this._licensePanelVisible = value;
                    this.OnPropertyChanged(() => this.LicensePanelVisible);
                }
            }
        }

        /// <summary>
        /// 製品選択パネルが表示される場合は<c>true</c>。
        /// </summary>
        public bool NavigateSelectPanelVisible
        {
            get { return this._navigateSelectPanelVisible; }
            set
            {
                if (this._navigateSelectPanelVisible != value)
                {
                    this._navigateSelectPanelVisible = value;
                    this.OnPropertyChanged(() => this.NavigateSelectPanelVisible);
                }
            }
        }

        /// <summary>
        /// メッセージを取得または設定します。
        /// </summary>
        public string Message { private get; set; }

        /// <summary>
        /// 詳細なメッセージを取得または設定します。
        /// </summary>
        public string DetailedMessage { get; set; }

        /// <summary>
        /// 画面に閉じるボタンが表示されている場合は<c>true</c>。
        /// </summary>
        public bool CanClose
        {
            get { return this._canClose; }
            set
            {
                // Notification is sent only on a real change, like the other setters in this
                // class.
                if (this._canClose != value)
                {
                    this._canClose = value;
                    this.OnPropertyChanged(() => this.CanClose);
                }
            }
        }
        #endregion
    }
}
