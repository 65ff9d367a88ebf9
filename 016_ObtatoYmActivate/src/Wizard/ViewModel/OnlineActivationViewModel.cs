/*
 * Drives the wizard page for online activation or online deactivation. OnSetup builds one execute
 * command, and IsActivation decides whether it activates or deactivates. Running the command first
 * starts an asynchronous connectivity check on NetworkSettings. Its callback moves onto the view
 * thread through InvokeIfNeeded and then either starts a license transaction or navigates
 * elsewhere. The transaction reports through a completed event: on failure the handler logs by
 * maintenance code and shows an ErrorViewModel, and on success it commits Owner.Context and picks
 * the next page. Owner.Context carries the process type, the current product and the last
 * activation method from page to page.
 */
namespace Obtato.YmActivate.Wizard.ViewModel
{
    using System;

    using Obtato.YmActivate.Mvvm;
    using Obtato.YmActivate.Wizard.ExtensionMethods;
    using Obtato.YmActivate.Wizard.Utility;
    using Obtato.IxroTo.BizLogic.Activation;
    using Obtato.IxroTo.BizLogic.Client;
    using Obtato.IxroTo.Log;
    using Obtato.YmWorkflow.Transaction;

    /// <summary>
    /// オンライン認証（オンライン解除）ページのモデルです。
    /// </summary>
    public class OnlineActivationViewModel : ContentPageViewModelBase
    {
        /// <summary>
        /// Stays null until OnSetup runs InitializeCommands, so ExecuteCommand returns null before
        /// setup.
        /// </summary>
        private RelayCommand _executeCommand;

        /// <summary>
        /// 新しいインスタンスを作成します。
        /// </summary>
        public OnlineActivationViewModel()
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

            logger.Info(new MaintenanceCode(13100, 5), "画面を初期化します。");

