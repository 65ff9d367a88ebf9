/*
 * Backs the deactivation start page, where the user picks a product from the list in Owner.Context
 * and then deactivates it, changes its license or aborts. OnSetup builds the four commands and
 * computes CanUpgrade from the current product. SelectProduct stores the chosen product as
 * Owner.Context.CurrentProduct and then uses its activation status to stay on this page as a
 * Deactivation or move to another page. Deactivate either calls UnregistObtatoRegNo and finishes,
 * or hands off to telephone or online deactivation depending on the last activation method.
 * Several properties read and write Owner.Context directly, so this state is shared with the other
 * wizard pages.
 */
namespace Obtato.YmActivate.Wizard.ViewModel
{
    using System;
    using System.Collections.ObjectModel;

    using Obtato.YmActivate.Mvvm;
    using Obtato.IxroTo.BizLogic.Activation;
    using Obtato.IxroTo.BizLogic.ProductApp;
    using Obtato.IxroTo.Log;
    using System.Windows;

    /// <summary>
    /// 解除開始のページのモデルです。
    /// </summary>
    public class StartDeactivationViewModel : ContentPageViewModelBase
    {
        private RelayCommand _abortCommand;        
        private RelayCommand _deactivateCommand;
        private RelayCommand _upgradeCommand;
        private RelayCommand<ProductInfo> _selectProductCommand;

        /// <summary>
        /// Backing field for CanUpgrade; false until InitializeViewState runs.
        /// </summary>
        private bool _canUpgrade;

        /// <summary>
        /// 新しいインスタンスを作成します。
        /// </summary>
        public StartDeactivationViewModel()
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

            logger.Info(new MaintenanceCode(13100, 11), "画面を初期化します。");

            this.InitializeCommands();
            // InitializeViewState dereferences CurrentProduct, its ModuleDefInfo and
            // GradeDefInfoList, so all three must be non-null when setup runs.
            this.InitializeViewState();
        }

        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            _abortCommand = NewCommand(
               () =>
               {
                   AbortActivationProcess();
               }, new MaintenanceCode(13018, 3), "(ユーザー操作)解除を中止するが押下されました。");

            _selectProductCommand = this.NewCommand<ProductInfo>(
               (p) =>
               {
                   SelectProduct(p);
               }, new MaintenanceCode(13003, 3), "(ユーザー操作)製品が選択されました。");

            _deactivateCommand = NewCommand(
                () =>
                {
                    Deactivate();
                }, new MaintenanceCode(13016, 1), "(ユーザー操作)解除するが押下されました。");

