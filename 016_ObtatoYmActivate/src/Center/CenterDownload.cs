/*
 * Downloads center authentication results on a worker thread supplied by ThreadTaskBase. Download
 * starts the thread, and ProcCore reloads product info, picks a customer number, may refresh it
 * through UserRegist, and raises CustomerNumberFixed. It then sends one GET through
 * ConnectBase.Navigate and writes the FAQ and Info XML from the reply to FaqFilePath and
 * InfoFilePath. One Stopwatch gives both network steps a shared budget of TimeoutSec seconds.
 * Progress is held in LastCenterDownloadStatus, which ProcCore reports through
 * DownloadStatusChanged and maps to a thread status that callers poll with GetStatus; a Done
 * notification follows each run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.Procedures;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic.Registration;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.YmWorkflow.Transaction;

namespace Obtato.YmActivate.Center
{
    #region センター情報取得クラス

    /// <summary>
    /// センター情報取得クラス
    /// </summary>
    public class CenterDownload : ConnectBase
    {
        #region 定数

        private const string ObtatoRegPath = @"Software\Obtato";
        private const string CenterAuthUrlRegKey = @"CenterAuthUrl";

        /// <summary>
        /// Used when the registry key or value is missing or cannot be read; CenterAuthMethodName
        /// is appended to whichever base URL is chosen.
        /// </summary>
        private const string CenterAuthUrlDefault = @"https://info.center.example";
        private const string CenterAuthMethodName = @"/msg/loginObtatoId.do";
        /// <summary>
        /// Logged by ThrowTimeoutException for each timeout sub-code.
        /// </summary>
        private const string TimeoutMessage = "センターからの情報取得がタイムアウトしました。";

        #endregion

        #region プロパティ

        /// <summary>
        /// オフライン機能起動時にお客様番号を取得できないとき使用する番号
        /// </summary>
        public string NonRegisterCustomerNo { get; set; }

        /// <summary>
        /// 情報取得のタイムアウトの秒数
        /// </summary>
        public int TimeoutSec { get; set; }

        /// <summary>
        /// <para>センター認証する前に、お客様番号を取得しなおすか否か</para>
        /// <para>（オフライン機能起動直後で未取得の場合のみ呼び出し側で設定。その場合、お客様番号を取得する）</para>
        /// </summary>
        public bool IsNeedRefreshCustomerNo { get; set; }

        /// <summary>
        /// 製品情報
        /// </summary>
        public ProductInfo ProductInfo { get; private set; }

        /// <summary>
        /// Starts as NotExecuted and is reset to it by InitTask before every run; ProcCore then
        /// moves it to OnGoing and finally to one outcome value.
        /// </summary>
        private CenterDownloadStatus _lastCenterDownloadStatus = CenterDownloadStatus.NotExecuted;
        /// <summary>
        /// 最後に通信したステータス
        /// </summary>
        public CenterDownloadStatus LastCenterDownloadStatus
        {
            get { return _lastCenterDownloadStatus; }
            set
            {
                if (_lastCenterDownloadStatus != value)
                {
                    _lastCenterDownloadStatus = value;
                }
            }
        }

        /// <summary>
        /// FAQ情報ファイル名
        /// </summary>
        public string FaqFilePath { get; set; }

        /// <summary>
        /// インフォメーション情報ファイル名
        /// </summary>
        public string InfoFilePath { get; set; }

        #endregion

        #region サブクラス

        /// <summary>
        /// 認証情報格納クラス
        /// </summary>
        public class AuthResult
        {
            /// <summary>
            /// 認証結果
            /// </summary>
            public int? Result { get; set; }
            /// <summary>
            /// Resultが100以外の場合、理由が取れる
            /// </summary>
            public int? Reason { get; set; }
            /// <summary>
            /// FAQ情報XMLデータ（存在しない場合はnull）
            /// </summary>
            public XElement FaqXmlData { get; set; }
            /// <summary>
            /// インフォメーション情報XMLデータ（存在しない場合はnull）
            /// </summary>
            public XElement InfoXmlData { get; set; }
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// Started at the top of ProcCore and reset in its finally block, so each run measures its
        /// own elapsed time for GetRestTimeoutMilliSec.
        /// </summary>
        Stopwatch _stopWatch = new Stopwatch();

        private string _lastErrorUrl = string.Empty;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="productInfo">製品情報</param>
        public CenterDownload(ProductInfo productInfo)
        {
            ProductInfo = productInfo;
            // The grade's user agent is used both in the User-Agent header that Navigate builds
            // and to fill empty productType elements in the FAQ reply.
            CenterUserAgentName = productInfo.GetCurrentGradeDefInfo().CenterUserAgent;
        }

        #region 公開メソッド

        /// <summary>
        /// ダウンロード処理を開始する
        /// </summary>
        public void Download()
        {
            // Nothing new starts if a previous run is still executing, because StartThread refuses
            // while the status is THREAD_EXECUTEING.
            StartThread();
        }
        /// <summary>
        /// 中止フラグをセットする。
        /// </summary>
        public void SetCancel()
        {
            // Only sets a flag; ProcCore checks it at its CheckCancel points, so a network wait
            // already in progress runs until it ends or times out.
            SetCancel(true);
        }
        /// <summary>
        /// 状態を取得する
        /// </summary>
        /// <param name="msec">スリープタイムdefalut=1000</param>
        /// <returns>ステイタス</returns>
        public ThreadStatus GetStatus(int msec)
        {
            // Sleeps for msec while the worker thread is still alive, so polling with this value
            // paces the caller's loop.
            return GetThreadStatus(msec);
        }

        /// <summary>
        /// 最後に通信を試行したURLを返却する
        /// </summary>
        public string GetLastErrorUrl()
        {
            return _lastErrorUrl;
        }

        #endregion

        #region イベント

        /// <summary>
        /// ダウンロードステータスが変更したとき
        /// </summary>
        public event EventHandler<CenterDownloadStatusEventArgs> DownloadStatusChanged;

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// タイムアウト判定用の残り秒数を取得する
        /// </summary>
        /// <returns></returns>
        private int GetRestTimeoutMilliSec()
        {
            // Before ProcCore starts the stopwatch, the full budget is returned.
            if (!_stopWatch.IsRunning)
            {
                return TimeoutSec * 1000;
            }

            // Example: TimeoutSec 30 with 12,500 ms elapsed gives 17,500; once elapsed passes
            // 30,000 the result clamps to 0, which makes Navigate report Timeout without sending a
            // request.
            return Math.Max((TimeoutSec * 1000) - (int)_stopWatch.ElapsedMilliseconds, 0);
        }

        /// <summary>
        /// タスク実行前処理
        /// </summary>
        /// <returns>成功時はtrueを返す</returns>
        protected override bool PreThreadProc()
        {
            // Resets this class's status and the base error message before the base marks the
            // thread THREAD_EXECUTEING.
            InitTask();
            return base.PreThreadProc();
        }

        /// <summary>
        /// タスク実行後処理
        /// </summary>
        /// <returns>成功時はtrueを返す</returns>
        protected override bool PostThreadProc()
        {
            // Runs after ProcCore's own final notification, so subscribers first see the outcome
            // status and then Done; the base then turns any thread status other than THREAD_ERROR
            // into THREAD_SUCCESS.
            NotifyStatusChange(CenterDownloadStatus.Done);
            return base.PostThreadProc();
        }

        private bool CheckCancel()
        {
            // Recording Cancel here lets the finally block in ProcCore map the run to
            // THREAD_CANCEL.
            if (IsCancel())
            {
                LastCenterDownloadStatus = CenterDownloadStatus.Cancel;
                return true;
            }

            return false;
        }

        protected override void ProcCore()
        {
            try
            {
                // The stopwatch starts before the reload, so product loading, the customer number
                // refresh and authentication all draw on the same TimeoutSec budget.
                LastCenterDownloadStatus = CenterDownloadStatus.OnGoing;
                _stopWatch.Start();

                // Returning from inside the try still runs the finally block, which notifies
                // subscribers and sets the thread status.
                if (CheckCancel()) return;

                //最新の情報に更新
                ProductInfo.Reload();

                //アクティベート状態を確認（未登録あるいは解除済みはオフラインとして動作）
                ActivateStatus status = ProductInfo.GetActivateStatus();
                // Unregistered and Disabled products skip the customer number refresh and always
                // send NonRegisterCustomerNo.
                bool isOfflineStatus = status == ActivateStatus.Unregistered || status == ActivateStatus.Disabled;

                //お客様番号が取得できない場合、取得する
                if (!isOfflineStatus && IsNeedRefreshCustomerNo)
                {
                    UpdateCustomerNo();
                }

                // Example: a registered product whose AccountInfo holds "1234567" sends that
                // number; one without AccountInfo sends NonRegisterCustomerNo, and if that is null
                // DoCenterAuth sends the serial number instead.
                string customerNo = null;
                if (isOfflineStatus)
                {
                    //オフライン動作の場合はお客様番号はなし
                    customerNo = NonRegisterCustomerNo;
                }
                else if (ProductInfo.AccountInfo == null || ProductInfo.AccountInfo.CustomerNo == null)
                {
                    customerNo = NonRegisterCustomerNo;
                }
                else
                {
                    customerNo = ProductInfo.AccountInfo.CustomerNo;
                }
                // Raised on the worker thread before authentication, carrying the number that will
                // actually be sent.
                OnCustomerNumberFixed(customerNo);

                if (CheckCancel()) return;

                // DoCenterAuth returns false both for connection failures and for file write
                // failures; SaveToXml has already set FileError in the latter case, so only the
                // other failures are mapped from the connection error type.
                if (!DoCenterAuth(customerNo))
                {
                    if (LastCenterDownloadStatus != CenterDownloadStatus.FileError)
                    {
                        //ファイルエラーの判定は済んでいるのでそこで設定されたステータスとする。
                        UpdateCenterDownloadStatusByLastError();
                    }

                    return;
                }

                // Set only after the reply was parsed and its files saved; a timeout exception
                // skips this and leaves the status at Timeout.
                LastCenterDownloadStatus = CenterDownloadStatus.Success;
                logger.Info(new MaintenanceCode(19209), "センター情報のダウンロードが完了しました。");
            }
            catch (TimeoutException) { }
            finally
            {
                // Reset rather than stopped, so the next run's GetRestTimeoutMilliSec starts from
                // the full budget.
                _stopWatch.Reset();

                try
                {
                    // A throwing subscriber is ignored so that the thread status below is still
                    // set.
                    NotifyStatusChange(LastCenterDownloadStatus);
                }
                catch
                {
                }

                // スレッドステータスを変更して終了する
                switch (LastCenterDownloadStatus)
                {
                    case CenterDownloadStatus.Cancel:
                        SetThreadStatus(ThreadStatus.THREAD_CANCEL);
                        break;
                    case CenterDownloadStatus.Success:
                        SetThreadStatus(ThreadStatus.THREAD_SUCCESS);
                        break;
                    default:
                        SetThreadStatus(ThreadStatus.THREAD_ERROR);
                        break;
                }
            }
        }

        /// <summary>
        /// お客様番号を最新に更新する
        /// </summary>
        private void UpdateCustomerNo()
        {
            try
            {
                // Nothing to refresh when a customer number is already stored.
                if (ProductInfo.AccountInfo != null && ProductInfo.AccountInfo.CustomerNo != null) return;

                //未登録の場合はNULL
                string licenseInfoID = ProductInfo.CreateLicenseInfoID();
                if (licenseInfoID == null) return;

                // The reply arrives through UserRegist's completion event, so this wait handle
                // lets the worker block until the reply comes or the remaining budget runs out.
                AutoResetEvent sync = new AutoResetEvent(false);
                UserRegist userRegist = new UserRegist(ClientInfo.Instance.NetworkSettings);
                ReceiveAccountNumberCompleteEventArgs result = null;
                userRegist.ReceiveAccountCompleted += (s, e) =>
                {
                    result = e;
                    // Set can throw if the wait already timed out and the handle was closed; the
                    // handler swallows that.
                    try { sync.Set(); }
                    catch { }
                };
                userRegist.AsyncRecieveAccountNumber(ProductInfo);

                // Example: with 8 s of budget left and no reply within 8 s, the status becomes
                // Timeout and sub-code 1 is thrown; the catch below rethrows it so ProcCore ends
                // the run.
                if (!sync.WaitOne(GetRestTimeoutMilliSec()))
                {
                    sync.Close();
                    LastCenterDownloadStatus = CenterDownloadStatus.Timeout;
                    ThrowTimeoutException(1);
                }
                sync.Close();

                // On a server error the stored number is kept and authentication continues with
                // it.
                if (result.HasError)
                {
                    logger.Error(new MaintenanceCode(19203), "お客様番号取得時のサーバーエラーです。", result.Error);
                    return;
                }

                string newCustomerNo = null;
                // A missing or zero account number is normalized to "0000000".
                if (result.AccountNo == null || result.AccountNo == 0)
                {
                    newCustomerNo = "0000000";
                }
                else
                {
                    newCustomerNo = result.AccountNo.ToString();
                }
                // && binds tighter than ||, so this returns when nothing is stored and the server
                // sent "0000000", or when the stored number equals the new one; e.g. stored
                // "1234567" and reply 1234567 leaves the registration untouched.
                if (ProductInfo.AccountInfo.CustomerNo == null && newCustomerNo == "0000000"
                    || ProductInfo.AccountInfo.CustomerNo == newCustomerNo)
                {
                    //未登録あるいはお客様番号が変更されていなければ何もしない
                    return;
                }

                // Also reached when a stored number changes to "0000000", since only a null stored
                // number is skipped for that value.
                RegistNumbers.RegistAccountNo(ProductInfo, newCustomerNo);
                logger.Info(new MaintenanceCode(19205), "お客様番号を最新のものに更新しました。");
            }
            catch (CenterDownloadTimeoutException)
            {
                throw;
            }
            catch (Exception e)
            {
                logger.Error(new MaintenanceCode(19204), "お客様番号の更新処理でエラーがありました。", e);
            }
        }

        /// <summary>
        /// センター認証を行う
        /// </summary>
        /// <param name="customerNo">お客様番号</param>
        /// <returns></returns>
        private bool DoCenterAuth(string customerNo)
        {
            try
            {
                string registeredCode = null;
                // Without a registered code, registeredCode stays null and string.Format writes an
                // empty obtato_id value.
                ObtatoRegNo code = ProductInfo.GetRegisteredObtatoRegNo();
                if (code != null)
                {
                    registeredCode = code.ToString();
                }
                SerialNo serialNo = ProductInfo.SerialNo;
                uint version = ProductInfo.ModuleDefInfo.MajorVersion;
                string URL = null;
                // Example: customer number "1234567" and major version 3 append obtato_id,
                // account_num=1234567 and version=3 to the base URL and method path; a null
                // customer number sends serial_num with SerialNo's string form instead.
                if (customerNo != null)
                {
                    URL = string.Format("{0}{1}?obtato_id={2}&account_num={3}&version={4}", CenterAuthUrl, CenterAuthMethodName, registeredCode, customerNo, version);
                }
                else
                {
                    URL = string.Format("{0}{1}?obtato_id={2}&serial_num={3}&version={4}", CenterAuthUrl, CenterAuthMethodName, registeredCode, serialNo, version);
                }

                // センター認証のアクセスログを出力する
                logger.ServerAccessLog(URL, "センター認証");

                // Navigate gets only what remains of the budget; a failure is mapped into
                // LastCenterDownloadStatus, and a Timeout is turned into an exception with
                // sub-code 2.
                if (!Navigate(URL, GetRestTimeoutMilliSec()))
                {
                    UpdateCenterDownloadStatusByLastError();
                    if (LastCenterDownloadStatus == CenterDownloadStatus.Timeout) ThrowTimeoutException(2);
                    return false;
                }

                // Parses the body that Navigate buffered in ResponseStream.
                AuthResult result = GetAuthResult(ResponseStream);
                // Only result 100 counts as a normal reply; the outcome is only logged and does
                // not decide the return value.
                if (result.Result != null && result.Result == 100)
                {
                    string msg = string.Format("センター認証時の正常応答（{0}:{1}）", result.Result ?? 0, result.Reason ?? 0);
                    logger.Info(new MaintenanceCode(19212), msg);
                }
                else
                {
                    string msg = string.Format("センター認証時のエラー応答（{0}:{1}）", result.Result ?? 0, result.Reason ?? 0);
                    logger.Error(new MaintenanceCode(19211), msg);
                }

                // Files are written for error replies too, so the return value reports only
                // whether saving succeeded.
                bool rtn = SaveToXml(result);
                return rtn;
            }
            catch (CenterDownloadTimeoutException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Parse failures also land here; ProcCore then sets the status from
                // LastCenterErrorType, which a parse failure does not change.
                logger.Error(new MaintenanceCode(19206), "センター認証時にエラーがありました。", e);
                return false;
            }
        }

        /// <summary>
        /// 認証結果をXMLファイルに出力する
        /// </summary>
        /// <param name="result">認証結果をXMLに保存する。</param>
        /// <returns></returns>
        private bool SaveToXml(AuthResult result)
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // Both files are written in Shift_JIS.
                settings.Encoding = Encoding.GetEncoding("shift-jis");

                // Each file is written only when both its element and its path are present;
                // otherwise any existing file is left as it is.
                if (result.FaqXmlData != null && FaqFilePath != null)
                {
                    using (XmlWriter writer = XmlWriter.Create(FaqFilePath, settings))
                    {
                        result.FaqXmlData.Save(writer);
                    }
                }
                if (result.InfoXmlData != null && InfoFilePath != null)
                {
                    using (XmlWriter writer = XmlWriter.Create(InfoFilePath, settings))
                    {
                        result.InfoXmlData.Save(writer);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Setting FileError here keeps ProcCore from replacing it with a connection error
                // status.
                logger.Error(new MaintenanceCode(19208), "センター情報のファイル保存時にエラーがありました。", e);
                LastCenterDownloadStatus = CenterDownloadStatus.FileError;
                return false;
            }
        }

        /// <summary>
        /// ストリームから認証結果を取得する
        /// </summary>
        /// <param name="stream">センター認証時の応答ストリーム</param>
        /// <returns></returns>
        private AuthResult GetAuthResult(Stream stream)
        {
            AuthResult result = new AuthResult();

            // Navigate leaves the stream positioned at its end after writing, so it is rewound
            // before parsing.
            stream.Position = 0;
            XElement root = XDocument.Load(XmlReader.Create(stream)).Element("CenterLogin");
            // Without a CenterLogin root the result stays empty: Result is null, which
            // DoCenterAuth logs as an error reply, and there is nothing to write.
            if (root == null) return result;
            XElement auth = root.Element("ObtatoAuth");
            if (auth != null)
            {
                XElement eResult = auth.Element("result");
                if (eResult != null)
                {
                    int intWk = 0;
                    // A missing, empty or non-numeric value leaves Result null.
                    if (!string.IsNullOrEmpty(eResult.Value) && int.TryParse(eResult.Value, out intWk))
                    {
                        result.Result = intWk;
                    }
                }
                XElement eReason = auth.Element("reason");
                if (eReason != null)
                {
                    int intWk = 0;
                    if (!string.IsNullOrEmpty(eReason.Value) && int.TryParse(eReason.Value, out intWk))
                    {
                        result.Reason = intWk;
                    }
                }
            }
            XElement faq = root.Element("FAQ");
            if (faq != null)
            {
                result.FaqXmlData = faq.Element("ObtatoMessage");
                // product_typeタグの値が設定されていない場合、製品コードを補完する
                if (result.FaqXmlData != null)
                {
                    // Example: an empty productType element under the FAQ message is filled with
                    // CenterUserAgentName, while non-empty ones keep their values.
                    foreach (var matched in result.FaqXmlData.Descendants("productType").Where(pt => string.IsNullOrEmpty(pt.Value)))
                    {
                        matched.Value = CenterUserAgentName;
                    }
                }
            }
            XElement info = root.Element("Info");
            if (info != null)
            {
                // Info data is stored as received, without the productType fill.
                result.InfoXmlData = info.Element("ObtatoMessage");
            }

            return result;
        }

        /// <summary>
        /// ステータス変更を通知する
        /// </summary>
        /// <param name="status"></param>
        private void NotifyStatusChange(CenterDownloadStatus status)
        {
            // Raised on the worker thread, so handlers run there.
            if (DownloadStatusChanged != null)
            {
                DownloadStatusChanged(this, new CenterDownloadStatusEventArgs(status));
            }
        }

        private string _centerAuthUrl;
        /// <summary>
        /// センター認証先のURLを取得する
        /// </summary>
        private string CenterAuthUrl
        {
            get
            {
                // Read at most once per instance: an existing key without the value yields the
                // default, and a missing key makes OpenSubKey return null, so GetValue throws and
                // the catch also chooses the default.
                if (_centerAuthUrl == null)
                {
                    try
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ObtatoRegPath))
                        {
                            _centerAuthUrl = (string)key.GetValue(CenterAuthUrlRegKey, CenterAuthUrlDefault);
                        }
                    }
                    catch
                    {
                        _centerAuthUrl = CenterAuthUrlDefault;
                    }
                }
                return _centerAuthUrl;
            }
        }

        /// <summary>
        /// タイムアウト時の共通化された処理
        /// </summary>
        private void ThrowTimeoutException(int maintenanceSubCode)
        {
            // Never returns normally; callers depend on the throw to stop their own flow.
            logger.Error(new MaintenanceCode(19210, maintenanceSubCode), TimeoutMessage);
            throw new CenterDownloadTimeoutException();
        }

        /// <summary>
        /// 最後のエラーに基づいてCenterDownloadStatusを設定する
        /// </summary>
        private void UpdateCenterDownloadStatusByLastError()
        {
            // Only Network and Timeout have statuses of their own; Receive, Pipeline,
            // ServerProtocol, Other and Default all become Error.
            switch (LastCenterErrorType)
            {
                case ConnectBaseErrorType.Network:
                    LastCenterDownloadStatus = CenterDownloadStatus.NetworkError;
                    break;
                case ConnectBaseErrorType.Timeout:
                    LastCenterDownloadStatus = CenterDownloadStatus.Timeout;
                    break;
                default:
                    LastCenterDownloadStatus = CenterDownloadStatus.Error;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// スレッドタスクを初期化する
        /// </summary>
        protected override void InitTask()
        {
            base.InitTask();

            // Written to the field directly before each run, so no status from an earlier run
            // survives.
            _lastCenterDownloadStatus = CenterDownloadStatus.NotExecuted;
            _lastErrorUrl = String.Empty;
        }

        #region サブクラス

        /// <summary>
        /// お客様番号確定イベント用EventArgs
        /// </summary>
        public class CustomerNumberEventArgs : EventArgs
        {
            /// <summary>
            /// お客様番号
            /// </summary>
            public string CustomerNumber { get; private set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="customerNumber">お客様番号</param>
            public CustomerNumberEventArgs(string customerNumber)
            {
                CustomerNumber = customerNumber;
            }
        }

        #endregion

        /// <summary>
        /// お客様番号確定イベントを発行する。
        /// </summary>
        /// <param name="customerNumber">お客様番号</param>
        protected virtual void OnCustomerNumberFixed(string customerNumber)
        {
            // Raised on the worker thread from ProcCore.
            if (CustomerNumberFixed != null)
            {
                CustomerNumberFixed(this, new CustomerNumberEventArgs(customerNumber));
            }
        }

        #region 内部イベント

        /// <summary>
        /// お客様番号確定イベント
        /// </summary>
        public event EventHandler<CustomerNumberEventArgs> CustomerNumberFixed;

        #endregion
    }

    /// <summary>
    /// センターからの情報取得がタイムアウトした場合に発生する例外
    /// </summary>
    [Serializable()]
    public class CenterDownloadTimeoutException : Exception
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CenterDownloadTimeoutException() : base() { }
        /// <summary>
        /// Standard exception constructors, including the serialization one that goes with the
        /// Serializable attribute.
        /// </summary>
        public CenterDownloadTimeoutException(string message) : base(message) { }
        public CenterDownloadTimeoutException(string message, Exception innerException) : base(message, innerException) { }
        public CenterDownloadTimeoutException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    }

    #endregion
}
