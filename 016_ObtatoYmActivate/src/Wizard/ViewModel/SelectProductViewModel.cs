/*
 * First wizard page: it lists the installed products and, by each product's status, routes the
 * chosen one to deactivation, to resuming deactivation or to activation. Products are loaded
 * synchronously in the constructor through ProductItemLoader, while the list is handed to the
 * shared context only in OnSetup, and the bound ProductItems property reads the context's view
 * collection. Selecting a product stores it in the context together with the process type before
 * navigating. Help links open in the browser, and closing is delegated to the owner window's
 * command.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Obtato.YmActivate.Mvvm;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.Log;
using Obtato.YmActivate.Wizard.Utility;
using System;
using System.Collections.Generic;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class SelectProductViewModel : ContentPageViewModelBase
    {
        ProductItemLoader loader;
        private Dictionary<string, ProductLoadError> _stackMessages = new Dictionary<string, ProductLoadError>();
        ObservableCollection<ProductItem> _productItems = new ObservableCollection<ProductItem>();
        bool _existProduct = true;  //起動できる製品があるかどうか

        #region Constructor

        public SelectProductViewModel()
        {
            InitializeCommands();
            // Products are loaded before Owner is set, so constructing this page runs
            // ProductItemLoader.Load, which calls StartupProduct for each module and may show
            // dialogs.
            InitializeProducts();

            if ( IsInDesignMode )
            {
            }
        }

        #endregion // Constructor

        #region Commands

        RelayCommand _licenseHelpCommand;
        RelayCommand _securityHelpCommand;
        RelayCommand<ProductItem> _selectProductCommand;

        void InitializeCommands()
        {
            _licenseHelpCommand = NewCommand(() => ShowLicenseHelp());
            _securityHelpCommand = NewCommand(() => ShowSecurityHelp());
            _selectProductCommand = NewCommand<ProductItem>((p) => SelectProduct(p),new MaintenanceCode(13003, 1), "(ユーザー操作)製品が選択されました。");
        }

        /// <summary>
        /// 画面上で製品情報をロードします。
        /// </summary>
        private void InitializeProducts()
        {
            // A fresh loader is created on each call; ExistProduct turns false when nothing loaded
            // and is never set back to true here.
            _productItems.Clear();
            _stackMessages.Clear();
            loader = new ProductItemLoader();
            loader.Load();

            if(loader.ProductItems.Count == 0)
            {
                ExistProduct = false;
            }

            // Copies the per-module errors keyed by ExePath; the dictionary was cleared just
            // above, so keys cannot collide.
            foreach (KeyValuePair<string, ProductLoadError> pair in loader.StackMessages)
            {
                _stackMessages.Add(pair.Key, pair.Value);
            }
        }

        ///<summary>
        ///画面データ初期化処理
        ///</summary>
        protected override void OnSetup()
        {
            base.OnSetup();
            logger.Info(new MaintenanceCode( 13100, 1), "画面を初期化します。");

            // Owner is needed here, so the loaded items are passed to the context only at setup,
            // not in the constructor.
            Owner.Context.InitializeProductItems(loader.ProductItems);
        }

        /// <summary>
        /// 「お客様登録と「使用許諾契約書」について
        /// </summary>
        public RelayCommand LicenseHelpCommand
        {
            get { return _licenseHelpCommand; }
        }

        void ShowLicenseHelp()
        {
            Browser.Open(Obtato.YmActivate.Properties.Resources.Url_License1);
        }

        /// <summary>
        /// 「個人情報保護について」
        /// </summary>
        public RelayCommand SecurityHelpCommand
        {
            get { return _securityHelpCommand; }
        }

        void ShowSecurityHelp()
        {
            Browser.Open(Obtato.YmActivate.Properties.Resources.Url_Security);
        }

        /// <summary>
        /// 「画面を閉じる」
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                // Reuses the main window's command, so closing from this page follows the same
                // logging and close path; Owner must be set before the binding reads it.
                return Owner.CloseCommand;
            }
        }

        /// <summary>
        /// 製品をクリックした時
        /// </summary>
        public RelayCommand<ProductItem> SelectProductCommand
        {
            get { return _selectProductCommand; }
        }

        void SelectProduct(ProductItem p)
        {
            // The product is stored before the switch, so it stays in the context even for a
            // status that leads to no page.
            Owner.Context.CurrentProduct = p.Product;
            Owner.Context.ErrorProductVisible = false; //前のエラー結果がある可能性があるので
            switch (p.Status)
            {
                //完了状態
                case ActivateStatus.Authenticated:          //認証済み
                case ActivateStatus.UnregistedAnswerd:      //未登録(回答済み)
                case ActivateStatus.Registed:               //登録済み
                case ActivateStatus.RegistedAnswerd:        //登録済み(回答済み)
                    Owner.Context.Type = ProcessType.Deactivation;
                    Navigate(new StartDeactivationViewModel());
                    return;
                //途中状態
                case ActivateStatus.Deactivating:           //解除中
                    Owner.Context.Type = ProcessType.Deactivation;
                    Navigate(new SelectDeactivatingViewModel());    //画面遷移
                    return;
                //未完了状態
                case ActivateStatus.Inauthenticated:        //未認証
                case ActivateStatus.LoseCheck:              //認証失敗		
                case ActivateStatus.LoseAuthentication:     //認証不正
                case ActivateStatus.Timelag:                //時差
                    Owner.Context.Type = ProcessType.Activation;
                    Navigate(new InputActivationInfoViewModel());
                    return;
                // Unknown, Unauthenticated and any other status end here without navigating,
                // although ProductItem shows the complete badge for Unknown.
                default:                                    //ありえないが、一応とっておく
                    return;
            }
        }

        #endregion // Commands

        #region ProductItems

        public ObservableCollection<ProductItem> ProductItems
        {
            // Reads the collection kept by the shared context, which OnSetup fills from the
            // loader's items.
            get { return Owner.Context.ViewProductItems; }
        }

        public bool ExistProduct
        {
            get 
            {
                return _existProduct; 
            }
            set
            {
                if (_existProduct != value)
                {
                    _existProduct = value;
                    this.OnPropertyChanged(() => ExistProduct);
                }
            }
        }

        /// <summary>
        /// Read-only view of the context value; no change notification is raised from here.
        /// </summary>
        public bool ExistMultiVersionProduct
        {
            get 
            {
                return Owner.Context.ExistMultiVersionProduct; 
            }
        }

        /// <summary>
        /// The value lives in the shared context, so it lasts as long as that context does;
        /// PropertyChanged is raised only on a real change.
        /// </summary>
        public bool AllProductVisible
        {
            get
            {
                return Owner.Context.AllProductVisible;
            }
            set
            {
                if(Owner.Context.AllProductVisible != value)
                {
                    Owner.Context.AllProductVisible = value;
                    this.OnPropertyChanged(() => AllProductVisible);
                }
            }
        }

        #endregion // ProductItems
    }
}