            _upgradeCommand = NewCommand(
                () =>
                {
                    Upgrade();
                }, new MaintenanceCode(13017), "(ユーザー操作)ライセンスを変更するが押下されました。");
        }

        /// <summary>
        /// 画面の状態を初期化します。
        /// </summary>
        private void InitializeViewState()
        {
            // Upgrade is offered only when the product defines at least two grades: a count of 1
            // gives false, 2 or more gives true.
            this.CanUpgrade = 2 <= this.Owner.Context.CurrentProduct.ModuleDefInfo.GradeDefInfoList.Count;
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
            ShowConfirmCancelDialog();
        }

        public RelayCommand DeactivateCommand
        {
            get { return _deactivateCommand; }
        }

        private void Deactivate()
        {
            ActivateStatus status = this.Owner.Context.CurrentProduct.GetActivateStatus();
            // Only Activated and CountingDown take this path; the product's UnregistObtatoRegNo is
            // called and the wizard goes straight to the completion page with no online or
            // telephone step.
            if (status == ActivateStatus.Activated || status == ActivateStatus.CountingDown)
            {
                this.Owner.Context.CurrentProduct.UnregistObtatoRegNo();
                this.Navigate(new ActivationCompletionViewModel());
            }
            else
            {
                // Any other status goes through a deactivation page: Telephone as the last method
                // leads to the telephone page, and every other method, including None, leads to
                // the online page.
                if (this.Owner.Context.LastActivationMethod == ActivationMethod.Telephone)
                {
                    // 電話認証を選択している場合だけ仮登録だった場合は電話認証へ
                    this.Owner.Context.LastActivationMethod = ActivationMethod.None;
                    // LastActivationMethod was reset to None just above, so a later pass through
                    // this method goes to the online page instead.
                    this.Navigate(new TelephoneActivationViewModel());
                }
                else
                {
                    this.Navigate(new OnlineActivationViewModel());
                }
            }
        }

        public RelayCommand UpgradeCommand
        {
            get { return _upgradeCommand; }
        }

        private void Upgrade()
        {
            // ライセンス変更
            this.Navigate(new StartUpgradeViewModel());
        }

        public RelayCommand<ProductInfo> SelectProductCommand
        {
            get { return _selectProductCommand; }
        }

        private void SelectProduct(ProductInfo p)
        {
            // CurrentProduct is replaced before the status check, so every branch, including
            // default, leaves the chosen product as current.
            this.Owner.Context.CurrentProduct = p;

            // ここでの結果は CurrentProduct に格納する
            switch (p.GetActivateStatus())
            {
                // For these statuses the page stays put and InitializeViewState recomputes
                // CanUpgrade for the newly chosen product.
                case ActivateStatus.Activated:
                case ActivateStatus.CountingDown:
                case ActivateStatus.PackageDeactivated:
                case ActivateStatus.ExtensionDeactivated:
                    //新認証の「解除＋変更」は過去に解除の履歴がなければ表示してはいけないが、
                    //過去ログファイルから判断するのに時間がかかるため一般製品選択で処理しない。
                    this.Owner.Context.Type = ProcessType.Deactivation;
                    this.InitializeViewState();
                    break;

                // An expired trial is also a Deactivation, but it moves on to
                // SelectDeactivatingViewModel instead of staying here.
                case ActivateStatus.CountingDownTrial:
                    //使用期限切れの試用版でセットアッププログラムから起動した場合
                    this.Owner.Context.Type = ProcessType.Deactivation;
                    this.Navigate(new SelectDeactivatingViewModel());
                    break;

                // Products not in an activated state switch the process to Activation and go to
                // the input page.
                case ActivateStatus.UnActivated:
                case ActivateStatus.CountingDownUnRegNoCompleted:
                case ActivateStatus.Terminated:
                case ActivateStatus.Failed:
                    this.Owner.Context.Type = ProcessType.Activation;
                    this.Navigate(new InputActivationInfoViewModel());
                    break;

                // Any other status changes only CurrentProduct, leaving Type and the current page
                // as they were.
                default:
                    break;
            }
        }

        public ObservableCollection<ProductItem> ProductItems
        {
            get
            {
                // Returns the collection held in Owner.Context itself, so changes made to it
                // elsewhere show up here.
                return this.Owner.Context.ViewProductItems;
            }
        }

        /// <summary>
        /// 同一製品で複数個選択した製品があるか？
        /// </summary>
        public bool ExistMultiVersionProduct
        {
            get
            {
                return this.Owner.Context.ExistMultiVersionProduct;
            }
        }

        public bool AllProductVisible
        {
            get
            {
                return this.Owner.Context.AllProductVisible;
            }
            set
            {
                // Writes go straight to Owner.Context, and change notification is raised only when
                // the value actually differs.
                if (this.Owner.Context.AllProductVisible != value)
                {
                    this.Owner.Context.AllProductVisible = value;
                    OnPropertyChanged(() => AllProductVisible);
                }
            }
        }

        public bool CanUpgrade
        {
            get
            {
                return _canUpgrade;
            }
            set
            {
                // Notifies only on a real change, so recomputing the same value after a product
                // switch raises no event.
                if (_canUpgrade != value)
                {
                    _canUpgrade = value;
                    OnPropertyChanged(() => CanUpgrade);
                }
            }
        }

        #endregion
    }
}
