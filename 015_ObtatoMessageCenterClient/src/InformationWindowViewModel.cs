/*
 * The main window's view model, and the place where the message center's parts are created and
 * started: the product data with its tab-selection receiver, the home, product, shared-data,
 * service and online views, the background senders (operation history, read marks), the login
 * suggestion watch, and the refresher that the message-update schedule drives. A refresh reloads
 * the products, downloads the centre data of each installed product through its startup module,
 * and updates the delivery and portal messages and the home view.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;
    using Obtato.CommonApp.CCProxy.Communication.ExternalExecute.Common;
    using Obtato.MessageCenter.Client.Center;
    using Obtato.MessageCenter.Client.Center.Proxy;
    using Obtato.MessageCenter.Client.Files;
    using Obtato.MessageCenter.Client.Log;
    using Obtato.MessageCenter.Client.Log.Send;
    using Obtato.MessageCenter.Client.Model;
    using Obtato.MessageCenter.Client.Model.Launcher;
    using Obtato.MessageCenter.Client.Plugin;
    using Obtato.MessageCenter.Client.Schedule;
    using Obtato.MessageCenter.Client.ViewModel;
    using Obtato.MessageCenter.Client.ViewModel.Home;
    using Obtato.MessageCenter.Client.ViewModel.Selector;
    using Obtato.MessageCenter.Common;
    using Obtato.MessageCenter.Plugin;

    /// <summary>
    /// Owns every part its constructor creates and exposes most of them as read-only properties for
    /// bindings and for the view models that receive this object; the refresh work lives in the
    /// private Refresh and DownloadCenterData below.
    /// </summary>
    internal class InformationWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs IsOpenDataOpened; set by the shared-data command and by Search when a data
        /// candidate is picked.
        /// </summary>
        private bool isOpenDataOpened;

        private OpenProductViewModel openProductViewModel;

        /// <summary>
        /// Stays null until Plugins is set; Provider treats null as no plugins.
        /// </summary>
        private IPlugin[] plugins;

        /// <summary>
        /// Kept so that later login changes can be pushed to plugins; NotifyLoginToPlugins does
        /// nothing while it is null.
        /// </summary>
        private Tracker<object> provider;

        private TabSelectReciever tabSelectReciever;

        private BehaviorHistoryUpload behaviorHistoryUpload;

        /// <summary>
        /// Order matters: models are built before the view models that receive them, commands
        /// before the tab receiver that is handed them, and the background starts come last.
        /// </summary>
        public InformationWindowViewModel(Host host, StartupState startupState)
        {
            this.Host = host;
            this.UrlManager = new UrlManager();
            this.ShowWebWithAuth = new ShowWebWithAuth();
            this.CenterData = new CenterData();
            this.CenterDataViewModel = new CenterDataViewModel { CenterData = this.CenterData };
            this.BusyIndicatorViewModel = new BusyIndicatorViewModel(this.CenterData);
            this.MessageModel = new ObtatoMessageModel();
            this.MyPageMessageModel = new MyPageMessageModel();

            this.CommonModuleData = new CommonModuleData();
            // The lambda reads Host.WindowManager only when it runs; it cannot be read here,
            // because Host creates its window manager after this constructor returns.
            this.ProductTabData = new ProductTabData(() => this.Host.WindowManager.Window.ProductTab.IsSelected = true);
            this.ProductTabSelector = new ItemsSelector<LauncherInfo>();

            this.ConfigMenuViewModel = new ConfigMenuViewModel(this);
            this.ProductLauncherViewModel = new ProductLauncherViewModel(this);
            this.ProductToolMenuViewModel = new ProductToolMenuViewModel(this);
            this.OnlineStatusViewModel = new OnlineStatusViewModel(this);
            this.AEServiceViewModel = new AEServiceViewModel(this);
            this.OnlineServiceViewModel = new OnlineServiceViewModel(this);
            this.OpenDataViewModel = new OpenDataViewModel();
            this.OpenDataViewModel.ShowMainWindow = () => this.Host.WindowManager.ShowWindow();
            this.HomeViewModel = new HomeViewModel(this, this.ProductTabData, this.ProductLauncherViewModel, this.ProductToolMenuViewModel, this.MessageModel, this.MyPageMessageModel);

            this.OpenProductCommand = new DelegateCommand<object>(this.OpenProduct);
            this.SearchCommand = new DelegateCommand(this.Search);

            this.tabSelectReciever = new TabSelectReciever(this.ProductTabData);
            this.tabSelectReciever.SetOpenProductCommand(this.OpenProductCommand);
            // The parameter is ignored; the command only switches to the shared-data tab.
            this.tabSelectReciever.SetOpenDataCommand(new DelegateCommand<object>(o => this.IsOpenDataOpened = true));

            // Passes this class's Refresh as the work, so the refresher's schedule check and
            // single-run guard wrap every refresh.
            this.Refresher = new Refresher(new MessageUpdateScheduler(), this.Refresh);

            this.behaviorHistoryUpload = new BehaviorHistoryUpload();
            this.behaviorHistoryUpload.StartProcess();
            MessageReadSender.Singleton.Start();
            SuggestWatcher.Instance.Run(startupState);
            // The timer's first tick is immediate, so its automatic check and the manual refresh
            // queued next can overlap; the refresher drops whichever arrives while the other is
            // running.
            this.Refresher.Start();
            // Manual mode skips the schedule check, so startup attempts one refresh whatever the
            // schedule says.
            this.Refresher.AsyncRefresh(RefreshMode.Manual);
        }

        #region 構成要素

        public Host Host { get; private set; }

        public UrlManager UrlManager { get; private set; }

        /// <summary>
        /// ログインして Web ページを開く
        /// </summary>
        public ShowWebWithAuth ShowWebWithAuth { get; private set; }

        public Refresher Refresher { get; private set; }

        public CenterData CenterData { get; private set; }

        /// <summary>
        /// 情報配信サーバーのお知らせ・FAQ（取り直すと通知する）
        /// </summary>
        public CenterDataViewModel CenterDataViewModel { get; private set; }

        /// <summary>
        /// 情報配信サーバーから取得中かどうか
        /// </summary>
        public BusyIndicatorViewModel BusyIndicatorViewModel { get; private set; }

        public ObtatoMessageModel MessageModel { get; private set; }

        public MyPageMessageModel MyPageMessageModel { get; private set; }

        public CommonModuleData CommonModuleData { get; private set; }

        public ProductTabData ProductTabData { get; private set; }

        /// <summary>
        /// 選択中の製品タブ（ホームの場合は null）
        /// </summary>
        public ItemsSelector<LauncherInfo> ProductTabSelector { get; private set; }

        public ConfigMenuViewModel ConfigMenuViewModel { get; private set; }

        public ProductLauncherViewModel ProductLauncherViewModel { get; private set; }

        public ProductToolMenuViewModel ProductToolMenuViewModel { get; private set; }

        public OnlineStatusViewModel OnlineStatusViewModel { get; private set; }

        public AEServiceViewModel AEServiceViewModel { get; private set; }

        public OnlineServiceViewModel OnlineServiceViewModel { get; private set; }

        public OpenDataViewModel OpenDataViewModel { get; private set; }

        public HomeViewModel HomeViewModel { get; private set; }

        public OpenProductViewModel OpenProductViewModel
        {
            get { return this.openProductViewModel; }
            private set
            {
                this.openProductViewModel = value;
                this.OnPropertyChanged("OpenProductViewModel");
            }
        }

        #endregion

        #region 画面の状態

        /// <summary>
        /// 共有データのタブを開いているかどうか
        /// </summary>
        public bool IsOpenDataOpened
        {
            get { return this.isOpenDataOpened; }
            // Raises the change even when the value is unchanged, so setting true again still
            // notifies the view.
            set
            {
                this.isOpenDataOpened = value;
                this.OnPropertyChanged("IsOpenDataOpened");
            }
        }

        /// <summary>
        /// 子ダイアログを表示中かどうか
        /// </summary>
        public bool IsShowSubDialog { get; set; }

        /// <summary>
        /// 製品の起動直後で、ウィンドウをアクティブにしないかどうか
        /// </summary>
        public bool IsSkipWindowActive { get; set; }

        private string searchText;

        /// <summary>
        /// 検索の入力
        /// </summary>
        public string SearchText
        {
            get { return this.searchText; }
            // Also raises SearchCandidates, because that list is recomputed from this text on
            // every read.
            set
            {
                this.searchText = value;
                this.OnPropertyChanged("SearchText");
                this.OnPropertyChanged("SearchCandidates");
            }
        }

        /// <summary>
        /// 検索の候補：入力した語（FAQ の検索）と、名前か事業所に入力した語を含む共有データ
        /// </summary>
        public IEnumerable<SearchCandidate> SearchCandidates
        {
            get
            {
                // A null text behaves as empty: no typed-word candidate, and since every string
                // contains "", every shared-data item is listed; with "abc" the word comes first,
                // followed by items whose name or office contains "abc".
                var text = this.SearchText ?? string.Empty;
                var candidates = new List<SearchCandidate>();
                if (text.Length > 0)
                {
                    candidates.Add(new SearchCandidate(text));
                }

                // string.Contains is ordinal and case-sensitive, so "ABC" does not match "abc"; a
                // null name or office counts as empty.
                candidates.AddRange(this.OpenDataViewModel.ObtatoDriveDataViewModels
                    .Where(d => (d.DisplayDataName ?? string.Empty).Contains(text) || (d.DisplayOfficeName ?? string.Empty).Contains(text))
                    .Select(d => new SearchCandidate(d)));
                return candidates;
            }
        }

        /// <summary>
        /// 選択した検索の候補
        /// </summary>
        public SearchCandidate SelectedSearchCandidate { get; set; }

        #endregion

        #region コマンド

        /// <summary>
        /// 製品の画面を開く（引数: 製品コード）
        /// </summary>
        public DelegateCommand<object> OpenProductCommand { get; private set; }

        /// <summary>
        /// 選択した検索の候補（選択がなければ入力した語）を開く
        /// </summary>
        public DelegateCommand SearchCommand { get; private set; }

        #endregion

        #region プラグイン

        /// <summary>
        /// 読み込んだプラグイン
        /// </summary>
        public IPlugin[] Plugins
        {
            get { return this.plugins; }
            set
            {
                this.plugins = value;
                this.OnPropertyChanged("Plugins");
            }
        }

        /// <summary>
        /// プラグインへログイン情報を渡す通知元。設定するとプラグインを購読させて実行します。
        /// </summary>
        public Tracker<object> Provider
        {
            get { return this.provider; }
            // Plugins must be set before this: each plugin present now is subscribed and run, a
            // plugin set later is not, and setting this again subscribes and runs them all again.
            // The current login is then sent at once.
            set
            {
                this.provider = value;
                foreach (var plugin in this.plugins ?? new IPlugin[0])
                {
                    plugin.Subscribe(value);
                    plugin.Run();
                }

                this.NotifyLoginToPlugins();
            }
        }

        #endregion

        #region 操作

        /// <summary>
        /// フレームの画面の読み込みが終わったとき、ホーム画面を最新にします。
        /// </summary>
        public void NavigationFrameRegist()
        {
            this.HomeViewModel.Refresh();
        }

        /// <summary>
        /// ログインユーザーが変わったことをプラグインへ知らせ、ログインしていれば共有データのアップロード監視を始めます。
        /// </summary>
        public void UpdateLoginUserInfo()
        {
            this.NotifyLoginToPlugins();
            // Plugins are told in either state; the upload monitor is started only for a logged-in
            // user.
            if (AppModel.Singleton.IsLoggedIn)
            {
                this.OpenDataViewModel.StartUploadMonitor();
            }
        }

        /// <summary>
        /// マイページを開きます（ログイン中はログインして開く）。
        /// </summary>
        public void OpenMyPageUrl(string url)
        {
            // A null or empty URL opens nothing.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Logged in, the page opens with authentication against the main window's handle;
            // otherwise it opens plainly through ShowWebUtility with fixed maintenance numbers and
            // a resource message.
            if (AppModel.Singleton.IsLoggedIn)
            {
                this.ShowWebWithAuth.Execute(this.Host.WindowManager.WindowHandle, url, false);
            }
            else
            {
                ShowWebUtility.ShowWeb(url, 61405, 2001, Properties.Resources.L61405_2000);
            }
        }

        /// <summary>
        /// 製品の登録ページ（マイページ）を開きます。
        /// </summary>
        public void ShowProductRegisterPage(int? productId)
        {
            this.OpenMyPageUrl(this.UrlManager.MyPageURL);
        }

        #endregion

        #region 内部処理

        private void OpenProduct(object code)
        {
            // The as cast unboxes a boxed int and yields null for anything else; a string "12"
            // gives null, no item matches, and the method returns.
            int? productCode = code as int?;
            // A null Items list is treated as no products.
            var item = this.ProductTabData.Items == null ? null : this.ProductTabData.Items.FirstOrDefault(i => i.Code == productCode);
            if (item == null)
            {
                return;
            }

            // Each call builds a fresh view model for the product, shows the window and navigates
            // the frame to the product page.
            this.ProductTabSelector.SelectedItem = item;
            this.OpenProductViewModel = new OpenProductViewModel(this, this.ProductTabData, productCode, this.ProductLauncherViewModel, this.ProductToolMenuViewModel, this.CommonModuleData, this.MessageModel, this.MyPageMessageModel);
            this.Host.WindowManager.ShowWindow();
            this.Host.WindowManager.Window.InFrame.Navigate(new Uri("/src/OpenProductView.xaml", UriKind.Relative));

            // 選択し直すと、同じ製品でも製品のタブが前面に戻る(ClearContentsMenu)
            item.IsSelected = false;
            item.IsSelected = true;
        }

        private void Search()
        {
            // With nothing selected it falls back to the first candidate: the typed word if there
            // is one, otherwise the first matching data item; an empty list returns.
            var candidate = this.SelectedSearchCandidate ?? this.SearchCandidates.FirstOrDefault();
            if (candidate == null)
            {
                return;
            }

            if (candidate.IsData)
            {
                this.IsOpenDataOpened = true;
                this.OpenDataViewModel.ShowDataAndOpenDatail(candidate.Data);
            }
            else if (!string.IsNullOrEmpty(this.UrlManager.FAQSearchURL))
            {
                // The title is escaped before it is appended, so "a b&c" becomes "a%20b%26c"; with
                // no FAQ search URL a word search does nothing.
                ShowWebUtility.ShowWeb(this.UrlManager.FAQSearchURL + Uri.EscapeDataString(candidate.Title), 61405, 2001, Properties.Resources.L61405_2000);
            }
        }

        private void NotifyLoginToPlugins()
        {
            if (this.provider == null)
            {
                return;
            }

            var login = AppModel.Singleton.LoginInfo;
            // The token is null when there is no login info or token, so plugins then receive the
            // logged-in flag with a null token.
            this.provider.TrackExecute(new PapCommonInfo(AppModel.Singleton.IsLoggedIn, login != null && login.TokenInfo != null ? login.TokenInfo.AccessToken : null));
        }

        /// <summary>
        /// 製品、情報配信サーバーのお知らせ、マイページのメッセージを更新し、画面へ反映します。
        /// </summary>
        private void Refresh(RefreshMode mode)
        {
            // Runs on a thread-pool thread through the refresher; common module data is refreshed
            // first because DownloadCenterData reads the startup info from it.
            this.CommonModuleData.Refresh();
            // Application.Current is null when no WPF application is running; then the product
            // list and home view are not refreshed, although the messages still are.
            var dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;
            // Invoke waits for the UI thread, so the download below sees the updated product
            // items.
            if (dispatcher != null)
            {
                // 表示中の製品の一覧は UI スレッドで変更する
                dispatcher.Invoke(new Action(this.ProductTabData.Refresh));
            }

            // Downloads only when online and when ConnectionInfo allows this mode now; the
            // last-connect date is recorded after DownloadCenterData returns, including when it
            // stopped early on an error it caught.
            if (OnlineStatusWatcher.Instance.IsOnline && ConnectionInfo.CanConnect(mode, DateTime.Now))
            {
                this.DownloadCenterData();
                ConnectionInfo.UpdateLastConnectDate(DateTime.Now);
            }

            // Message models refresh whether or not a download happened.
            this.MessageModel.Refresh();
            this.MyPageMessageModel.Refresh();
            if (dispatcher != null)
            {
                // BeginInvoke queues the home refresh without waiting, so this method can return
                // before the home view updates.
                dispatcher.BeginInvoke(new Action(() => this.HomeViewModel.Refresh()));
            }
        }

        /// <summary>
        /// インストール済みの製品ごとに、スタートアップ（YmStartupUI.exe）を通して情報配信サーバーから
        /// FAQ とお知らせをダウンロードし、キャッシュにします。
        /// </summary>
        private void DownloadCenterData()
        {
            var startup = this.CommonModuleData.YmStartupInfo;
            // Without the startup info or a product list there is nothing to download, and IsBusy
            // and the cache are left untouched.
            if (startup == null || this.ProductTabData.Items == null)
            {
                return;
            }

            this.CenterData.IsBusy = true;
            // A new cache is built on each call and replaces the old one in finally, so products
            // dropped from the list disappear from it.
            var cache = new InfoFaqCacheFile { Product = new List<InfoFaqCacheFile.ProductCache>() };
            try
            {
                // Products with no install path are skipped; of three items where one has an empty
                // path, two are downloaded and cached.
                foreach (var item in this.ProductTabData.Items.Where(i => !string.IsNullOrEmpty(i.ProductPath)))
                {
                    // Each product gets its own subdirectory named by its code, so code 12 is
                    // passed MessageCenter\12.
                    string directory = ObtatoCommonDirectory.CreateSubDirectory(Path.Combine("MessageCenter", item.Code.ToString()));
                    int status;
                    int customerNumber;
                    // A new wrapper is created and disposed for each product; the customer number
                    // is read after Initialize with the product path and before the download,
                    // which blocks until the startup module reports its end.
                    using (var proxy = new ProxyEntryPointDomainWrapper(startup.StartupPath))
                    {
                        proxy.Initialize(item.ProductPath);
                        customerNumber = proxy.GetCustomerNumber();
                        status = CenterDownloadStatusReceiver.Download(proxy, directory);
                    }

                    var data = ObtatoCenterData.LoadDirectory(directory, item.Code, customerNumber, status);
                    data.LoadFile();
                    // Overwritten on each iteration, so the cache holds the last product's status.
                    cache.StatusCode = status;
                    cache.Product.Add(new InfoFaqCacheFile.ProductCache
                    {
                        Code = item.Code,
                        ObtatoMessage = new InfoFaqCacheFile.ProductCache.ObtatoMessageCache { Info = data.Info, FAQ = data.FAQ },
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the loop; products finished before it stay in the cache.
                Logger.Instance.Error(new MaintenanceCode(61405, 2002), "情報配信サーバーからのダウンロードに失敗しました。", ex);
            }
            finally
            {
                // Always runs, so the busy flag is cleared and a possibly partial cache is
                // published even after an error.
                this.CenterData.Cache = cache;
                this.CenterData.IsBusy = false;
            }
        }

        #endregion
    }
}
