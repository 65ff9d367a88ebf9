/*
 * Backs the start page of a license change, which deactivates the current product and then leads
 * back to activation input. OnSetup builds the commands and sets Owner.Context.Type to
 * ChangingDeactivation. The online and telephone pages read that value after a successful
 * deactivation to continue to re-activation instead of ending. Execute then deactivates directly
 * or through the telephone or online page, and aborting resets the type to Deactivation before
 * asking to cancel.
 */
namespace Obtato.YmActivate.Wizard.ViewModel
{
    using System.Windows;

    using Obtato.YmActivate.Mvvm;
    using Obtato.IxroTo.BizLogic.Activation;
    using Obtato.IxroTo.Log;


    /// <summary>
    /// ライセンス変更の開始ページのモデルです。
    /// </summary>
    public class StartUpgradeViewModel : ContentPageViewModelBase
    {
        private RelayCommand _abortCommand;
        private RelayCommand _executeCommand;

        /// <summary>
        /// 新しいインスタンスを作成します。
        /// </summary>
        public StartUpgradeViewModel()
        {
            if (IsInDesignMode)
            {
            }
        }

        /// <summary>
        /// ビュー モデルをセットアップする準備ができた時に実行されます。
        /// </summary>
        protected override void OnSetup()
        {
            base.OnSetup();

            logger.Info(new MaintenanceCode(13100, 25), "画面を初期化します。");

            this.InitializeCommands();

            // Set on every setup, after the commands; later pages check this value to decide where
            // a successful deactivation leads.
            this.Owner.Context.Type = ProcessType.ChangingDeactivation;
        }

        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            _executeCommand = NewCommand(
                () =>
                {
                    Execute();
                }, new MaintenanceCode(13016, 2), "(ユーザー操作)解除するが押下されました。");

            _abortCommand = NewCommand(
               () =>
               {
                   AbortActivationProcess();
               }, new MaintenanceCode(13018, 7), "(ユーザー操作)解除を中止するが押下されました。");
        }
        #region Properties for command

        /// <summary>
        /// 解除処理を中止するコマンドを取得します。
        /// </summary>
        public RelayCommand AbortCommand
        {
            get { return _abortCommand; }
        }

        #endregion

        #region Method for command

        /// <summary>
        /// 認証処理を中止します。
        /// </summary>
        private void AbortActivationProcess()
        {
            // Type goes back to Deactivation before the confirmation appears, so it stays
            // Deactivation whether or not the user confirms the cancel.
            this.Owner.Context.Type = ProcessType.Deactivation;

            this.ShowConfirmCancelDialog();
        }
        #endregion

        /// <summary>
        /// 解除後のページ遷移コマンド
        /// </summary>
        public RelayCommand ExecuteCommand
        {
            get { return _executeCommand; }
        }
        private void Execute()
        {
            ActivateStatus status = this.Owner.Context.CurrentProduct.GetActivateStatus();
            // Same status test as StartDeactivationViewModel.Deactivate, but after
            // UnregistObtatoRegNo this goes to the input page instead of the completion page.
            if (status == ActivateStatus.Activated || status == ActivateStatus.CountingDown)
            {
                this.Owner.Context.CurrentProduct.UnregistObtatoRegNo();
                this.Navigate(new InputActivationInfoViewModel());
            }
            else
            {
                // Otherwise LastActivationMethod picks the deactivation page and is reset to None
                // when the telephone page is chosen.
                if (this.Owner.Context.LastActivationMethod == ActivationMethod.Telephone)
                {
                    // 電話認証を選択している場合だけ仮登録ならば電話認証へ
                    this.Owner.Context.LastActivationMethod = ActivationMethod.None;
                    this.Navigate(new TelephoneActivationViewModel());
                }
                else
                {
                    this.Navigate(new OnlineActivationViewModel());
                }
            }
        }
    }
}
