/*
 * Builds the notice area for either the home view (no product id) or a single product's view. It
 * merges delivery messages, My Page messages, licence, user and product registration prompts, a
 * login suggestion, a TLS notice, an unread-data notice, error notices and a "no messages"
 * placeholder into one NoticeItems sequence. Refresh drives updates: it reads the login state,
 * decides the login suggestion from file ages, maps the last Web API status of both message models
 * to one error flag, and rebuilds the filtered list that paging walks. Most display properties are
 * computed on every read, so RefreshDisplay only raises PropertyChanged and bindings pull fresh
 * values. Commands forward to launcher and tool-menu commands, raise events for the owning window,
 * start an external exe, or move through the filtered messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.ComponentModel;

using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.MessageCenter.Client.Model;

using Obtato.MessageCenter.Client;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.Ymc.OpeLog;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.ViewModel.Home
{
	/// <summary>
	/// ヘッダ表示関連のViewModel
	/// </summary>
	internal class ObtatoInformationAreaViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// ユーザー登録EXE名
		/// </summary>
		private const string USER_REGIST_EXE_NAME = "YmUserRegist.exe";

		/// <summary>
		/// ユーザー登録起動パラメータ default="/SUGGEST"
		/// </summary>
		private const string SUGGESTION_PARAM = "/SUGGEST";

        /// <summary>
        /// シリアル認証処理の商品IDを格納するプロパティ
        /// </summary>
        private int? licensedProductId = null;
        /// <summary>
        /// この通知情報領域で表示すべき商品のIDを表すプロパティ
        /// </summary>
        /// <remarks>
        /// データの取得が完了するまでnull、
        /// 表示すべき商品IDが見つからない場合には商品IDと等価なnullを返す
        /// </remarks>
        public int? LicensedProductId
        {
            get
            {
                return this.licensedProductId;
            }
            set
            {
                // Stores the value, notifies, then recomputes OnlineServiceInfo; the Messages
                // filter reads this value lazily, so the next enumeration of Messages uses the new
                // id.
                this.licensedProductId = value;
                OnPropertyChanged(nameof(LicensedProductId));
                UpdateOnlineServiceInfo();
            }
        }

		/// <summary>
		/// Productを指定するプロパティ
		/// 商品稼働チェック用のプロパティ
		/// </summary>
		private int? productId;

		public int? ProductId
		{
			get
			{
				return this.productId;
			}

			set
			{
				// Setting a product switches the view between home and product mode.
				// OnlineServiceInfo is recomputed for the new id, then every display property is
				// re-announced, because Messages, MyPageMessages, IsUnreadData and MessageExist
				// all branch on ProductId.
				this.productId = value;
                OnPropertyChanged(nameof(ProductId));
                UpdateOnlineServiceInfo();
                this.RefreshDisplay();
            }
		}

        /// <summary>
        /// ヘッダー画面(ホーム画面)かどうか
        /// ホーム画面、もしくは、タブ一覧画面からアプリが起動された場合はtrue
        /// </summary>
        public bool IsHomeView
		{
			get
			{
				// A null ProductId means the home view. This decides the operation-log codes and
				// whether messages are filtered by product.
				return !this.ProductId.HasValue;
			}
		}
        
        /// <summary>
        /// 遷移リンクの情報
        /// </summary>
        public OnlineServiceInfo OnlineServiceInfo { get; private set; }

		/// <summary>
		/// 通知情報のコマンド
		/// </summary>
		public DelegateCommand<object> ExecProductCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// サポートのコマンド
		/// </summary>
		public DelegateCommand ExecSupportCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// シリアル認証のコマンド
		/// </summary>
		public DelegateCommand<object> LicenseActivationCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// ユーザー登録のコマンド
		/// </summary>
		public DelegateCommand<object> UserRegistrationCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 商品登録のコマンド
		/// </summary>
		public DelegateCommand<object> RegistProductCommand
		{
			get;
			private set;
		}

        /// <summary>
        /// 詳細を閉じるのコマンド
        /// </summary>
        public DelegateCommand CloseDetailCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// 次のメッセージボタンのコマンド
		/// </summary>
		public DelegateCommand NextMessageCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 前のメッセージボタンのコマンド
		/// </summary>
		public DelegateCommand PrevMessageCommand
		{
			get;
			private set;
		}

        /// <summary>
        /// マイページメッセージのチェックのコマンド
        /// </summary>
        public DelegateCommand<MyPageMessage> MyPageMessageCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// マイページメッセージの詳細を見るのコマンド
        /// </summary>
        public DelegateCommand MypageCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// ログイン促進の[詳細]コマンド
		/// </summary>
		public DelegateCommand ShowLoginCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// HTTP or Https のURLを既定のブラウザで開くコマンド
		/// </summary>
		public DelegateCommand<string> OpenURLCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// オープンデータへ移動するコマンド
		/// </summary>
		public DelegateCommand ShowUnreadDataCommand
		{
			get;
			private set;
		}

        /// <summary>
        /// ログイン促進画面からお知らせ欄を再表示するコマンド
        /// </summary>
        public DelegateCommand ShowSuggestCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// タブ制御情報
		/// </summary>
		public ProductTabData ProductTabData
		{
			get;
			private set;
		}
        /// <summary>
        /// Yayoiメッセージ保持用のオブジェクト
        /// </summary>
        public ObtatoMessageModel MessageModel
        {
            get;
            private set;
        }

        /// <summary>
        /// マイページメッセージ保持用のオブジェクト
        /// </summary>
        public MyPageMessageModel MyPageMessageModel
        {
            get;
            private set;
        }

		/// <summary>
		/// メインウィンドウのViewModel
		/// </summary>
		protected InformationWindowViewModel MainViewModel
		{
			get;
			private set;
		}

		/// <summary>
		/// オープンデータViewModelのリスト
		/// </summary>
		public IList<ObtatoDriveDataViewModel> ObtatoDriveDataViewModels
		{
			get;
			set;
		}

		/// <summary>
		/// ランチャーのウィンドウへ接続するViewModelの保持用のプロパティ
		/// </summary>
		protected ProductLauncherViewModel ProductLauncherViewModel
		{
			get;
			set;
		}

		/// <summary>
		/// サポートメニューをもつviewmodel
		/// </summary>
		protected ProductToolMenuViewModel ProductToolMenuViewModel
		{
			get;
			set;
		}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="productLauncherViewModel">ランチャーのViewModel</param>
        /// <param name="productToolMenuViewModel">サポートメニューのViewModel</param>
        /// <param name="productTabData">タブ制御情報</param>
        /// <param name="obtatoMessageModel">通知情報のモデル</param>
        /// <param name="myPageMessageModel">マイページメッセージのモデル</param>
        /// <param name="mainViewModel">メインウィンドウのViewModel</param>
        /// <param name="productId">商品ID</param>
        public ObtatoInformationAreaViewModel(
            ProductLauncherViewModel productLauncherViewModel,
            ProductToolMenuViewModel productToolMenuViewModel,
            ProductTabData productTabData,
            ObtatoMessageModel obtatoMessageModel,
            MyPageMessageModel myPageMessageModel,
            InformationWindowViewModel mainViewModel,
            int? productId = null)
        {
            // Runs before ProductTabData is assigned and before any PropertyChanged subscriber
            // exists. The setter's UpdateOnlineServiceInfo therefore returns with
            // OnlineServiceInfo null, and its notifications go nowhere.
            this.ProductId = productId;

            // シリアル認証用の商品IDを取得する
            var licenseInfo = productTabData.ProductLicenseInfo.FirstOrDefault(i => i.Code == productId);
            // Matches a licence entry whose Code equals the product id. On the home view productId
            // is null, an int Code never equals null, so nothing matches and LicensedProductId
            // stays null.
            if (licenseInfo != null)
            {
                this.LicensedProductId = licenseInfo.LicensedCode;
            }

            // From here on, UpdateOnlineServiceInfo, CheckUserRegistration and the computed
            // properties can read the tab data.
            this.ProductTabData = productTabData;
            this.UpdateOnlineServiceInfo();

            // Licence activation and user registration reuse the launcher's product command, so
            // they run through the same start path as launching a product.
            this.ExecProductCommand = productLauncherViewModel.ExecObtatoProductCommand;
            this.ExecSupportCommand = productToolMenuViewModel.ExecSupportServiceCommand;
            this.LicenseActivationCommand = new DelegateCommand<object>(this.LicenseActivationCommand_Execute);
            this.UserRegistrationCommand = new DelegateCommand<object>(this.UserRegistrationCommand_Execute);
            this.RegistProductCommand = new DelegateCommand<object>(this.RegistProductCommand_Execute);
            // Paging commands get CanExecute checks, so the buttons are disabled at the ends of
            // FilteredMessages.
            this.NextMessageCommand = new DelegateCommand(this.NextMessageCommand_Execute, this.NextMessageCommand_CanExecute);
            this.PrevMessageCommand = new DelegateCommand(this.PrevMessageCommand_Execute, this.PrevMessageCommand_CanExecute);
            this.MyPageMessageCommand = new DelegateCommand<MyPageMessage>(this.MyPageMessageCommand_Execute);
            this.ShowLoginCommand = new DelegateCommand(this.ShowLoginCommand_Execute);
            this.ShowSuggestCommand = new DelegateCommand(this.ShowSuggestCommand_Execute);
            this.OpenURLCommand = new DelegateCommand<string>(this.OpenUrlCommand_Execute);
            this.ShowUnreadDataCommand = new DelegateCommand(this.ShowUnreadDataCommand_Execute);

            this.MessageModel = obtatoMessageModel;
            this.MyPageMessageModel = myPageMessageModel;
            this.ProductLauncherViewModel = productLauncherViewModel;
            this.ProductToolMenuViewModel = productToolMenuViewModel;
            this.MainViewModel = mainViewModel;
            // Shares the open-data view model's list by reference, so later changes made by that
            // view model are seen here without copying.
            this.ObtatoDriveDataViewModels = this.MainViewModel.OpenDataViewModel.ObtatoDriveDataViewModels;

            // Refresh reads MessageModel, MyPageMessageModel, MainViewModel and ProductTabData, so
            // it must run after all of them are assigned above.
            this.Refresh();

            // ネット利用可否の監視
            this.IsShowOfflineError = !OnlineStatusWatcher.Instance.IsOnline;
            // The offline flag is set after Refresh. Its setter re-runs UpdateErrorStatus, so when
            // the machine is offline the status-code-based errors chosen in Refresh are cleared
            // again.
            OnlineStatusWatcher.Instance.IsOnlineChanged += this.Instance_IsOnlineChanged;
        }

        /// <summary>
        /// 遷移リンクの情報を更新します。
        /// </summary>
        private void UpdateOnlineServiceInfo()
        {
            // Cleared first so a previous product's link info never survives a switch to home view
            // or to a product without a match. No PropertyChanged is raised for OnlineServiceInfo
            // itself.
            this.OnlineServiceInfo = null;

            if (this.ProductTabData == null)
            {
                return;
            }

            if (!this.ProductId.HasValue)
            {
                return;
            }

            // First online item whose InfoItem.Code equals the product id, or null if none. A null
            // result makes Messages filter by LicensedProductId and makes MyPageMessages empty.
            this.OnlineServiceInfo = this.ProductTabData.OnlineItems.FirstOrDefault(i => i.InfoItem.Code == this.ProductId);
        }

        private bool isShowOfflineError;

        /// <summary>
        /// ネット利用不可エラーを表示するかどうか
        /// </summary>
        public bool IsShowOfflineError
        {
            get
            {
                return this.isShowOfflineError;
            }
            private set
            {
                // Offline takes priority over every other error, so a change here must re-run
                // UpdateErrorStatus to clear or restore the status-code-based flags.
                this.isShowOfflineError = value;
                this.OnPropertyChanged(nameof(IsShowOfflineError));
                this.UpdateErrorStatus();
            }
        }

        private bool isShowTimeoutError;

        /// <summary>
        /// タイムアウトエラーを表示するかどうか
        /// </summary>
        public bool IsShowTimeoutError
        {
            get
            {
                return this.isShowTimeoutError;
            }
            private set
            {
                // Unlike IsShowOfflineError, this and the other status-code flags are only changed
                // by UpdateErrorStatus, which runs from Refresh and from the offline setter.
                this.isShowTimeoutError = value;
                this.OnPropertyChanged(nameof(IsShowTimeoutError));
            }
        }

        private bool isShowUnknownError;

        /// <summary>
        /// 不明エラーを表示するかどうか
        /// </summary>
        public bool IsShowUnknownError
        {
            get
            {
                return this.isShowUnknownError;
            }
            private set
            {
                this.isShowUnknownError = value;
                this.OnPropertyChanged(nameof(IsShowUnknownError));
            }
        }

        private bool isShowNetworkError;

        /// <summary>
        /// ネットワークエラーを表示するかどうか
        /// </summary>
        public bool IsShowNetworkError
        {
            get
            {
                return this.isShowNetworkError;
            }
            private set
            {
                this.isShowNetworkError = value;
                this.OnPropertyChanged(nameof(IsShowNetworkError));
            }
        }

        /// <summary>
        /// ログイン促進を表示するかどうか
        /// </summary>
        private bool IsShowLogin { get; set; }

        /// <summary>
		/// 状態の更新を行う
		/// </summary>
		public void Refresh()
		{
			//ログイン状態の更新
			UpdateIsLoggedIn();

			//ログイン促進メッセージ情報の更新
			UpdateIsSuggestMessage();

			//各Modelの更新
			this.RefreshDataList();
            // Runs after the login state is read, so the error flags reflect the last status codes
            // of both message models.
            this.UpdateErrorStatus();

            // 画面表示情報の更新
            UpdateFilteredMessages();
            // Lets the owner refresh its login-user display on every Refresh, whether or not the
            // login state changed.
            OnUpdateLoginUserInfo();
            this.RefreshDisplay();
		}

        /// <summary>
        /// お知らせ情報を表示するかどうか
        /// </summary>
        public bool IsShowNoProductInstalledMessage
        {
            get
            {
                // True only when the tab data has neither installed items nor online items. The
                // placeholder notice then joins NoticeItems, and MessageExist becomes true.
                return !this.ProductTabData.HasItems() && !this.ProductTabData.HasOnlineItems();
            }
        }

        /// <summary>
        /// エラーの状態を更新します。
        /// </summary>
        private void UpdateErrorStatus()
        {
            // エラーコードを確認する
            WAStatusCode statusCode = WebApiErrorUtil.MargeWAStatusCode(this.MessageModel.LastStatusCode, this.MyPageMessageModel.LastStatusCode);
            // Offline hides the timeout, network and unknown errors and the login flag, whatever
            // the merged status code is.
            if (this.IsShowOfflineError)
            {
                this.IsShowUnknownError = false;
                this.IsShowNetworkError = false;
                this.IsShowTimeoutError = false;
                this.IsShowLogin = false;
            }
            else
            {
                // エラー種別の判定
                switch (statusCode)
                {
                    // At most one error flag ends up true. A NOT_LOGIN status sets only
                    // IsShowLogin and shows no error notice.
                    case WAStatusCode.NOT_LOGIN: // 未ログインエラー
                        this.IsShowUnknownError = false;
                        this.IsShowNetworkError = false;
                        this.IsShowTimeoutError = false;
                        this.IsShowLogin = true;
                        break;
                    case WAStatusCode.TIMEOUT: // タイムアウトエラー
                        this.IsShowUnknownError = false;
                        this.IsShowNetworkError = false;
                        this.IsShowTimeoutError = true;
                        this.IsShowLogin = false;
                        break;
                    case WAStatusCode.NETWORKERROR: // ネットワークエラー
                        this.IsShowUnknownError = false;
                        this.IsShowNetworkError = true;
                        this.IsShowTimeoutError = false;
                        this.IsShowLogin = false;
                        break;
                    case WAStatusCode.SYSTEMERROR: // 不明なエラー
                        this.IsShowUnknownError = true;
                        this.IsShowNetworkError = false;
                        this.IsShowTimeoutError = false;
                        this.IsShowLogin = false;
                        break;
                    default: // 正常、もしくは未実装の場合はメッセージを表示しない。IsShowOfflineはinstanceのイベントにより変更のため、ここでは処理しない
                        this.IsShowUnknownError = false;
                        this.IsShowNetworkError = false;
                        this.IsShowTimeoutError = false;
                        this.IsShowLogin = false;
                        break;
                }
            }

        }

        /// <summary>
        /// ネット利用可否情報変更イベントのハンドラ
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void Instance_IsOnlineChanged(object sender, IsOnlineChangedEventArgs e)
        {
            // The watcher reports the new state in the event argument. The setter then notifies
            // and recomputes the other error flags.
            this.IsShowOfflineError = !e.IsOnline;
            this.RefreshDisplay();
        }

        /// <summary>
        /// 表示内容を更新するメソッド
        /// </summary>
        public void RefreshDisplay()
        {
            // Only raises notifications; each named property recomputes on read.
            // IsShowTls12NavigationMessage is not announced, so a change to it reaches the view
            // only through the NoticeItems notification.
            this.OnPropertyChanged("IsUnreadData");
            this.OnPropertyChanged("MessageExist");
            this.OnPropertyChanged("MessageExistMessage");
            this.OnPropertyChanged("IsShowNoProductInstalledMessage");
            this.OnPropertyChanged("NoticeItems");
        }

        /// <summary>
        /// ログインユーザー情報
        /// </summary>
        private bool isLoggedIn;
        /// <summary>
        /// ログインユーザー情報を表すプロパティ
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                return this.isLoggedIn;
            }
            private set
            {
                // Notifies and re-filters only on a real change, so calling UpdateIsLoggedIn
                // repeatedly is cheap.
                if (value != this.isLoggedIn)
                {
                    this.isLoggedIn = value;
                    this.OnPropertyChanged("IsLoggedIn");
                    // ログインステータスの変更に伴いメッセージの表示状況も更新する
                    this.UpdateFilteredMessages();
                }
            }
        }

        /// <summary>
        /// ログイン促進メッセージ表示
        /// </summary>
        private bool isSuggestMessage;

        /// <summary>
        /// ログイン促進メッセージの表示状態を示すプロパティ
        /// </summary>
        public bool IsSuggestMessage
        {
            get
            {
                return this.isSuggestMessage;
            }
            set
            {
                // The equality check avoids a notification when Refresh recomputes the same value.
                if (this.isSuggestMessage == value)
                {
                    return;
                }
                this.isSuggestMessage = value;
                this.OnPropertyChanged("IsSuggestMessage");
            }
        }

        #region UpdateIsLoggedIn
        /// <summary>
        /// ログイン状態を更新します。
        /// </summary>
        private void UpdateIsLoggedIn()
        {
            // Reads the login state from the shared communication-layer singleton. The setter then
            // re-filters messages if the value changed.
            this.IsLoggedIn = Obtato.CommonApp.CCProxy.Communication.Communicate.AppModel.Singleton.IsLoggedIn;
        }
        #endregion

        #region ログイン促進情報
        /// <summary>
        /// ログイン促進情報を更新します。
        /// </summary>
        private void UpdateIsSuggestMessage()
        {
            // Reset to false first, so any path below that does not set true leaves the suggestion
            // hidden, both here and in the config menu.
            this.UpdateSuggestFlag(false);
            // Suggest logging in only when not logged in and every licence entry is both activated
            // and user-registered. For example, two entries with one not yet activated make
            // CheckUserRegistration false, so no suggestion appears.
            if (!this.IsLoggedIn && this.CheckUserRegistration())
            {
                string tokenFilePath = Obtato.CommonApp.CCProxy.Communication.DataDef.TokenInfo.FileName;
                //tokenFile存在チェック
                if (File.Exists(tokenFilePath))
                {
                    //↓更新日時、45日より前なら表示
                    if (IsSuggestLastWriteTime(tokenFilePath))
                    {
                        // The token file exists and was last written 45 or more days ago. A token
                        // written 10 days ago leaves the flag false.
                        UpdateSuggestFlag(true);
                    }
                }
                else
                {//tokenがない場合はUserFile確認
                    //userFile存在チェック
                    string userFlePath = Obtato.CommonApp.CCProxy.Communication.DataDef.MCUser.FileName;
                    if (File.Exists(userFlePath))
                    {//userfile追加インストールは実行しないので対応不要
                        //更新日時、45日より前なら表示
                        if (IsSuggestLastWriteTime(userFlePath))
                        {
                            // Without a token, the user file's age decides in the same way.
                            UpdateSuggestFlag(true);
                        }
                    }
                    else
                    {
                        // Neither file exists, so the suggestion is always shown.
                        UpdateSuggestFlag(true);
                    }
                }
            }
        }

        /// <summary>
        /// 45日チェック
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <returns></returns>
        private bool IsSuggestLastWriteTime(string path)
        {
            // Both times are local. The file's existence is checked before this call.
            var fileLastWriteTime = System.IO.File.GetLastWriteTime(path);
            var targetTime = System.DateTime.Now.AddDays(-45);
            // ファイルの更新日時が、現在日時の45日前以前であるか
            if (fileLastWriteTime <= targetTime)
            {
                // The boundary is inclusive. A file written exactly 45 days before now already
                // counts as old enough.
                return true;
            }
            return false;
        }
        /// <summary>
        /// ログイン促進情報のフラグの更新
        /// </summary>
        /// <param name="flag"></param>
        private void UpdateSuggestFlag(bool flag)
        {
            this.IsSuggestMessage = flag;
            // Mirrors the flag into the config menu view model, so both places show or hide the
            // suggestion together.
            this.MainViewModel.ConfigMenuViewModel.IsSuggestMessageForConfig = flag;
        }

        /// <summary>
        /// 商品、mypage認証の前にユーザー登録が行われているかどうか確認する
        /// </summary>
        /// <returns></returns>
        private bool CheckUserRegistration()
        {
            // A null or empty licence list returns false, so with no licence info the login
            // suggestion never appears.
            if ((this.ProductTabData.ProductLicenseInfo == null) || (this.ProductTabData.ProductLicenseInfo.Count() == 0))
            {
                return false;
            }

            foreach (var info in this.ProductTabData.ProductLicenseInfo)
            {
                // One entry lacking activation or user registration is enough to return false.
                if (!info.IsLicenseActivated || !info.IsUserRegistered)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region LicenseActivationCommand

        /// <summary>
        /// シリアル認証処理を実行します。
        /// </summary>
        /// <param name="obj">シリアル認証処理を行うツール</param>
        private void LicenseActivationCommand_Execute(object obj)
        {
            // Only ProductLicenseInfo parameters are handled; anything else is ignored. After the
            // operation log, which uses different codes for the home and product views, the
            // launcher command runs with i.Info. IsLicenseActivationDone is then set
            // unconditionally, and MessageExist stops counting this entry's activation button.
            var i = obj as ProductLicenseInfo;

            if (i == null)
            {
                return;
            }

            if (this.IsHomeView)
            {
                OpeLogger18.Instance.WriteProductOperationLog("DMP010-040", i);
            }
            else
            {
                OpeLogger18.Instance.WriteProductOperationLog("DMP050-100", i);
            }
            
            //シリアル認証処理を行う
            this.ExecProductCommand.Execute(i.Info);

            //シリアル認証を行ったらボタンを消すために使用するプロパティ
            //YmMcPluginのProductLicenseInfo型(SetExecLicenseInstPlugin関数内)で利用している
            i.IsLicenseActivationDone = true;
        }

        #endregion

        #region UserRegistrationCommand

        /// <summary>
        /// ユーザー登録処理を実行します。
        /// </summary>
        /// <param name="obj">ユーザー登録を行うツール</param>
        private void UserRegistrationCommand_Execute(object obj)
        {
            // Same flow as licence activation: cast, log with a view-dependent code, run the
            // launcher command, then mark IsUserRegistrationDone so MessageExist no longer counts
            // this entry's user-registration button.
            var i = obj as ProductLicenseInfo;

            if (i == null)
            {
                return;
            }

            if (this.IsHomeView)
            {
                OpeLogger18.Instance.WriteProductOperationLog("DMP010-050", i);
            }
            else
            {
                OpeLogger18.Instance.WriteProductOperationLog("DMP050-110", i);
            }

            //ユーザ登録処理を行う
            this.ExecProductCommand.Execute(i.Info);
            //ユーザ登録を行ったらボタンを消すために使用するプロパティ
            //YmMcPluginのProductLicenseInfo型(SetExecLicenseInstPlugin関数内)で利用している
            i.IsUserRegistrationDone = true;
        }

        #endregion

        #region RegistProductCommand

        /// <summary>
        /// 商品登録処理を実行します。
        /// </summary>
        /// <param name="obj">商品登録を行うツール</param>
        private void RegistProductCommand_Execute(object obj)
        {
            // Unlike the other two licence actions, product registration is not run here.
            // ProductRegisterRequest is raised with i.Info.Code for the owner to handle, and
            // IsProductRegistrationDone is then set whether or not anyone handled it.
            var i = obj as ProductLicenseInfo;

            if (i == null)
            {
                return;
            }

            if (this.IsHomeView)
            {
                OpeLogger18.Instance.WriteProductOperationLog("DMP010-060", i);
            }
            else
            {
                OpeLogger18.Instance.WriteProductOperationLog("DMP050-120", i);
            }

            //商品登録処理を行う
            this.OnProductRegisterRequest(i.Info.Code);

            //商品登録を行ったらボタンを消すために使用するプロパティ
            //YmMcPluginのProductLicenseInfo型(SetExecLicenseInstPlugin関数内)で利用している
            i.IsProductRegistrationDone = true;
        }

        /// <summary>
        /// 製品登録要求時に発行するイベントです。
        /// </summary>
        public event EventHandler<ProductIdEventArgs> ProductRegisterRequest;

        /// <summary>
        /// 製品登録要求時に発行するイベントを発行します。
        /// </summary>
        /// <param name="productId">ProductID</param>
        private void OnProductRegisterRequest(int productId)
        {
            // With no subscribers the request is dropped silently.
            if (this.ProductRegisterRequest == null)
            {
                return;
            }

            this.ProductRegisterRequest(this, new ProductIdEventArgs(productId));
        }

        #endregion

        #region MyPageCheak
        /// <summary>
        /// URLへ遷移するコマンドを実行します。
        /// </summary>
        /// <param name="message">マイページのお知らせ情報</param>
        private void MyPageMessageCommand_Execute(MyPageMessage message)
        {
            // The read flag is set before the URL check, so a message with no URL is still marked
            // read when clicked.
            if (message == null)
            {
                return;
            }

            // 既読フラグを更新する (AddMyPageMessage直後に既読扱いになってしまうのを防ぐため、遅延更新)
            message.IsMessageRead = true;

			// 遷移先URLがない場合は何もしない
			if (string.IsNullOrEmpty(message.CompleteUrl))
			{
				return;
			}

			// Opening the URL is left to the MyPageMessageRequest subscriber.
			this.OnMyPageMessageRequest(message.CompleteUrl);
        }
        #endregion

        #region ShowLoginCommand

        /// <summary>
        /// 詳細リンクの押下時の処理です。
        /// </summary>
        public event EventHandler LoginRequest;

		/// <summary>
		/// ログイン促進の[詳細]が押された場合の処理
		/// </summary>
		private void ShowLoginCommand_Execute()
		{
			// Only raises LoginRequest; the login screen is shown by the subscriber.
			this.OnLoginRequest();
		}

        /// <summary>
        /// ログインを促すイベントを発行します
        /// </summary>
        private void OnLoginRequest()
        {
            // Nothing happens when no one subscribes.
            if (this.LoginRequest == null)
            {
                return;
            }
            this.LoginRequest(this, EventArgs.Empty);
        }
        #endregion

        #region ShowSuggestCommand

        /// <summary>
        /// ログインユーザー更新を促すイベント
        /// </summary>
        public event EventHandler UpdateLoginUserInfo;

        /// <summary>
        /// ログインユーザー更新を促すイベントを発行します
        /// </summary>
        private void OnUpdateLoginUserInfo()
        {
            // Called from Refresh every time; no subscriber means no effect.
            if (this.UpdateLoginUserInfo == null)
            {
                return;
            }
            this.UpdateLoginUserInfo(this, EventArgs.Empty);
        }

        /// <summary>
        /// ユーザー登録を起動する処理を行います。
        /// </summary>
        private void ShowSuggestCommand_Execute()
        {
            try
            {
                // YmUserRegist.exeの起動
                string debugExeName = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                // The exe is expected in the same folder as this assembly's first module. For
                // example, a module at C:\App\X.dll gives C:\App\YmUserRegist.exe.
                string debugExePath = System.IO.Path.GetDirectoryName(debugExeName);
                string registExePath = System.IO.Path.Combine(debugExePath, USER_REGIST_EXE_NAME);

                // Starts the registration exe with /SUGGEST and its own folder as working
                // directory.
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = registExePath;
                startInfo.Arguments = SUGGESTION_PARAM;
                startInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(registExePath);
                // With UseShellExecute false the exe is started directly, so FileName must be a
                // real executable path, not a document or URL.
                startInfo.UseShellExecute = false;  // プロセスを生成する際のシェルを使用するか
                // The using block only disposes the Process handle; it does not wait for the exe
                // to exit. A missing exe or a failed start throws, and the catch below logs it
                // without rethrowing.
                using (var pro = System.Diagnostics.Process.Start(startInfo))
                {
                }

                // 成功ログを出す
                Logger.Instance.Info(new MaintenanceCode(61800, 7),
                    "ログイン訴求を開始します。", null);
            }
            catch (Exception e)
            {
                // 失敗ログを出す
                Logger.Instance.Error(new MaintenanceCode(61800, 2003),
                    "ログイン訴求を開始できませんでした。", e);
            }
        }
        #endregion

		#region ShowUnreadDataCommand
		/// <summary>
		/// 未読オープンデータチェックした場合の処理
		/// </summary>
		private void ShowUnreadDataCommand_Execute()
		{
			// 未読オープンデータインフォメーションを表示するためのフラグをtrueにする
			this.MainViewModel.OpenDataViewModel.UnreadDataMessage = true;

			// オープンデータを表示する
            this.MainViewModel.IsOpenDataOpened = true;

			// 「未読データ」をフィルター項目にセットする
			int selectIndex = this.MainViewModel.OpenDataViewModel.FilterItem.FilterItemList
					.Select((item, index) => new { Index = index, Item = item })
					.Where(item => item.Item.Type == FilterType.Unread)
					.Select(item => item.Index)
					.FirstOrDefault();
			// The flag is set first, then the open-data view is opened, then the filter is
			// selected. If no filter has type Unread, FirstOrDefault on the indexes returns 0, so
			// the first filter is selected.
			this.MainViewModel.OpenDataViewModel.FilterItemSelectIndex = selectIndex;
		}
		#endregion

        #region OpenURLCommand

        /// <summary>
        /// URLを既定のブラウザで開く処理を行います。
        /// </summary>
        /// <param name="url">ブラウザで開くURL</param>
        private void OpenUrlCommand_Execute(string url)
        {
            // Opens the URL through the shared web helper with a fixed maintenance code, passing a
            // log message that includes the URL.
            ShowWebUtility.ShowWeb(
                url,
                61405,
                2001,
                string.Format("{0}：{1}", Resources.L61405_2001, url));
        }
        #endregion

        #region Prev and Next

        /// <summary>
        /// 前のメッセージへ移動するコマンドを実行する処理です。
        /// </summary>
        private void PrevMessageCommand_Execute()
        {
            // Moves one step back in FilteredMessages.
            this.MoveMessage(-1);
        }

        /// <summary>
        /// 前のメッセージへ移動可能かどうかを返す処理です。
        /// </summary>
        /// <returns></returns>
        private bool PrevMessageCommand_CanExecute()
        {
            return this.CanMoveMessage(-1);
        }

        /// <summary>
        /// 次のメッセージへ移動するコマンドを実行する処理です。
        /// </summary>
        private void NextMessageCommand_Execute()
        {
            // Moves one step forward in FilteredMessages.
            this.MoveMessage(1);
        }

        /// <summary>
        /// 次のメッセージへ移動可能かどうかを返す処理です。
        /// </summary>
        /// <returns></returns>
        private bool NextMessageCommand_CanExecute()
        {
            return this.CanMoveMessage(1);
        }

        /// <summary>
        /// メッセージが移動可能かどうかを返す処理です。
        /// </summary>
        /// <param name="move">移動数</param>
        /// <returns></returns>
        private bool CanMoveMessage(int move)
        {
            // Paging needs both a current selection and a filtered list. Either being null
            // disables both buttons.
            if (this.SelectedMessage == null)
            {
                return false;
            }

            if (this.FilteredMessages == null)
            {
                return false;
            }

            // IndexOf returns -1 when the selection is not in the filtered list. Next then gives
            // index 0 and moves to the first message, while Prev gives -2 and is disabled.
            int newIndex = this.FilteredMessages.IndexOf(this.SelectedMessage) + move;
            // Valid range is 0 to Count-1. For example, with 3 messages and the selection at index
            // 2, Next gives 3, which fails 3 < 3.
            return (0 <= newIndex) && (newIndex < this.FilteredMessages.Count);
        }

        /// <summary>
        /// 指定した数だけメッセージ表示を移動する処理です。
        /// </summary>
        /// <param name="move">移動数</param>
        private void MoveMessage(int move)
        {
            // Repeats the CanMoveMessage checks, so calling Execute directly can never index out
            // of range.
            if (this.SelectedMessage == null)
            {
                return;
            }

            if (this.FilteredMessages == null)
            {
                return;
            }

            // Same index arithmetic as CanMoveMessage. A selection outside the list plus 1 lands
            // on the first item.
            int newIndex = this.FilteredMessages.IndexOf(this.SelectedMessage) + move;

            if (newIndex < 0 || this.FilteredMessages.Count <= newIndex)
            {
                return;
            }

            // Setting SelectedMessage also marks the new message as read.
            this.SelectedMessage = this.FilteredMessages[newIndex];
        }
        #endregion

        /// <summary>
        /// 　フィルターされた通知情報のリスト)
        /// </summary>
        private List<DeliveryMessage> filteredMessages = null;
        /// <summary>
        /// Built lazily on first read.
        /// </summary>
        protected internal List<DeliveryMessage> FilteredMessages
        {
            get
            {
                // UpdateFilteredMessages leaves the field untouched when Messages is null, so this
                // getter can still return null. CanMoveMessage and MoveMessage guard against that.
                if (this.filteredMessages == null)
                {
                    this.UpdateFilteredMessages();
                }
                return this.filteredMessages;
            }
        }

        #region メッセージフィルター処理

        /// <summary>
        /// フィルタされたメッセージを更新します。
        /// </summary>
        private void UpdateFilteredMessages()
        {
            // A new list replaces the old one, so anyone holding the previous list keeps a stale
            // snapshot.
            var filteredMessages = new List<DeliveryMessage>();

            // Null Messages can only come from the home view with a null model list. The product
            // view returns an empty sequence instead.
            if (this.Messages == null)
            {
                return;
            }

            // The unread filter applies only when logged in. When logged out, every message is
            // kept even if IsOnlyShowUnread is true.
            if (this.IsLoggedIn && IsOnlyShowUnread)
            {
                if (this.IsLoggedIn && IsOnlyShowUnread)
                {
                    filteredMessages.AddRange(this.Messages.Where(m => (m.IsAlreadyRead == false)));
                }
            }
            else
            {
                // Materialises the lazy Messages query, so later read-flag changes do not alter
                // this list until it is rebuilt.
                filteredMessages.AddRange(this.Messages);
            }

            // Selecting a message marks it read but does not rebuild this list, so paging under
            // the unread filter keeps moving over the same snapshot.
            this.filteredMessages = filteredMessages;
        }
        #endregion

        #region Messages プロパティ
        /// <summary>
        /// 通知情報のリスト
        /// </summary>
        public IEnumerable<DeliveryMessage> Messages
        {
            // Returns a lazy query over the model's list, re-evaluated on every enumeration with
            // the current ProductId, LicensedProductId and OnlineServiceInfo.
            get
            {
                // The home view shows the model's list unfiltered; it may be null here.
                if (!this.ProductId.HasValue)
                {
                    return this.MessageModel.Messages;
                }

                // In the product view a null model list becomes an empty sequence (at the end of
                // this getter).
                if (this.MessageModel.Messages != null)
                {
                    // Without online info, a message matches when its product_id collection
                    // contains LicensedProductId. With online info, a message matches when any of
                    // its delivery_message_product entries has an id equal to RelatedProductId.
                    if (this.OnlineServiceInfo == null)
                    {
                        //指定した商品のみ
                        return this.MessageModel.Messages.Where(m => (m.product_id != null) && m.product_id.Contains(this.LicensedProductId));
                    }
                    else
                    {
                        //指定した商品と関連する商品
                        return this.MessageModel.Messages.Where(m =>  
                            (m.delivery_message_product != null) && 
                            m.delivery_message_product.Any(p => p.id == this.OnlineServiceInfo.RelatedProductId));
                    }
                }
                // Empty rather than null, so product-view callers can always enumerate.
                return Enumerable.Empty<DeliveryMessage>();
            }
        }
        #endregion

        #region Mypageメッセージ

        /// <summary>
        /// マイページのお知らせ情報の取得
        /// </summary>
        public IEnumerable<MyPageMessage> MyPageMessages
        {
            // Unlike Messages, these are never filtered by product id. The product view shows
            // either all of them or none.
            get
            {
                // A missing model yields an empty sequence.
                if (this.MyPageMessageModel == null)
                {
                    return Enumerable.Empty<MyPageMessage>();
                }

                // The home view shows every My Page message.
                if (!this.ProductId.HasValue)
                {
                    return this.MyPageMessageModel.Messages;
                }

                // A product without online service info shows no My Page messages.
                if (this.OnlineServiceInfo == null)
                {
                    return Enumerable.Empty<MyPageMessage>();
                    
                }

                // A product with online service info shows the full, unfiltered list.
                return this.MyPageMessageModel.Messages;
            }
        }

        /// <summary>
        /// マイページのお知らせ情報のCompleteUrlパース
        /// </summary>
        public event EventHandler<UrlEventArgs> MyPageMessageRequest;

        /// <summary>
        ///  URL発行処理(ブラウザ起動)
        /// </summary>
        /// <param name="url">URL</param>
        private void OnMyPageMessageRequest(string url)
        {
            // No subscriber means the URL is not opened.
            if (this.MyPageMessageRequest == null)
            {
                return;
            }
            // Passes the message's CompleteUrl to the subscriber.
            this.MyPageMessageRequest(this, new UrlEventArgs(url));
        }
        #endregion

        #region 詳細画面

        /// <summary>
        /// 選択されたメッセージ
        /// </summary>
        private DeliveryMessage selectedMessage;
        /// <summary>
        /// 選択されたメッセージ
        /// </summary>
        public DeliveryMessage SelectedMessage
        {
            // The current message for the detail view and the anchor for Prev and Next.
            get
            {
                return this.selectedMessage;
            }
            set
            {
                // Every assignment, including the paging moves, sets the message's IsAlreadyRead
                // flag; a message that was unread is also queued as read for the server.
                this.selectedMessage = value;
                if (!value.IsAlreadyRead)
                {
                    MessageReadSender.Singleton.Send(value.id);
                }
                // 閲覧済みフラグを立てる
                value.IsAlreadyRead = true;
                // Notifies after the read flag is set, so a refreshed view sees the message as
                // read.
                this.OnPropertyChanged(nameof(SelectedMessage));
            }
        }
        #endregion

        #region DataList更新処理
        /// <summary>
        /// DataListの更新を行います
        /// </summary>
        public void RefreshDataList()
        {
            // Only re-announces the display properties; no model data is reloaded here.
            this.RefreshDisplay();
        }

        /// <summary>
        /// メッセージ選択時のURL遷移処理を実行します
        /// </summary>
        /// <param name="message">メッセージ</param>
        public void SetSelectedMessageWithOpenUrl(DeliveryMessage message)
        {
            // Selection happens first and marks the message read. Only the ObtatoMessage type
            // also opens its url_link in the browser, with a fixed maintenance code and message.
            this.SelectedMessage = message;
            if (message.MessageType == DeliveryMessageType.ObtatoMessage)
            {
                // 外部起動処理
                ShowWebUtility.ShowWeb(
                    message.url_link,
                    61405,
                    2001,
                    Resources.L61405_2001);
            }
        }

        #endregion

        #region プロパティの更新
        /// <summary>
        /// 通知情報が来ているかどうか
        /// </summary>
        public bool MessageExist
        {
            get
            {
                // visibleConvert counts a licence button as visible when it is not yet done and is
                // needed. In the product view the entry's Code must also equal ProductId. For
                // example, with ProductId 5, an entry with Code 5, need true and done false
                // counts; Code 7 does not.
                Func<bool, int, int?, bool, bool> visibleConvert = (isNeed, code, productId, isAlreadyClicked) =>
                    (!isAlreadyClicked && (productId.HasValue ? ((code == productId.Value) && isNeed) : isNeed));

                // visibleConvert2 keeps only unread messages when logged in with the unread filter
                // on, and keeps every message otherwise.
                Func<bool, bool, bool, bool> visibleConvert2 = (isLoggedIn, isOnlyShowUnread, isAlreadRead) =>
                    (isLoggedIn ? (isOnlyShowUnread ? !isAlreadRead : true) : true);

                // Any one condition makes the area non-empty. Because a logged-out user alone
                // returns true, the "no messages" placeholder never appears while logged out.
                // Messages here are filtered by read state, but NoticeItems lists MessageItems
                // unfiltered.
                if ((this.MyPageMessages != null && this.MyPageMessages.Count() > 0) ||  //Mypageメッセージ
                    (this.Messages != null && this.Messages.Any(i => visibleConvert2(this.IsLoggedIn, this.IsOnlyShowUnread, i.IsAlreadyRead))) || //通知情報
                    this.IsUnreadData || //未読オープンデータ
                    !this.IsLoggedIn || //ログインしていない
                    this.IsShowNoProductInstalledMessage || //商品未インストールのお知らせ
                    this.IsShowOfflineError || //ネット利用不可エラー
                    this.IsShowTimeoutError || //タイムアウト
                    this.IsShowNetworkError || //ネットワークエラー
                    this.IsShowUnknownError || //不明エラー
                    this.ProductTabData.ProductLicenseInfo.Any(i => visibleConvert(i.IsNeedLicenseActivation, i.Code, this.ProductId, i.IsLicenseActivationDone)) || //ライセンス認証ボタン
                    this.ProductTabData.ProductLicenseInfo.Any(i => visibleConvert(i.IsNeedUserRegistration, i.Code, this.ProductId, i.IsUserRegistrationDone)) || //ユーザー登録ボタン
                    this.ProductTabData.ProductLicenseInfo.Any(i => visibleConvert(i.IsNeedProductRegistration, i.Code, this.ProductId, i.IsProductRegistrationDone)))  //商品登録ボタン
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 未読の通知情報はありません
        /// </summary>
        public string MessageExistMessage
        {
            get
            {
                // The placeholder text follows the unread filter: with the filter off it reads "no
                // notices", and with it on it reads "no unread notices".
                if (!this.IsOnlyShowUnread)
                {
                    return "お知らせはありません。";
                }
                return "未読のお知らせはありません。";
            }
        }

        /// <summary>
        /// 未読のオープンデータがあります
        /// </summary>
        /// <remarks>
        /// オープンデータは商品情報に依存しないため、商品指定時は常にfalse
        /// </remarks>
        public bool IsUnreadData
        {
            get
            {
                // Open data is not tied to a product, so every product view reports false.
                if (this.ProductId.HasValue)
                {
                    return false;
                }

                // True when any shared drive-data view model has ReadFlg set.
                return this.MainViewModel.OpenDataViewModel.ObtatoDriveDataViewModels.Any(i => i.ReadFlg);
            }
        }

        /// <summary>
        /// Starts true, so the unread filter is on from the first Refresh.
        /// </summary>
        private bool isOnlyShowUnread = true;
        /// <summary>
        /// 未読の通知情報のみを表示するのフラグの値の取得または設定
        /// </summary>
        public bool IsOnlyShowUnread
        {
            get
            {
                return this.isOnlyShowUnread;
            }
            set
            {
                // No equality check: every assignment notifies, rebuilds FilteredMessages and
                // re-announces the display.
                this.isOnlyShowUnread = value;
                this.OnPropertyChanged(nameof(IsOnlyShowUnread));
                // Rebuilt before RefreshDisplay so paging sees the new filter.
                this.UpdateFilteredMessages();
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// TLS1.2使用可否取得情報を表すプロパティ
        /// TLS1.2使用可否に判定結果が「使用不可」と表示される場合にのみtrueとしたい
        /// </summary>
        public bool IsShowTls12NavigationMessage
        {
            // Read from the SecurityInfoModel singleton on every access; nothing is cached here.
            get { return SecurityInfoModel.Instance.IsVisibleTls12NavigationMessage; }
        }
        #endregion
        #region Itemsの取得

        /// <summary>
        /// マイページのお知らせ情報
        /// </summary>
        public IEnumerable<MyPageMessage> MyPageMessageItems
        {
            get
            {
                // MyPageMessages never returns null in the code shown, so this guard only protects
                // against future changes.
                if (this.MyPageMessages != null)
                {
                    return this.MyPageMessages;
                }
                return Enumerable.Empty<MyPageMessage>();
            }
        }

        /// <summary>
        /// 通知情報
        /// </summary>
        public IEnumerable<DeliveryMessage> MessageItems
        {
            get
            {
                // Passes Messages through unfiltered, so the home view can still yield a null
                // model list. The guard turns that into an empty sequence.
                if (this.Messages != null)
                {
                    return this.Messages;
                }
                return Enumerable.Empty<DeliveryMessage>();
            }
        }

        /// <summary>
        ///  商品情報を取得
        /// </summary>
        public IEnumerable<ProductLicenseInfo> ProductLicenseInfoItems
        {
            get
            {
                // Falls back to an empty sequence when either the tab data or its licence list is
                // null.
                if ((this.ProductTabData != null) && (this.ProductTabData.ProductLicenseInfo) != null)
                {
                    return this.ProductTabData.ProductLicenseInfo;
                }
                else
                {
                    return Enumerable.Empty<ProductLicenseInfo>();
                }
            }
        }

		/// <summary>
		/// お知らせ情報を取得
		/// </summary>
		public IEnumerable<object> NoticeItems
		{
			get
			{
				IEnumerable<object> allItems;

				// A lazy Concat chain whose order is the display order. It starts with My Page
				// messages, then the TLS notice.
				allItems =
					this.MyPageMessageItems.Cast<object>();

                // The TLS notice is a fresh instance each time the getter runs.
                if (this.IsShowTls12NavigationMessage)
                {
                    allItems =
                        allItems.Concat(new object[]{ new Tls12NavigationMessage() });
                }

				// Licence entries are not filtered by ProductId. One entry that needs both
				// activation and user registration appears twice, once in each group.
				allItems =
					allItems.Concat(
						this.ProductLicenseInfoItems.Where(d => d.IsNeedLicenseActivation).Cast<object>()).Concat(
						this.ProductLicenseInfoItems.Where(d => d.IsNeedUserRegistration).Cast<object>());

				// The login suggestion sits between the user-registration entries and the
				// product-registration entries.
				if (this.IsSuggestMessage)
				{
					allItems = allItems.Concat(new object[] { new LoginInformationModel() });
                }

				// Product-registration entries come next, then every delivery message in Messages,
				// regardless of the unread filter.
				allItems =
					allItems.Concat(
						this.ProductLicenseInfoItems.Where(d => d.IsNeedProductRegistration).Cast<object>()).Concat(
						this.MessageItems.Cast<object>());

				// The status notices follow in a fixed order: unread data, no product installed,
				// offline, timeout, network, and unknown error.
				if (this.IsUnreadData)
				{
					allItems = allItems.Concat(new object[] { new UnreadDataInformationModel() });
				}

				if (this.IsShowNoProductInstalledMessage)
				{
					allItems = allItems.Concat(new object[] { new NoProductInstalledInformationModel() });
				}

				if (this.IsShowOfflineError)
				{
					allItems = allItems.Concat(new object[] { new OfflineErrorInformationModel() });
				}

				if (this.IsShowTimeoutError)
				{
					allItems = allItems.Concat(new object[] { new TimeoutErrorInformationModel() });
				}

				if (this.IsShowNetworkError)
				{
					allItems = allItems.Concat(new object[] { new NetworkErrorInformationModel() });
				}

				if (this.IsShowUnknownError)
				{
					allItems = allItems.Concat(new object[] { new UnknownErrorInformationModel() });
				}

				// The "no messages" placeholder goes last, only when MessageExist finds nothing to
				// show.
				if (!this.MessageExist)
				{
					allItems = allItems.Concat(new object[] { new MessageNotExistInformationModel() });
				}

				// The sequence is lazy. It is re-evaluated on every enumeration and creates new
				// model instances each time.
				return allItems;
			}
		}

		#endregion

        #region Property changed Event
        /// <summary>
        /// プロパティの変更を通知するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティが変更したことを通知する処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raises nothing when there are no subscribers, which is the case throughout the
            // constructor.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
