/*
 * Holds the view state for one opened product. It wires the launcher and tool-menu view models it
 * is given into a newly built information area, and it sets which launcher item is selected. It
 * also keeps the information area's product IDs in step with the chosen product. The constructor
 * subscribes to the area's login, product-registration and my-page requests, forwards each to the
 * main window view model, and then calls ChangeProduct once. ChangeProduct maps the product code
 * to its licensed code, stores both on the area and runs Refresh, which raises Refreshing before
 * the area's own refresh and Refreshed after it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.ViewModel;
using Obtato.MessageCenter.Client.ViewModel.Home;
using Obtato.MessageCenter.Client.ViewModel.Selector;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// プロダクト表示情報制御クラス
    /// </summary>
    class OpenProductViewModel : INotifyPropertyChanged
    {
        #region フィールド

        private ItemsSelector selectProductData;

        #endregion

        #region プロパティ名

        // 各プロダクトのメイン画面のランチャー画面制御
        public ProductLauncherViewModel ProductLauncherViewModel { get; private set; }

        // 各プロダクトのメイン画面のサイドメニュー画面制御
        public ProductToolMenuViewModel ProductToolMenuViewModel { get; private set; }

        // プロダクト情報表示領域
        public ObtatoInformationAreaViewModel InformationAreaViewModel { get; private set; }

        // 共通モジュールファイル情報
        public CommonModuleData CommonModuleData{ get; private set; }

	    // プロダクト情報
	    public ProductTabData ProductData{ get; set; }

        // メインViewModel
        protected InformationWindowViewModel MainViewModel { get; set; }


	    #endregion

        #region プロパティ

        /// <summary>
        /// Bound command whose string parameter goes unchanged to the main view model's
        /// OpenMyPageUrl; a null parameter reaches it as null.
        /// </summary>
        public DelegateCommand<string> MypageCommand { get; private set; }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// メインのコンストラクタ
        /// </summary>
        /// <param name="mainViewModel"></param>
        /// <param name="productData"></param>
        /// <param name="productLauncherViewModel"></param>
        /// <param name="productToolMenuViewModel"></param>
        /// <param name="commonModuleData"></param>
        /// <param name="obtatoMessageModel"></param>
        /// <param name="myPageMessageModel"></param>
        public OpenProductViewModel(
            InformationWindowViewModel mainViewModel,
            ProductTabData productData,
            int? productID,
            ProductLauncherViewModel productLauncherViewModel,
            ProductToolMenuViewModel productToolMenuViewModel,
            CommonModuleData commonModuleData,
            ObtatoMessageModel obtatoMessageModel,
            MyPageMessageModel myPageMessageModel
            )
        {
            // MainViewModel must be set first, because it is handed to the information area below
            // and every forwarded request goes through it.
            this.MainViewModel = mainViewModel;

            // productID must have a value here: .Value is read for each item compared, so a null
            // productID throws InvalidOperationException whenever Items is not empty; an empty
            // Items or no matching Code leaves SelectedItem null.
            this.SelectProductData = new ItemsSelector();

            // フォームを開いた時に選択された商品を選択状態にする。
            this.SelectProductData.SelectedItem =
                productData
                .Items
                .FirstOrDefault<LauncherInfo>(i => i.Code == productID.Value);

            this.ProductData = productData;
            this.ProductLauncherViewModel = productLauncherViewModel;
            this.ProductToolMenuViewModel = productToolMenuViewModel;
            this.CommonModuleData = commonModuleData;

            // The area is given the launcher and tool-menu view models and product data stored
            // above, along with the product ID it starts from.
            this.InformationAreaViewModel = new ObtatoInformationAreaViewModel(
                productLauncherViewModel, productToolMenuViewModel, productData,
                obtatoMessageModel, myPageMessageModel, MainViewModel,
                productID);

            // The subscriptions are made before ChangeProduct runs, so a request the area raises
            // during the first refresh already reaches the handlers below.
            this.InformationAreaViewModel.LoginRequest += new EventHandler(InformationAreaViewModel_LoginRequest);
            this.InformationAreaViewModel.ProductRegisterRequest += new EventHandler<ProductIdEventArgs>(InformationAreaViewModel_ProductRegisterRequest);
            this.InformationAreaViewModel.MyPageMessageRequest += new EventHandler<UrlEventArgs>(InformationAreaViewModel_MyPageMessageRequest);

            this.MypageCommand = new DelegateCommand<string>(MyPageCommand_Execute);

            // This call runs last because ChangeProduct reads ProductData and writes to
            // InformationAreaViewModel, both assigned above; no outside handler can be attached to
            // Refreshing or Refreshed yet, so this first refresh raises them to no one.
            ChangeProduct(productID);
        }

        /// <summary>
        /// マイページのお知らせリストの「▽もっと見る▽」 or 「▲とじる▲」を押下した時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void InformationAreaViewModel_MyPageMessageRequest(object sender, UrlEventArgs e)
        {
            // e.Url is passed through unchanged; what to open for it is decided by OpenMyPageUrl.
            MainViewModel.OpenMyPageUrl(e.Url);
        }

        void InformationAreaViewModel_ProductRegisterRequest(object sender, ProductIdEventArgs e)
        {
            // Forwards the product ID carried by the event args to the main view model's
            // registration page.
            MainViewModel.ShowProductRegisterPage(e.ProductId);
        }

        void InformationAreaViewModel_LoginRequest(object sender, EventArgs e)
        {
            // A login request from the area runs the LoginLogoutCommand exposed by the main view
            // model's ConfigMenuViewModel.
            this.MainViewModel.ConfigMenuViewModel.LoginLogoutCommand.Execute();
        }

        /// <summary>
        /// マイページ情報表示
        /// </summary>
        /// <param name="url"></param>
        private void MyPageCommand_Execute(string url = null)
        {
            // Same path as the my-page request handler above: the URL, null included, goes
            // straight to OpenMyPageUrl.
            MainViewModel.OpenMyPageUrl(url);
        }
        #endregion

        #region Refreshメソッドイベント
        /// <summary>
        /// 最新情報取得直後に発生するイベント
        /// </summary>
        public event EventHandler Refreshed;
        /// <summary>
        /// Raised by Refresh before the information area is refreshed, paired with Refreshed
        /// afterwards.
        /// </summary>
        public event EventHandler Refreshing;

        /// <summary>
        /// 最新情報を取得した直後のイベントを発生させます
        /// </summary>
        private void OnRefreshed()
        {
            if (Refreshed != null)
                Refreshed(this, EventArgs.Empty);
        }

        /// <summary>
        /// 最新情報を取得する直前に発生するイベント
        /// </summary>
        private void OnRefreshing()
        {
            if (Refreshing != null)
                Refreshing(this, EventArgs.Empty);
        }

        #endregion


        #region Refreshメソッド

        /// <summary>
        /// 情報表示領域を更新し、最新情報を取得します
        /// </summary>
        public void Refresh()
        {
            // Refreshed is raised only if the area's Refresh returns normally; an exception leaves
            // listeners with Refreshing but no Refreshed.
            OnRefreshing();

            //プロダクトコンボが変更された事をtweetさせる
            this.InformationAreaViewModel.Refresh();

            OnRefreshed();
        }

        #endregion 

        #region プロダクト変更

        /// <summary>
        /// 商品が変更された場合の処理
        /// </summary>
        /// <param name="selectedProductCode"></param>
        public void ChangeProduct(int? selectedProductCode)
        {
            // This starts as the selected code, so a product with no license entry uses the same
            // ID for both properties. Example: with an entry of Code 12 and LicensedCode 30,
            // selecting 12 gives ProductId 12 and LicensedProductId 30, while selecting 15 with no
            // entry gives 15 for both.
            int? licencedProductId = selectedProductCode;
            // Only the first entry whose Code equals the selected code counts.
            ProductLicenseInfo ii = ProductData.ProductLicenseInfo
                .Where(i => i.Code == selectedProductCode)
                .FirstOrDefault<ProductLicenseInfo>();

            if (ii != null)
            {
                // ライセンスのプロダクトIDを探し、MCのプロダクトIDに置き換える
                licencedProductId = ii.LicensedCode;
            }

            // プロダクトIDをセット
            this.InformationAreaViewModel.ProductId = selectedProductCode;
            // Both IDs are set before the Refresh below, so the refreshed area sees the new pair.
            this.InformationAreaViewModel.LicensedProductId = licencedProductId;

            // プロダクトが変わると、ツールメニュー・ランチャーの情報が変わるので更新
            this.Refresh();
            
        }

       #endregion


        #region プロパティ

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same selector is
        /// assigned again.
        /// </summary>
        public ItemsSelector SelectProductData
        {
            get { return selectProductData; }
            set
            {
                this.selectProductData = value;
                this.OnPropertyChanged("SelectProductData");
            }
        

        }



        #endregion
        #region INotifyPropertyChanged メンバー

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when anyone is subscribed; in this class only
        /// SelectProductData's setter calls it.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion



    }
}
