/*
 * Gives a host application one object through which it runs license activation or deactivation at
 * startup, reads license details and stored network settings, opens the version, user registration
 * and network setting dialogs, and runs a background download of center information. The
 * constructor builds the ProductInfo that almost every other method reloads before reading, and it
 * checks the system date first. DoLicenseAuth picks the deactivation or startup path; the startup
 * path may show contract-term notices, prompt for urgent updates, launch updater executables
 * beside this assembly, start a user registration thread and start the message center. One
 * CenterDownload instance is created on first use and reused. It reports status either by posting
 * a window message or through a callback, and the last status and customer number are kept in
 * fields. Dialogs use the handle given to SetMainWindowHandle as their owner, or the process main
 * window when none was set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

using Obtato.YmActivate.AgreementTermMessageDialog;
using Obtato.YmActivate.Center;
using Obtato.YmActivate.NetworkSettingDialog;
using Obtato.YmActivate.Version;
using Obtato.YmActivate.Wizard.Model;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic.Registration;
using Obtato.IxroTo.Def;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Properties;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmWorkflow.Transaction;

namespace Obtato.YmActivate
{
    /// <summary>
    /// ライセンス認証管理の外部から利用するクラスです。
    /// </summary>
    public sealed class ProxyEntryPoint : IDisposable
    {
        #region PrivateFields

        /// <summary>センター情報配信オブジェクト</summary>
        CenterDownload _centerDownload = null;

        /// <summary>最後に発生したセンターダウンロード状態</summary>
        CenterDownloadStatus _lastDownloadStatus;

        /// <summary>WindowHandle</summary>
        Int32 _wHandle = 0;

        /// <summary>MsgId</summary>
        Int32 _msgId = 0;

        /// <summary>
        /// Static, so every instance of this class logs through the same Logger.
        /// </summary>
        private static readonly Logger logger = new Logger();

        /// <summary>製品起動時使用コールバック関数(DLL)</summary>
        private Action<int> downloadCallback = null;

        #endregion

        #region PublicProperity

        /// <summary>
        /// 最終顧客番号
        /// 環境設定からセンター情報取得は可能だが
        /// ユーザ登録時は顧客番号が必要で、その際
        /// 顧客番号はダウンロード処理内で採番さ
        /// れるため、その顧客番号（最終採番顧客
        /// 番号）を参照できるようにしておく。
        /// </summary>
        public String LastCustomerNumber { get; private set; }

        #endregion

        #region CenterDownloadActions

        /// <summary>
        /// センターダウンロードステータスハンドラ(終了時にポストメッセージ)
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生引数</param>
        void downloadHandler(object sender, CenterDownloadStatusEventArgs e)
        {
            // Event handler used by StartCenterDownload; it runs on whatever thread CenterDownload
            // raises DownloadStatusChanged from.
            logger.Debug("【センターダウンロード】ステータス通知:" + e.Status.ToString());
            // Recorded before posting so GetLastStatusOnCenterDownload already reflects this
            // status when the host handles the message.
            _lastDownloadStatus = e.Status; //ステータスを残しておく。

            // The enum's integer value becomes wParam and lParam stays 0. For example, a status
            // whose value is 2 reaches the host window as wParam 2 with message id _msgId.
            IntPtr po = (IntPtr)(int)e.Status; //$結果ステータスを格納したポインタ
            // PostMessage queues the message and returns without waiting for the window to process
            // it. _wHandle and _msgId are assigned before Download is called, so they are in place
            // for the first status.
            NativeMethods.PostMessage((IntPtr)_wHandle, _msgId, po, (IntPtr)0); //$ポストメッセージ
        }

        /// <summary>
        /// Event handler used by StartCenterDownloadWithCallback; it records the status and then
        /// calls the host callback inside the same event raise.
        /// </summary>
        void CenterDownload_DownloadStatusChanged(object sender, CenterDownloadStatusEventArgs e)
        {
            logger.Debug("【センターダウンロード】ステータス通知:" + e.Status.ToString());
            _lastDownloadStatus = e.Status; //ステータスを残しておく。
            // With no callback stored, the status is only recorded.
            if (downloadCallback != null)
                downloadCallback((int)e.Status);
        }


        /// <summary>
        /// 顧客番号取得結果を保存
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">顧客番号の確定情報</param>
        void CenterDownload_CustomerNumberFixed(object sender, CenterDownload.CustomerNumberEventArgs e)
        {
            // Fires during a download when a customer number is settled, so registration code can
            // read the number that the download assigned.
            LastCustomerNumber = e.CustomerNumber;
        }

        /// <summary>
        /// センター情報配信を開始します。(非同期)
        /// </summary>
        public bool StartCenterDownload(String faqUrl, String newsUrl, String faqFilePath, String newsFilePath, Boolean isNeedRefreshCustomerNo, int customerNoAlternative, Int32 wHnd, Int32 msgId)
        {
            // Window-message variant: validation, handler swap, configuration and start all sit
            // inside one try, so any failure ends in a false return.
            try
            {
                // A second start while one is running is refused before handlers, target window or
                // settings change.
                if (IsCenterDownloadExecuting())
                {
                    logger.Info(new MaintenanceCode(19201), "既にセンター取得処理が開始されています。");
                    return false;
                }

                logger.Info(new MaintenanceCode(19200), "センター情報取得開始。");

                // The downloader is built once and reused by both start methods. The customer
                // number handler is attached only here, so it is never attached twice.
                if (_centerDownload == null)
                {
                    _centerDownload = new CenterDownload(productInfo);
                    _centerDownload.DownloadStatusChanged += new EventHandler<CenterDownloadStatusEventArgs>(downloadHandler);
                    _centerDownload.CustomerNumberFixed += new EventHandler<CenterDownload.CustomerNumberEventArgs>(CenterDownload_CustomerNumberFixed);
                }
                // Removing both status handlers and then adding downloadHandler leaves exactly one
                // status handler, whichever start method ran before. A fresh delegate removes a
                // matching subscription because delegate equality compares target and method, and
                // removing an absent handler does nothing. For example, after an earlier callback
                // start, the callback handler is dropped here and downloadHandler is attached
                // once.
                _centerDownload.DownloadStatusChanged -= new EventHandler<CenterDownloadStatusEventArgs>(CenterDownload_DownloadStatusChanged);
                _centerDownload.DownloadStatusChanged -= new EventHandler<CenterDownloadStatusEventArgs>(downloadHandler);
                _centerDownload.DownloadStatusChanged += new EventHandler<CenterDownloadStatusEventArgs>(downloadHandler);
                // Reset so the previous run's status is not reported before this run's first
                // event.
                _lastDownloadStatus = CenterDownloadStatus.NotExecuted;
                _centerDownload.FaqFilePath = faqFilePath;
                _centerDownload.InfoFilePath = newsFilePath;
                _centerDownload.IsNeedRefreshCustomerNo = isNeedRefreshCustomerNo;
                // The alternative customer number is passed as its decimal text, for example 0
                // becomes "0".
                _centerDownload.NonRegisterCustomerNo = customerNoAlternative.ToString();
                // Timeout is read from the stored network settings on each start, so a changed
                // setting applies to the next download.
                _centerDownload.TimeoutSec = NetworkSettingRegistry.GetTimeoutSec();

                // The target window and message id are overwritten on each start; later statuses
                // from this run go to the newest values.
                _wHandle = wHnd;
                _msgId = msgId;

                // Returns once Download has been called; completion and errors arrive later as
                // posted status messages.
                _centerDownload.Download();

                return true;
            }
            catch (Exception ex)
            {
                // Setup or start failures are logged and reported as false, the same value as the
                // already-running case.
                logger.Error(new MaintenanceCode(19201), "センターからの情報取得を開始できませんでした。", ex);
                return false;
            }
        }
        /// <summary>
        /// センター情報配信を開始します。
        /// (コールバック非同期)
        /// </summary>
        /// <param name="faqUrl">FAQ取得先URL</param>
        /// <param name="newsUrl">お知らせ取得先URL</param>
        /// <param name="faqFilePath">FAQファイルの保存先</param>
        /// <param name="newsFilePath">お知らせファイルの保存先</param>
        /// <param name="isNeedRefreshCustomerNo">顧客番号の更新要否</param>
        /// <param name="customerNoAlternative">新規顧客登録時の代理顧客番号</param>
        /// <param name="callback">ステータス更新通知用コールバック</param>
        public bool StartCenterDownloadWithCallback(String faqUrl, String newsUrl, String faqFilePath, String newsFilePath, Boolean isNeedRefreshCustomerNo, int customerNoAlternative, Action<int> callback)
        {
            // Callback variant; it mirrors StartCenterDownload but attaches
            // CenterDownload_DownloadStatusChanged and stores the callback instead of a window
            // target.
            try
            {
                if (IsCenterDownloadExecuting())
                {
                    logger.Info(new MaintenanceCode(19201), "既にセンター取得処理が開始されています。");
                    return false;
                }

                logger.Info(new MaintenanceCode(19200), "センター情報取得開始。");

                if (_centerDownload == null)
                {
                    _centerDownload = new CenterDownload(productInfo);
                    _centerDownload.DownloadStatusChanged += new EventHandler<CenterDownloadStatusEventArgs>(CenterDownload_DownloadStatusChanged);
                    _centerDownload.CustomerNumberFixed += new EventHandler<CenterDownload.CustomerNumberEventArgs>(CenterDownload_CustomerNumberFixed);
                }
                // Same swap as in the window variant, in reverse: afterwards only the callback
                // handler is attached.
                _centerDownload.DownloadStatusChanged -= new EventHandler<CenterDownloadStatusEventArgs>(downloadHandler);
                _centerDownload.DownloadStatusChanged -= new EventHandler<CenterDownloadStatusEventArgs>(CenterDownload_DownloadStatusChanged);
                _centerDownload.DownloadStatusChanged += new EventHandler<CenterDownloadStatusEventArgs>(CenterDownload_DownloadStatusChanged);
                _lastDownloadStatus = CenterDownloadStatus.NotExecuted;
                _centerDownload.FaqFilePath = faqFilePath;
                _centerDownload.InfoFilePath = newsFilePath;
                _centerDownload.IsNeedRefreshCustomerNo = isNeedRefreshCustomerNo;
                _centerDownload.NonRegisterCustomerNo = customerNoAlternative.ToString();
                _centerDownload.TimeoutSec = NetworkSettingRegistry.GetTimeoutSec();

                // Stored before Download starts so the first status reaches the new callback. It
                // replaces any callback from an earlier start.
                downloadCallback = callback;

                _centerDownload.Download();

                return true;
            }
            catch (Exception ex)
            {
                logger.Error(new MaintenanceCode(19201), "センターからの情報取得を開始できませんでした。", ex);
                return false;
            }

        }


        /// <summary>
        /// センターダウンロードが実行中かチェックします。
        /// </summary>
        /// <returns>実行中の場合true、実行中でない場合false。</returns>
        public bool IsCenterDownloadExecuting()
        {
            // Before any start there is no downloader, so nothing can be running.
            if (_centerDownload == null)
                return false;
            // Running only when GetStatus reports THREAD_EXECUTEING; any other thread status
            // counts as not running.
            if (_centerDownload.GetStatus(1000) == ThreadStatus.THREAD_EXECUTEING)
                return true;
            return false;
        }

        /// <summary>
        /// センターダウンロードスレッドをキャンセルします。
        /// </summary>
        public void CancelCenterDownload()
        {
            // Without a downloader the call returns silently.
            if (_centerDownload == null)
            {
                return;
            }

            _centerDownload.SetCancel();
        }

        /// <summary>最後発生したセンターダウンロードステータスを返します。</summary>
        /// <returns>最後発生したセンターダウンロードステータス</returns>
        public int GetLastStatusOnCenterDownload()
        {
            // Cast from the enum; it reads NotExecuted from each start until the first status
            // event of that run.
            return (int)_lastDownloadStatus;
        }

        /// <summary>
        /// 最後にエラーが発生したURLを返します。
        /// </summary>
        /// <returns>最後のエラーが発生したURL</returns>
        public String GetLastErrorUrl()
        {
            // Null until a download has been started at least once.
            if (_centerDownload == null)
                return null;
            return _centerDownload.GetLastErrorUrl();
        }

        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            // If no download was ever started there is nothing to release.
            if (_centerDownload != null)
            {
                _centerDownload.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        #region PublicActions

        /// <summary>バージョン情報ダイアログを表示する。</summary>
        /// <returns>
        ///   処理結果<para />
        ///   -1：失敗<para />
        ///    0：成功
        /// </returns>
        public int ShowVersionInfoWindow(String args)
        {
            try
            {
                // Reload so the dialog shows the product data as it is now.
                productInfo.Reload();

                mc = new MaintenanceCode(19000);
                logger.Info(mc, "バージョン情報ダイアログを表示します。");

                var versionInfo = new VersionInfoUI(productInfo, args);
                // The owner is the handle from SetMainWindowHandle, or the process main window
                // when none was set.
                SetParentWindow(versionInfo, GetMainWindowHandle());
                // Modal; 0 is returned only after the dialog closes.
                versionInfo.ShowDialog();
            }
            catch (Exception ex)
            {
                // A local Logger is created here for the error entry instead of the static one.
                var logger = new Logger();
                logger.Error(new MaintenanceCode(19001, 1), "バージョン情報ダイアログでエラーが発生しました。", ex);
                return -1;
            }

            return 0;
        }

        /// <summary>ユーザー登録画面を表示します。</summary>
        /// <returns>
        ///   処理結果<para />
        ///   -1：失敗<para />
        ///    0：成功
        /// </returns>
        public int ShowRegistUserDialog()
        {
            try
            {
                logger.Info(new MaintenanceCode(19020), "ユーザー登録画面を表示します。");

                // Passing true marks the call as direct. The returned thread is not awaited, so 0
                // means registration was started or not needed, not that it finished.
                ExecUserEntry(true);
            }
            catch (Exception ex)
            {
                // IDLELOG出力
                logger.Error(new MaintenanceCode(19021, 1), "ユーザー登録画面表示でエラーが発生しました。", ex);
                // -1 only when an exception escapes before the thread starts; errors inside the
                // registration thread do not reach here.
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// ネットワーク設定ダイアログを表示します。
        /// </summary>
        /// <param name="helpPath">ヘルプファイルのパス</param>
        /// <param name="contextID">ヘルプ用のコンテキストID</param>
        /// <returns>
        /// 処理結果
        /// -1:失敗
        /// 0:成功
        /// </returns>
        public int ViewNetworkSettingDialog(String helpPath, UInt32 contextID)
        {
            try
            {
                mc = new MaintenanceCode(19010);
                logger.Info(mc, "ネットワーク設定ダイアログを表示します。");
                // The dialog is built from the module ID as text, the module generation and the
                // caller's help file and context ID. Unlike the version dialog, no owner window is
                // assigned.
                SelectShowDialog dialog = new SelectShowDialog(productInfo.ModuleDefInfo.ID.ToString(), productInfo.ModuleDefInfo.Generation,
                    new NetworkSettingDialog.Model.HelpParameter { HelpPath = helpPath, ContextId = contextID });
                // Modal; returns after the user closes the dialog.
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger localLogger = new Logger();
                localLogger.Error(new MaintenanceCode(19011, 1), "ネットワーク設定ダイアログでエラーが発生しました。", ex);
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// センター情報自動の起動有無を取得する。
        /// </summary>
        /// <returns>1：センター情報自動起動する、0：センター情報を自動起動しない</returns>
        public int GetCenterAutoReload()
        {
            // Each settings getter builds a new registry object and loads it for the current
            // module ID, so it reports the stored value at call time. The field always holds the
            // most recently loaded settings.
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            // Maps the flag to 1 for on and 0 for off for callers that take integers.
            return networkSettinrRegistry.IsCenterAutoReload ? 1 : 0;
        }

        /// <summary>
        /// オンラインアップデート自動実行設定の有無を取得する
        /// </summary>
        /// <returns>1：必要、0：不要</returns>
        public int GetOnlineUpdateExec()
        {
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsUpdateAutoMode ? 1 : 0;
        }

        /// <summary>
        /// オンラインモジュール自動実行設定の有無を取得する
        /// </summary>
        /// <returns>1：必要、0：不要</returns>
        public int GetOnlineModuleExec()
        {
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsOnlineModuleExec ? 1 : 0;
        }

        /// <summary>
        /// 仕訳アドバイザー機能設定の「した」か「しない」を返します。
        /// </summary>
        /// <returns>1：仕訳アドバイザー機能した、0：仕訳アドバイザー機能しない</returns>
        public int GetShiwakeAdvisorMode()
        {
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsShiwakeAdvisorMode ? 1 : 0;
        }

        /// <summary>
        /// 「HTTP通信のタイムアウト時間設定」に設定されている秒を返します
        /// </summary>
        /// <returns>タイムアウト時間</returns>
        public int GetTimeOutSec()
        {
            // Loaded fresh like the other getters; the stored seconds value is returned unchanged.
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.TimeOutSec;
        }

        /// <summary>
        /// 「お知らせを表示する」の設定の有無を取得する
        /// </summary>
        /// <returns>ネットワーク設定：IsShowObtatoInfo</returns>
        public bool GetShowObtatoInfo()
        {
            // This and the next three getters return the flag as a bool instead of 1/0.
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsShowObtatoInfo;
        }


        /// <summary>
        /// 「すべての情報を表示する」の設定の有無を取得する
        /// </summary>
        /// <returns>ネットワーク設定：IsShowAllInfo</returns>
        public bool GetShowAllInfo()
        {
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsShowAllInfo;
        }

        /// <summary>
        /// 「よく見られるFAQ」の設定の有無を取得する
        /// </summary>
        /// <returns>ネットワーク設定：IsShowFAQ</returns>
        public bool GetShowFAQ()
        {
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsShowFAQ;
        }

        /// <summary>
        /// クイックナビゲーター従来モードの設定の有無を取得する
        /// </summary>
        /// <returns>ネットワーク設定：IsQuickNavigatorClassicalMode</returns>
        public bool GetQuickNavigatorClassicalModeSetting()
        {
            networkSettinrRegistry = new NetworkSettingRegistry();
            networkSettinrRegistry.Load(productInfo.ModuleDefInfo.ID);
            return networkSettinrRegistry.IsQuickNavigatorClassicalMode;
        }
        #endregion
        #region PrivateFields

        /// <summary>
        /// ライセンス認証管理メッセージID取得クラス
        /// </summary>
        private MaintenanceCode mc;

        /// <summary>
        /// ネットワークの設定内容オブジェクト
        /// </summary>
        private NetworkSettingRegistry networkSettinrRegistry;

        /// <summary>
        /// 製品情報
        /// </summary>
        private ProductInfo productInfo;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ライセンス認証管理の外部から利用するクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="productExePath">製品のパス</param>
        public ProxyEntryPoint(string productExePath)
        {
            // On any failure the error is logged and rethrown, so the caller gets the exception
            // and no instance.
            try
            {
                // Version information is logged before anything else so every session's log starts
                // with it.
                logger.InfoVersionLog();
                logger.Info(new MaintenanceCode(10010), "アオバ ライセンス認証管理が呼び出されました。");
                logger.Debug(string.Format("productExePath:{0}", productExePath));

                // ClientInfo is initialized first because the date check below reads
                // ClientInfo.Instance.HasSystemDateError.
                ClientInfo.Instance.Initialize();
                logger.Debug("ClientInfo初期化完了");

                // 呼び出し元（製品）の情報を取得
                productInfo = new ProductInfo(productExePath);
                // productInfo must be assigned here: almost every public method dereferences it.
                logger.Debug("ProductInfo初期化完了");

                // システム日付が古い事を確認
                MinimumSystemDateChecker.CheckSystemDate(productInfo.ModuleDefInfo);
                // The flag is read from ClientInfo after the checker has run against the module
                // definition.
                if (ClientInfo.Instance.HasSystemDateError)
                {
                    // システム日付の異常から復旧する
                    if (!SystemDateErrorRestore.TryRestore(ClientInfo.Instance))
                    {
                        // Shown only when restoring from the date error fails; construction still
                        // completes normally.
                        SuspendableMessageBox.Show(Resources.M001, Resources.ActivateCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(new MaintenanceCode(10012), "アオバ ライセンス認証管理の初期化ができませんでした。", ex);
                // throw without an operand keeps the original stack trace.
                throw;
            }
        }
        #endregion

        #region PublicMethods

        /// <summary>
        /// ライセンス認証を行います。<para />
        /// 製品起動時または製品のメインメニューでライセンス認証を行う際に利用します。
        /// </summary>
        /// <param name="args">起動引数</param>
        /// <returns>起動結果のステータス</returns>
        public int DoLicenseAuth(string args)
        {
            // Returns an int form of ProductStartupStatus; exceptions never leave this method.
            try
            {
                productInfo.Reload();

                // Arguments are split on single spaces, and each piece is trimmed and upper-cased
                // below. For example, " /deauth x" yields "", "/deauth" and "x", and "/deauth"
                // matches "/DEAUTH". A null args throws here and ends in the Error status from the
                // catch.
                string[] argsArray = args.Split(' ');

                //モードを初期化しておく
                ActivationMode mode = ActivationMode.Startup;

                //DEAUTH引数チェック
                foreach (var s in argsArray)
                {
                    //指定されていたら
                    if (s.Trim().ToUpper() == "/DEAUTH")
                    {
                        // The first match decides the mode, and the loop stops there.
                        mode = ActivationMode.Deactivation;
                        logger.Info(new MaintenanceCode(10011), "認証解除モードです。");
                        break;
                    }
                }

                //ライセンス認証解除を試行
                if (mode == ActivationMode.Deactivation)
                {
                    // The deactivation path returns its own status and never falls through to
                    // startup.
                    var startupStatus = TryLicenseDeactivation();
                    logger.Info(new MaintenanceCode(10021), string.Format("ステータスを返却します。（{0}）", startupStatus));

                    return (int)startupStatus;
                }

                //ライセンス認証（製品起動）
                else
                {
                    // Every args value without /DEAUTH takes the normal startup path.
                    var startupStatus = TryStartupProduct();
                    logger.Info(new MaintenanceCode(10022), string.Format("ステータスを返却します。（{0}）", startupStatus));

                    return (int)startupStatus;
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception shows an error box and returns Error, so the host
                // always receives a status code.
                logger.Error(new MaintenanceCode(10099), "アオバ ライセンス認証管理内で不正終了しました。", ex);
                DialogService.ShowErrorMessageBox(Resources.M021);
                var startupStatus = ProductStartupStatus.Error;
                logger.Info(new MaintenanceCode(10022), string.Format("ステータスを返却します。（{0}）", startupStatus));

                return (int)startupStatus;
            }
        }

        /// <summary>
        /// WPFにて表示するウィンドウの親となるメインウィンドウハンドルを設定する
        /// </summary>
        /// <param name="mainWindowHandle">メインウィンドウハンドラ</param>
        public void SetMainWindowHandle(IntPtr mainWindowHandle)
        {
            try
            {
                // Only stores the handle. Call this before DoLicenseAuth or any dialog method so
                // those dialogs are owned by the host window.
                MainWindowHandle = mainWindowHandle;
            }
            catch
            {
            }
        }

        #region ライセンス認証状態の取得

        /// <summary>ライセンス認証状態を取得する。</summary>
        /// <returns>
        ///   ライセンス認証状態<para />
        ///   -1 ：エラー<para />
        ///   0  ：認証済み<para />
        ///   1  ：更新が必要<para />
        ///   100：認証解除対象外<para />
        ///   101：未認証<para />
        ///   102：試用
        /// </returns>
        public int GetActivateStatus()
        {
            // Reloaded first so a change made since the last call is seen; the ActivateStatus is
            // then mapped to the integer codes listed above.
            productInfo.Reload();
            return (int)productInfo.GetActivateStatus().ToProductStartupStatus();
        }

        /// <summary>
        /// 製品グレードを返す。
        /// </summary>
        /// <returns>製品グレード</returns>
        public int GetProductGrade()
        {
            try
            {
                productInfo.Reload();
                // Any failure, such as no current grade definition, turns into -1.
                return (int)productInfo.GetCurrentGradeDefInfo().ID;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the registered license count when fully activated with a registration number; 1
        /// when on trial or when the status is None; otherwise -1. For example, activated but with
        /// no registration number is neither Trial nor None and gives -1.
        /// </summary>
        public int GetLicenseCount()
        {
            productInfo.Reload();
            ActivateStatus activateStatus = productInfo.GetActivateStatus();

            //認証状態判定
            ProductStartupStatus startupStatus = activateStatus.ToProductStartupStatus();

            //製品製番を取得
            ObtatoRegNo regNo = productInfo.GetRegisteredObtatoRegNo();

            //認証済みならば該当ライセンス数を返す
            if (startupStatus == ProductStartupStatus.ActivatedAndNotTrial && regNo != null)
            {
                // Cast from the registration number's LicenseCount.
                return (int)regNo.LicenseCount;
            }
            //認証前かつ試用状態の時だけは、台数=1を返して、そうでなければエラー状態にして置く。
            return (startupStatus == ProductStartupStatus.Trial || activateStatus == ActivateStatus.None) ? 1 : -1;
        }

        /// <summary>
        /// 製品番号（製品製番プレフィックス）を返します。
        /// </summary>
        /// <returns>製品番号</returns>
        public int GetProductID()
        {
            try
            {
                productInfo.Reload();
                // Same pattern as GetProductGrade, but returns the grade's ProductID; failure
                // gives -1.
                return (int)productInfo.GetCurrentGradeDefInfo().ProductID;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns true and the registration number text when one is registered. A skip number
        /// comes back as the mask string rather than its real text. Otherwise it returns false with
        /// number left as string.Empty.
        /// </summary>
        public bool GetObtatoRegNo(out string number)
        {
            productInfo.Reload();
            // Assigned before any lookup so the out parameter is set even when false is returned.
            number = string.Empty;

            var regNo = productInfo.GetRegisteredObtatoRegNo();
            if (regNo != null)
            {
                number = regNo.IsSkip ? MaskStringForSkipNo : regNo.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sixteen 'X' characters, returned in place of a skip registration number.
        /// </summary>
        private static string MaskStringForSkipNo = new string('X', 16); //Xが16枚並んだ文字列生成  元となる文字 × マスクしたい文字数

        /// <summary>
        /// Returns the account number as an int, or -1 when there is no account, no number, or an
        /// exception.
        /// </summary>
        public int GetCustomerNumber()
        {
            try
            {
                productInfo.Reload();

                if (productInfo.AccountInfo != null)
                {
                    if (productInfo.AccountInfo.Number != null && productInfo.AccountInfo.Number.HasValue)
                    {
                        // Narrowed to int from the nullable's underlying value.
                        return (int)productInfo.AccountInfo.Number.Value;
                    }
                }
            }
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// 製品ごとのダイアログキャプションを返す。
        /// </summary>
        /// <returns>ダイアログキャプション</returns>
        public string GetProductCaption()
        {
            productInfo.Reload();
            // Reloaded so the caption matches the current product data.
            return productInfo.Caption;
        }

        #endregion

        #endregion

        #region プライベートメソッド

        #region ライセンス認証解除の実行

        /// <summary>ライセンス認証解除を試行する。</summary>
        /// <returns>起動結果のステータス</returns>
        public ProductStartupStatus TryLicenseDeactivation()
        {
            // Both early exits below return NotActivatedAndNotTrial without showing the
            // deactivation UI.
            mc = new MaintenanceCode(10302);
            logger.Info(mc, "ライセンス認証解除の準備を開始しました。");

            bool isCreateActivationInfo;
            // A failed startup check has already logged or shown its own message.
            if (!CheckStartup(out isCreateActivationInfo))
            {
                return ProductStartupStatus.NotActivatedAndNotTrial;
            }
            else if (isCreateActivationInfo)
            {
                // When the startup check just created new activation information there is nothing
                // to deactivate, so only an error box is shown.
                DialogService.ShowErrorMessageBox(Resources.M003);
                return ProductStartupStatus.NotActivatedAndNotTrial;
            }

            var status = productInfo.GetActivateStatus();

            //認証解除を実行できる対象の時
            if (status.CanExecLicenseDeactivate())
            {
                // Only statuses that allow deactivation reach the UI process, whose owner is the
                // host window.
                var ui = new UIStartupProcess(GetMainWindowHandle());
                bool isFinishActivation;
                // isFinishActivation is not consulted on this path; only a false result from
                // RunByProduct changes the return value.
                if (!ui.RunByProduct(ActivationMode.Deactivation, productInfo, out isFinishActivation))
                {
                    return ProductStartupStatus.Error;
                }
            }
            //認証解除の対象外なら
            else if (status == ActivateStatus.None)
            {
                logger.Error(new MaintenanceCode(10070), "認証解除の対象外です。");
                DialogService.ShowErrorMessageBox(Resources.M017);
            }
            //未認証時は
            else
            {
                logger.Warn(new MaintenanceCode(10071), "ライセンス認証済みではないため、認証解除できません。");
                DialogService.ShowWarningMessageBox(Resources.M016);
            }

            // Success, "not eligible" and "not activated" all end with the same status.
            return ProductStartupStatus.NotActivatedAndNotTrial;
        }

        #endregion

        #region 製品の起動処理

        #region 通常の製品起動処理

        /// <summary>製品を起動する。</summary>
        /// <returns>起動結果のステータス</returns>
        private ProductStartupStatus TryStartupProduct()
        {
            // Fully activated, or Error, returns from the first branch; term-over statuses show a
            // notice and then fall through to the activation UI like every other status.
            mc = new MaintenanceCode(10300);
            logger.Info(mc, "製品使用の準備を開始しました。");

            bool isCreateActivationInfo;
            if (!CheckStartup(out isCreateActivationInfo))
            {
                return ProductStartupStatus.NotActivatedAndNotTrial;
            }

            var status = productInfo.GetActivateStatus();
            var startupStatus = status.ToProductStartupStatus();

            // Error also takes this branch and is returned at its end without running the
            // activation UI.
            if (startupStatus == ProductStartupStatus.ActivatedAndNotTrial || startupStatus == ProductStartupStatus.Error)
            {
                //契約期間情報がある場合、ユーザーにお知らせ
                string abaoutPeriodMessage = null;
                // Contract term information decides whether a notice is shown before anything else
                // on this path.
                var agreementTerm = productInfo.GetAgreementTermInfo();

                //契約期間外
                if (agreementTerm.Status == AgreementTermStatus.Out)
                {
                    logger.Info(new MaintenanceCode(10072, 1), "お客様の契約期間に関する通知を行います。");
                    abaoutPeriodMessage = Resources.M012;
                }
                //契約期間終了日が近い
                else if (agreementTerm.Status == AgreementTermStatus.WithinLimit)
                {
                    logger.Info(new MaintenanceCode(10072, 2), "お客様の契約期間に関する通知を行います。");
                    // The end date is formatted with the invariant culture as a four-digit year,
                    // two-digit month and two-digit day separated by slashes, whatever the user's
                    // locale. This branch requires End to have a value.
                    var formatEnd = agreementTerm.End.Value.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                    abaoutPeriodMessage = string.Format(Resources.M013, formatEnd);
                }

                //定義されていた場合、契約期間の案内を表示
                if (!string.IsNullOrEmpty(abaoutPeriodMessage))
                {
                    var product = productInfo.ModuleDefInfo.Product;
                    // true only for an expired term; it is passed so the notice can tell expired
                    // from near-expiry.
                    var before = agreementTerm.Status == AgreementTermStatus.Out;
                    // Read for both statuses, so End must have a value whenever a notice is shown.
                    var endDay = agreementTerm.End.Value;

                    AgreementTermMessageManager.Show(abaoutPeriodMessage, GetMainWindowHandle(), before, product, endDay);
                }

                //単体起動プロセスが複数ある場合は、状態を更新しない（製品の終了を処理する）
                if (new UIStartupProcess().IsExistStandaloneMutex())
                {
                    //製品を終了
                    return ProductStartupStatus.NotActivatedAndNotTrial;
                }

                if (startupStatus == ProductStartupStatus.ActivatedAndNotTrial || startupStatus == ProductStartupStatus.Trial)
                {
                    //緊急の更新プログラムの提供確認
                    if (NoticeUrgentUpdate(status)) //ここでUrgencyかSelfUpdateかをの振り分ける(引数にStatusを指定する）
                    {
                        // After the user accepts, the update executable is launched and the
                        // product is told to end so it can be updated.
                        ExecUrgencyUpdate();
                        return ProductStartupStatus.NotActivatedAndNotTrial;
                    }
                }

                //認証完了
                if (startupStatus == ProductStartupStatus.ActivatedAndNotTrial)
                {
                    // The update worker is launched on every activated startup.
                    ExecUpdate();

                    //ユーザー登録が必要かチェックを行い、必要ならば起動処理を行う。
                    Thread task = ExecUserEntry(false);

                    // メッセージセンター取得を行う
                    if (task != null)
                    {
                        // The message center is started only when a registration thread was
                        // created; when no thread is returned, this branch starts nothing further.
                        MessageCenterStarter.AsyncStartProcess(task, productInfo);
                    }
                }
                else if (startupStatus == ProductStartupStatus.Trial)
                {
                    // メッセージセンター取得を行う
                    MessageCenterStarter.AsyncStartProcess(productInfo);
                }
                // Activated or Error, unchanged from the status read above.
                return startupStatus;
            }
            else if (status == ActivateStatus.TermOver || status == ActivateStatus.TermOverActivated)
            {
                logger.Warn(new MaintenanceCode(10073), "お客様の契約期間超過に関する通知を行います。");
                // Term-over notice with no end date; execution continues into the activation UI
                // below.
                AgreementTermMessageManager.Show(Resources.M014, GetMainWindowHandle(), false);
            }

            // Runs the activation UI for every status the branches above did not return from.
            var ui2 = new UIStartupProcess(GetMainWindowHandle());
            bool isFinishActivation;
            if (!ui2.RunByProduct(ActivationMode.Startup, productInfo, out isFinishActivation))
            {
                // A failed UI run is reported as Error.
                return ProductStartupStatus.Error;
            }
            else if (isFinishActivation)
            {
                // When the UI reports that activation has finished, the product is told to end.
                return ProductStartupStatus.NotActivatedAndNotTrial;
            }
            else
            {
                //再度ステータスチェック
                status = productInfo.GetActivateStatus();
                startupStatus = status.ToProductStartupStatus();

                if (startupStatus == ProductStartupStatus.ActivatedAndNotTrial || startupStatus == ProductStartupStatus.Trial)
                {
                    //緊急の更新プログラムの提供確認
                    if (NoticeUrgentUpdate(status))
                    {
                        ExecUrgencyUpdate();
                        return ProductStartupStatus.NotActivatedAndNotTrial;
                    }

                    // Unlike the first branch, the update worker is also launched here for Trial.
                    ExecUpdate();
                }

                //認証完了
                if (startupStatus == ProductStartupStatus.ActivatedAndNotTrial)
                {
                    //ユーザー登録が必要かチェックを行い、必要ならば起動処理を行う。
                    Thread task = ExecUserEntry(false);

                    // メッセージセンター取得を行う
                    if (task != null)
                    {
                        MessageCenterStarter.AsyncStartProcess(task, productInfo);
                    }
                }
                else if (startupStatus == ProductStartupStatus.Trial)
                {
                    // メッセージセンター取得を行う
                    MessageCenterStarter.AsyncStartProcess(productInfo);
                }

            }
            // Returns the re-checked status, which may still be unactivated.
            return startupStatus;
        }

        #region 起動処理

        /// <summary>起動チェックを行う</summary>
        /// <param name="isCreateActivationInfo">新規起動かどうかを取得する</param>
        /// <returns>起動チェックの結果</returns>
        private bool CheckStartup(out bool isCreateActivationInfo)
        {
            //製品起動チェックを行う（認証対象製品以外ならば、ここで例外が投げられる。）
            try
            {
                // Any exception here means the product is not eligible; it is reported as false
                // with the flag cleared.
                productInfo.StartupProduct(out isCreateActivationInfo);
            }
            catch
            {
                isCreateActivationInfo = false;
                return false;
            }

            // モジュール定義読み込みOKか
            if (productInfo.GetActivateStatus() == ActivateStatus.ModuleDefInfoNG)
            {
                logger.Error(new MaintenanceCode(10074), "モジュール定義情報が読み込めない旨の通知を行います。");
                DialogService.ShowErrorMessageBox(string.Format(Resources.M002, Resources.CCContact));
                return false;
            }

            return true;
        }

        #endregion

        #region オンラインアップデートの実行

        /// <summary>アップデートを実行する。</summary>
        private void ExecUpdate()
        {
            // Update executables are looked up in the folder of this assembly's first module.
            var baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            var arguments = new List<string>();
            // The product module path is the first argument, so the worker knows which product to
            // check.
            arguments.Add(productInfo.ModulePath);

            //毎回チェックをかける
            Launcher.Start(Path.Combine(baseDir, "YmUpdateWorker.exe"), arguments);
        }

        /// <summary>
        /// 緊急クリティカルバグ等の更新プログラムの有無を確認する
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>更新プログラム有無（あり:true、なし:false）</returns>
        private bool IsExistsUrgencyUpdate(out string message)
        {
            // The urgency message is passed out even when no urgent update exists.
            var fireworkContext = new FireworkContext(FireworkMode.UrgencyUpdate, ClientInfo.Instance, this.productInfo);
            message = fireworkContext.UrgencyMessage;
            return fireworkContext.IsUrgencyUpdate;
        }

        /// <summary>
        /// オンラインアップデート自身のアップデートプログラムの有無を確認する
        /// </summary>
        /// <returns>更新プログラム有無</returns>
        private bool IsExistsSelfUpdate()
        {
            var sharedFireworkContext = new SharedFireworkContext();
            var latestVersion = sharedFireworkContext.GetSelfupdateLatestVersion();
            var fireworkContext = new FireworkContext(FireworkMode.UrgencyUpdate, ClientInfo.Instance, this.productInfo);
            // No published latest version means no self-update; otherwise only a strictly newer
            // version than the current one counts.
            return latestVersion != null && latestVersion > fireworkContext.OnlineVersion;
        }


        /// <summary>緊急クリティカルバグ等の更新プログラムの実行</summary>
        private void ExecUrgencyUpdate()
        {
            var baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            // Module path first, then the /USEREXEC flag.
            var arguments = new List<string>() { productInfo.ModulePath, "/USEREXEC" };
            Launcher.Start(Path.Combine(baseDir, "YmUpdate.exe"), arguments);
        }

        #endregion

        #region ユーザー登録時に使用するログインの起動

        /// <summary>ユーザー登録が必要かチェック、必要ならば起動処理を行う。</summary>
        /// <returns>起動したスレッド。起動しなかった場合はnull</returns>
        private Thread ExecUserEntry(bool isCalledDirectly)
        {
            //ログインにて行って良い条件かどうか判定を行い、良ければスレッドの戻り値をかえす。
            bool startup = UserEntryStartupProcess.Activate();
            // When Activate returns true, no thread is created and null is returned, so callers
            // skip their thread-based follow-up.
            if (startup)
            {
                //起動成功ならNULL
                return null;
            }

            //ユーザー登録用スレッドの作成
            Thread task = new Thread((p) =>
            {
                using (var proc = new UserEntryStartupProcess())
                {
                    proc.Run(p as string, isCalledDirectly);
                }
            });

            // WPF windows need a single-threaded apartment, and SetApartmentState must be called
            // before Start or it throws.
            task.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive when the host exits.
            task.IsBackground = true;

            //処理開始
            task.Start(productInfo.ModulePath);
            return task;
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region 親ウィンドウ

        /// <summary>メインウィンドウのハンドルを保持する</summary>
        IntPtr MainWindowHandle = IntPtr.Zero;

        /// <summary>
        /// メインウィンドウのハンドルを返す
        /// </summary>
        /// <returns>メインウィンドウのハンドル</returns>
        private IntPtr GetMainWindowHandle()
        {
            // When no handle was set, the process main window is used; that handle is zero if the
            // process has no main window.
            if (MainWindowHandle == IntPtr.Zero)
            {
                return Process.GetCurrentProcess().MainWindowHandle;
            }
            return MainWindowHandle;
        }

        /// <summary>
        /// WPFにて表示するウィンドウにメインウィンドウハンドラを設定する
        /// </summary>
        /// <param name="targetWindow">表示するWPFウィンドウ</param>
        /// <param name="mainWindowHandle">メインウィンドウハンドラ</param>
        public static void SetParentWindow(Window targetWindow, IntPtr mainWindowHandle)
        {
            try
            {
                // 親ウィンドウの指定
                var hWndSource = new WindowInteropHelper(targetWindow);
                // Setting Owner keeps the dialog above the host window. Errors are swallowed, so
                // the dialog still opens, just without an owner.
                hWndSource.Owner = mainWindowHandle;
            }
            catch
            {
            }
        }

        #endregion

        #region オンラインアップデート起動

        /// <summary>
        /// 緊急クリティカルバグ等のアップデートプログラムの有無チェックを行う
        /// </summary>
        /// <param name="status">認証ステータス</param>
        /// <returns>緊急クリティカルバグ等のアップデート有無（あり：True、なし：False）</returns>
        private bool NoticeUrgentUpdate(ActivateStatus status)
        {
            // No update prompt ever appears for trial installations.
            if (status == ActivateStatus.Trial)
            {
                return false;
            }

            // Filled by IsExistsUrgencyUpdate; an empty or null message selects the default
            // resource text below.
            string message;
            var existsUpdate = IsExistsUrgencyUpdate(out message);
            if (existsUpdate)
            {
                logger.Warn(new MaintenanceCode(10051, 1), "緊急の更新プログラムが提供されている旨の通知を行います。");
                if (!string.IsNullOrEmpty(message))
                {
                    var sb = new StringBuilder();
                    // The two-character sequence backslash-n in the message becomes a real line
                    // break, so "A\nB" shows as two lines.
                    sb.AppendLine(message.Replace("\\n", Environment.NewLine));
                    sb.AppendLine();
                    sb.AppendLine("［はい］をクリックすると「アオバオンラインアップデート」画面が開きますので、「アップデート」をクリックして、アップデートを実行してください。");
                    sb.AppendLine();
                    sb.Append("［いいえ］をクリックすることでいったんキャンセルできますが、マイポータルの製品別メニューにあるオンラインアップデートから早めにアップデートしていただくことをお勧めいたします。");

                    // Yes returns true, which makes startup launch the urgent updater and end the
                    // product.
                    return MessageBox.Show(sb.ToString(), Resources.ActivateCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                }
                else
                {
                    return MessageBox.Show(Obtato.YmActivate.Properties.Resources.M024, Resources.ActivateCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                }
            }

            //「緊急」以外でオンラインアップデート（自身）の更新が存在する場合も確認する
            if (IsExistsSelfUpdate())
            {
                logger.Warn(new MaintenanceCode(10051, 2), "オンラインアップデートの更新プログラムが提供されている旨の通知を行います。");
                return MessageBox.Show(Obtato.YmActivate.Properties.Resources.M025, Resources.ActivateCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
            }
            // No urgent update and no self-update means startup continues.
            return false;
        }
        #endregion

        #region NativeMethod
        /// <summary>
        /// 製品起動時に使用するネイティブメソッド群
        /// </summary>
        internal class NativeMethods
        {
            /// <summary>
            /// ポストメッセージを送信（ユーザインターフェイス スレッドの場合）
            /// </summary>
            /// <param name="hWnd">ウィンドウハンドル</param>
            /// <param name="Msg">Windowsメッセージ</param>
            /// <param name="wParam">wParam</param>
            /// <param name="lParam">lParam</param>
            /// <returns>true（成功）or false（失敗）</returns>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern bool PostMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);
        }
        #endregion
    }
}