            // Runs after base.OnSetup, so activation versus deactivation is decided during setup
            // and not in the constructor.
            this.InitializeCommands();
        }

        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            // The direction is fixed once per setup: true builds an activating command, false a
            // deactivating one, and the page does not switch afterwards.
            if (IsActivation)
            {
                _executeCommand = NewCommand(
                    () =>
                    {
                        Activate();
                    });
            }
            else
            {
                _executeCommand = NewCommand(
                    () =>
                    {
                        Deactivate();
                    });
            }
        }
        #region Command

        /// <summary>
        /// 認証（解除）要求処理を開始するコマンドを取得します。
        /// </summary>
        public RelayCommand ExecuteCommand
        {
            get { return _executeCommand; }
        }

        #endregion

        #region Method for command

        /// <summary>
        /// オンライン認証を実行します。
        /// </summary>
        private void Activate()
        {
            // Only starts the check; the answer arrives later in CanOnlineActivation_CallBack,
            // which dispatches through InvokeIfNeeded because it may be called off the view's
            // thread.
            ClientInfo.Instance.NetworkSettings.AsyncOnlineCheck(this.CanOnlineActivation_CallBack); //ネット接続の状態を確認する）
        }

        /// <summary>
        /// オンライン認証が実行可能か確認後のコールバック
        /// </summary>
        /// <param name="isOnline">オンライン認証実施時はTrue</param>
        private void CanOnlineActivation_CallBack(bool isOnline)
        {
            // The work is wrapped in an Action so that navigation and context changes run on the
            // view's thread through InvokeIfNeeded.
            var action = new Action(() =>
            {
                if (isOnline)
                {
                    this.ExecuteActivation();
                }
                else
                {
                    // Being offline during an automatic activation turns it into an ordinary
                    // Activation marked as coming from Auto, with IsAutoActivationOffline set to
                    // true; the server-error path in Activate_Completed sets that flag to false
                    // instead.
                    if (this.Owner.Context.Type == ProcessType.AutoActivation)
                    {
                        // 自動認証失敗。
                        logger.Warn(new MaintenanceCode(13025, 1), "自動認証に失敗しました。");

                        this.Owner.Context.Type = ProcessType.Activation;
                        this.Owner.Context.LastActivationMethod = ActivationMethod.Auto;
                        this.Owner.Context.IsAutoActivationOffline = true;

                        this.Navigate(new InputActivationInfoViewModel());
                    }
                    else
                    {
                        // A manual activation with no connection sends the user to the environment
                        // confirmation page and does not change the context.
                        this.Navigate(new EnvironmentConfirmationViewModel());
                    }
                }
            });

            this.Owner.View.InvokeIfNeeded(action);
        }

        /// <summary>
        /// 認証（解除）要求処理を実行します。
        /// </summary>
        private void ExecuteActivation()
        {
            // The transaction works on Owner.Context.CurrentProduct and reports only through the
            // completed event.
            LicenseActivate activate = new LicenseActivate(ClientInfo.Instance.NetworkSettings);
            // The handler is attached before AsyncExecuteTransaction starts, so a completion
            // raised at any point after that call reaches Activate_Completed.
            activate.LicenseActivateCompleted += this.Activate_Completed;
            activate.AsyncExecuteTransaction(this.Owner.Context.CurrentProduct);
        }

        /// <summary>
        /// 認証処理が終了した時のイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの送信元オブジェクト。</param>
        /// <param name="e">イベント データを格納している System.EventArgs。</param>
        private void Activate_Completed(object sender, LicenseRequestCompletedEventArgs e)
        {
            //購入コードがありませんダイアログを出した場合はtrueとなる
            bool isOpenedDlg = false;

            if (e.HasError)
            {
                // A failed automatic activation skips the error page and falls back to manual
                // input; IsAutoActivationOffline is false here because the connectivity check had
                // passed.
                if (this.Owner.Context.Type == ProcessType.AutoActivation)
                {
                    // 自動認証失敗。
                    logger.Warn(new MaintenanceCode(13025, 2), "自動認証に失敗しました。");
                    this.Owner.Context.Type = ProcessType.Activation;
                    this.Owner.Context.LastActivationMethod = ActivationMethod.Auto;
                    this.Owner.Context.IsAutoActivationOffline = false;
                    this.Navigate(new InputActivationInfoViewModel());
                    return;
                }

                // Chooses only the log entry: 13027/8 with an inner exception logs that exception,
                // 13029/1 also sets isOpenedDlg, any other 13029 sub code gets its own message,
                // and everything else logs a generic failure.
                if ((e.Error.MaintenanceCode.MainCode == 13027) && (e.Error.MaintenanceCode.SubCode == 8) && (e.Error.InnerException != null))
                {
                    logger.Error(e.Error.MaintenanceCode, "オンライン認証に失敗しました。", e.Error.InnerException);
                }
                else if (e.Error.MaintenanceCode.MainCode == 13029)
                {
                    if (e.Error.MaintenanceCode.SubCode == 1)
                    {
                        logger.Error(e.Error.MaintenanceCode, "購入履歴を確認できませんでした。");
                        isOpenedDlg = true;
                    }
                    else
                    {
                        logger.Error(e.Error.MaintenanceCode, "ライセンス認証処理でエラーが発生しました。");
                    }
                }
                else
                {
                    logger.Error(e.Error.MaintenanceCode, "オンライン認証に失敗しました。");
                }

                // The transaction's FrameMessage becomes the heading and its Message the detail;
                // Deactivate_Completed builds its error page the same way.
                ErrorViewModel error = new ErrorViewModel(false);
                error.Message = e.Error.FrameMessage;
                error.DetailedMessage = e.Error.Message;

                // With IsShowContact the supplemental remarks are the plain ones; otherwise they
                // are derived from the detailed message.
                if (e.Error.IsShowContact)
                {
                    error.ExtraSpace = Formula.GetCCSupplementalRemarks();
                }
                else
                {
                    error.ExtraSpace = Formula.GetCCSupplementalRemarks(error.DetailedMessage);
                }

                // The license panel is shown only when the error is a LicenseCountOverException.
                error.LicensePanelVisible = e.Error is LicenseCountOverException;


                // Runs after the IsShowContact branch, so for 13029/1 this link replaces whatever
                // ExtraSpace was set above.
                if (isOpenedDlg == true)
                {
                    error.ExtraSpace = Formula.GetBuyingHistoryNothingLink();
                }

                if (this.IsStandalone)
                {
                    // 単独製品の場合は「認証選択へ」を有効にする。
                    error.NavigateSelectPanelVisible = true;
                }

                this.Navigate(error);
            }
            else
            {
                if (this.Owner.Context.Type == ProcessType.AutoActivation)
                {
                    // 自動認証成功。
                    logger.Info(new MaintenanceCode(13024), "自動認証に成功しました。");
                }

                // Commit comes before navigation, so the completion page sees a context already
                // committed as Online; a successful automatic activation is also committed as
                // Online.
                this.Owner.Context.Commit(ActivationMethod.Online);
                this.Navigate(new ActivationCompletionViewModel());
            }
        }

        /// <summary>
        /// オンライン解除を実行します。
        /// </summary>
        private void Deactivate()
        {
            // Same connectivity check as Activate, routed to the deactivation callback.
            ClientInfo.Instance.NetworkSettings.AsyncOnlineCheck(this.CanOnlineDeactivation_CallBack); //ネット接続の状態を確認する）
        }

        /// <summary>
        /// オンライン解除が実行可能か確認後のコールバック
        /// </summary>
        /// <param name="isOnline">オンライン認証実施時はTrue</param>
        private void CanOnlineDeactivation_CallBack(bool isOnline)
        {
            // Deactivation has no automatic fallback: being offline always leads to the
            // environment confirmation page.
            var action = new Action(() =>
                {
                    if (isOnline)
                    {
                        this.ExecuteDeactivation();
                    }
                    else
                    {
                        this.Navigate(new EnvironmentConfirmationViewModel());
                    }
                });

            this.Owner.View.InvokeIfNeeded(action);
        }

        /// <summary>
        /// 解除処理を実行します。
        /// </summary>
        private void ExecuteDeactivation()
        {
            //コールバック時にViewModelを操作するため、Completedイベントのディスパッチした後で呼び出される
            LicenseDeactivate activate = new LicenseDeactivate(ClientInfo.Instance.NetworkSettings);
            // Subscribed before the transaction starts, as in ExecuteActivation.
            activate.LicenseDeactivateCompleted += this.Deactivate_Completed;
            activate.AsyncExecuteTransaction(this.Owner.Context.CurrentProduct);
        }

        /// <summary>
        /// 解除処理が終了した時のイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの送信元オブジェクト。</param>
        /// <param name="e">イベント データを格納しているSystem.EventArgs。</param>
        private void Deactivate_Completed(object sender, LicenseRequestCompletedEventArgs e)
        {
            // Every failure shows the error page and returns without committing; unlike activation
            // there is no 13029 handling and no license panel.
            if (e.HasError)
            {
                logger.Error(e.Error.MaintenanceCode, "オンライン認証解除に失敗しました。");

                ErrorViewModel error = new ErrorViewModel(false);
                error.Message = e.Error.FrameMessage;
                error.DetailedMessage = e.Error.Message;

                if (e.Error.IsShowContact)
                {
                    error.ExtraSpace = Formula.GetCCSupplementalRemarks();
                }
                else
                {
                    error.ExtraSpace = Formula.GetCCSupplementalRemarks(error.DetailedMessage);
                }

                if (this.IsStandalone)
                {
                    // 単独製品の場合は「認証選択へ」を有効にする。
                    error.NavigateSelectPanelVisible = true;
                }

                this.Navigate(error);
                return;
            }

            // Success commits with ActivationMethod.Online for deactivation too, before the next
            // page is chosen.
            this.Owner.Context.Commit(ActivationMethod.Online);

            // A ChangingDeactivation, which StartUpgradeViewModel sets, continues to the input
            // page to activate again; any other type ends at the completion page.
            if (this.Owner.Context.Type == ProcessType.ChangingDeactivation)
            {
                this.Navigate(new InputActivationInfoViewModel());
            }
            else
            {
                this.Navigate(new ActivationCompletionViewModel());
            }
        }
        #endregion
    }
}
