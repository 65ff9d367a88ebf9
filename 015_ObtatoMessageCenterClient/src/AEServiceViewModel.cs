/*
 * Backs a panel of links to the vendor's service, seminar, shop and option pages and to the my
 * page. The constructor copies each page URL from the main view model's UrlManager into a
 * read-only property and builds two commands that take a URL string. Both commands look the URL up
 * in a fixed URL-to-log-target list, write an operation log entry when it matches, and then open
 * the page. ExecAEService always opens the page through ShowWeb. The my-page command uses the
 * signed-in browser call when the user is logged in.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// AEサービス制御用のインフォメーション表示制御クラス
    /// </summary>
    class AEServiceViewModel : INotifyPropertyChanged
    {
        #region コンストラクタ

        /// <summary>
        /// The parameterless constructor leaves MainViewModel, both commands and every URL property
        /// null.
        /// </summary>
        public AEServiceViewModel()
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mainViewModel">MainViewModel</param>
        public AEServiceViewModel(InformationWindowViewModel mainViewModel)
        {
            // MainViewModel is kept for the my-page command, which reads MyPageURL,
            // ShowWebWithAuth and the window handle from it each time it runs.
            this.MainViewModel = mainViewModel;

            // マイページ処理
            MypageCommand = new DelegateCommand<string>(MyPageCommand_Execute);
            // AEサービスページ起動処理
            ExecAEServiceCommand = new DelegateCommand<string>(ExecAEService);

            // URL
            ObtatoPapPageURL = mainViewModel.UrlManager.ObtatoPapPageURL;
            // The URLs are read once here; later changes in UrlManager are not seen by these
            // properties or by the log lookup that keys on them.
            RegInfoChangePageURL = mainViewModel.UrlManager.RegInfoChangePageURL;
            CommonDataPageURL = mainViewModel.UrlManager.CommonDataPageURL;
            OpEfficiencyPageURL = mainViewModel.UrlManager.OpEfficiencyPageURL;
            AcquisitionSupportPageURL = mainViewModel.UrlManager.AcquisitionSupportPageURL;
            AddedValueURL = mainViewModel.UrlManager.AddedValueURL;
            ProductSeminarURL = mainViewModel.UrlManager.ProductSeminarURL;
            SuppliesPurchaseURL = mainViewModel.UrlManager.SuppliesPurchaseURL;
            ProductIntroURL = mainViewModel.UrlManager.ProductIntroURL;
        }
        #endregion

        #region メンバー変数
        /// <summary>
		/// メインViewModel
		/// </summary>
        protected InformationWindowViewModel MainViewModel { get; private set; }
        #endregion

        #region コマンド
        /// <summary>
        /// コマンド処理
        /// </summary>
        public DelegateCommand<string> MypageCommand { get; private set; }

        /// <summary>
        /// コマンド処理
        /// </summary>
        public DelegateCommand<string> ExecAEServiceCommand { get; private set; }
        #endregion

        #region プロパティ
        /// <summary>
        /// ＰＡＰページＵＲＬ
        /// </summary>
        public string ObtatoPapPageURL { get; private set; }

        /// <summary>
        /// 会社情報・アカウント登録情報変更ページＵＲＬ
        /// </summary>
        public string RegInfoChangePageURL { get; private set; }

        /// <summary>
        /// 共通データ利用ページＵＲＬ
        /// </summary>
        public string CommonDataPageURL { get; private set; }

        /// <summary>
        /// 業務効率化ページＵＲＬ
        /// </summary>
        public string OpEfficiencyPageURL { get; private set; }

        /// <summary>
        /// 導入支援制度ページＵＲＬ
        /// </summary>
        public string AcquisitionSupportPageURL { get; private set; }

        /// <summary>
        /// 付加サービスページＵＲＬ
        /// </summary>
        public string AddedValueURL { get; private set; }

        /// <summary>
        /// 関連セミナーページＵＲＬ
        /// </summary>
        public string ProductSeminarURL { get; private set; }

        /// <summary>
        /// ショップ購入ページＵＲＬ
        /// </summary>
        public string SuppliesPurchaseURL { get; private set; }

        /// <summary>
        /// 関連製品・オプション製品のご紹介ページURL
        /// </summary>
        public string ProductIntroURL { get; private set; }
        #endregion

        #region AEサービス処理
        /// <summary>
        /// ＡＥサービスページに遷移します。
        /// </summary>
        /// <param name="url">URL</param>
        private void ExecAEService(string url)
        {
            // 操作ログ対象取得
            var opeLog = GetUrlAndLogTarget()
                .Where(t => t.Key == url)
                .FirstOrDefault();
            
            // FirstOrDefault yields a pair with a null key and value when no list key equals url,
            // so comparing with default separates a miss from a match; an unlisted URL is opened
            // without a log entry.
            if (!opeLog.Equals(default(KeyValuePair<string, string>)))
            {
                // The value half of the matched pair is the log target written; the second
                // argument is passed as null.
                Ymc.OpeLog.OpeLogger18.Instance.WriteOperationLog(opeLog.Value, null);
            }

            // This runs whether or not the user is logged in; 61405, 2001 and the L61405_2001 text
            // are the same pair and message that MyPageCommand_Execute logs when its signed-in
            // open fails.
            ShowWebUtility.ShowWeb(url, 61405, 2001,
                Obtato.MessageCenter.Client.Properties.Resources.L61405_2001);
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// マイページ情報表示
        /// </summary>
        /// <param name="url"></param>
        private void MyPageCommand_Execute(string url)
        {
            // URL(絶対パス)。
            string targetURL =
                string.IsNullOrEmpty(url) ?
                MainViewModel.UrlManager.MyPageURL : url;

            // 操作ログ対象取得
            var opeLog = GetUrlAndLogTarget()
                .Where(t => t.Key == url)
                .FirstOrDefault();
            
            // The lookup keys on url as passed, not on targetURL, so a null or empty argument that
            // falls back to MyPageURL is matched against the list as null or empty; the check
            // itself works as in ExecAEService.
            if (!opeLog.Equals(default(KeyValuePair<string, string>)))
            {
                Ymc.OpeLog.OpeLogger18.Instance.WriteOperationLog(opeLog.Value, null);
            }

            // When logged in, the page goes through ShowWebWithAuth with the main window's handle;
            // otherwise ShowWeb opens it without automatic sign-in.
            if (Obtato.CommonApp.CCProxy.Communication.Communicate.AppModel
                    .Singleton.IsLoggedIn)
            {
                // Any exception from the signed-in open is caught and written to the error log
                // with maintenance code 61405/2001, so the command returns normally and no second
                // attempt through ShowWeb is made.
                try
                {
                    MainViewModel.ShowWebWithAuth.Execute(
                        MainViewModel.Host.WindowManager.WindowHandle, targetURL, false);
                }
                catch (System.Exception exp)
                {
                    Log.Logger.Instance.Error(
                        new Obtato.MessageCenter.Client.Log.MaintenanceCode(61405, 2001),
                        Obtato.MessageCenter.Client.Properties.Resources.L61405_2001, exp);
                }
            }
            else
            {
                ShowWebUtility.ShowWeb(targetURL, 61405, 2001,
                    Obtato.MessageCenter.Client.Properties.Resources.L61405_2001);
            }

        }

        /// <summary>
        /// 遷移先URLとその操作先を設定します。
        /// </summary>
        /// <returns></returns>
        private IEnumerable<KeyValuePair<string, string>> GetUrlAndLogTarget()
        {
            // The pairs are produced lazily on each call, so they always hold the current property
            // values; when two properties share a URL, the earlier pair wins because callers take
            // the first match.
            yield return new KeyValuePair<string, string>(
                this.ObtatoPapPageURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.PAP);
            yield return new KeyValuePair<string, string>(
                this.RegInfoChangePageURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_REGINFO_CHANGE);
            yield return new KeyValuePair<string, string>(
                this.CommonDataPageURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.ODLDSP);
            yield return new KeyValuePair<string, string>(
                this.OpEfficiencyPageURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_OP_EFFICIENCY);
            yield return new KeyValuePair<string, string>(
                this.AcquisitionSupportPageURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_IMPORT_SUPPORT);
            yield return new KeyValuePair<string, string>(
                this.AddedValueURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_ADDON);
            yield return new KeyValuePair<string, string>(
                this.ProductSeminarURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_SEMINAR);
            yield return new KeyValuePair<string, string>(
                this.SuppliesPurchaseURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_SHOP);
            // ProductIntroURL ends the list; a URL property added to this class is logged only
            // once it also has a pair here.
            yield return new KeyValuePair<string, string>(
                this.ProductIntroURL,
                Obtato.MessageCenter.Client.Ymc.OpeLog.OpeLog.MC_OPTION);
        }
        #endregion

        #region INotifyPropertyChanged メンバー
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when anyone is subscribed; the URL properties
        /// are set only in the constructor and raise no notifications.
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
