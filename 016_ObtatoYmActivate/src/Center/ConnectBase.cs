/*
 * Base for center connections: Navigate sends one GET with a product-specific User-Agent and proxy
 * and buffers a 200 body into a MemoryStream exposed as ResponseStream. On failure it records a
 * ConnectBaseErrorType and logs the cause. Derived classes call Navigate from their worker thread,
 * read ResponseStream after it returns true, and map LastCenterErrorType to their own statuses.
 */
using System;
using System.IO;
using System.Net;
using Obtato.IxroTo.BizLogic.Proxy;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmActivate.Center
{
    /// <summary>
    /// センター接続機能や認証機能に関する基底クラス
    /// </summary>
    public abstract class ConnectBase : ThreadTaskBase
    {
        /// <summary>
        /// The body is copied in chunks of this many bytes.
        /// </summary>
        private const int BufSize = 1000;
        private string _lastErrorMessage;
        /// <summary>
        /// Replaced by a new stream on each 200 response; it is left positioned at its end, so
        /// readers must rewind it.
        /// </summary>
        private MemoryStream _downloadedStream;

        /// <summary>
        /// センターとの通信に使用するUserAgentNameを取得または設定する
        /// </summary>
        public string CenterUserAgentName { get; set; }

        /// <summary>
        /// 応答ストリームを返す。
        /// </summary>
        protected MemoryStream ResponseStream
        {
            get { return _downloadedStream; }
        }

        /// <summary>
        /// 最後に発生したエラーのタイプを取得する
        /// </summary>
        public ConnectBaseErrorType LastCenterErrorType { get; private set; }

        /// <summary>
        /// ロガー
        /// </summary>
        protected Logger logger = new Logger();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ConnectBase()
        {
            // Stays Default until a failed Navigate sets another type; a successful call does not
            // reset it.
            LastCenterErrorType = ConnectBaseErrorType.Default;
        }

        #region プロテクトメソッド

        /// <summary>
        /// 指定のURLに接続しストリームにレスポンスを格納する。
        /// </summary>
        /// <param name="strURL">URL</param>
        /// <param name="TimeOutMsec">タイムアウトmセック</param>
        /// <returns>true:成功 false:失敗</returns>
        protected bool Navigate(string strURL, int TimeOutMsec)
        {
            // A caller's used-up time budget surfaces here as a Timeout error, and no request is
            // sent.
            if (TimeOutMsec <= 0)
            {
                // 0以下が設定された場合はタイムアウトさせる
                LastCenterErrorType = ConnectBaseErrorType.Timeout;
                return false;
            }

            // Example: a CenterUserAgentName of "Std" sends "ObtatoMessage-Std".
            string UserAgent = "ObtatoMessage-" + CenterUserAgentName;
            bool fRtn = false;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strURL);
            httpWebRequest.UserAgent = UserAgent;
            httpWebRequest.Method = "GET";
            // The value is in milliseconds and bounds the wait for GetResponse.
            httpWebRequest.Timeout = TimeOutMsec;
            // The proxy choice depends only on whether the URL's scheme is https.
            httpWebRequest.Proxy = ProxyConfig.GetProxy(new Uri(strURL).Scheme == "https", false);


            try
            {
                // 接続
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // Error codes such as 404 or 500 normally arrive as a WebException with
                    // ProtocolError status and reach the default case below; other non-OK
                    // responses that do return are treated as Network errors.
                    if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {
                        fRtn = true;

                        using (Stream resStream = httpWebResponse.GetResponseStream())
                        {
                            _downloadedStream = new MemoryStream();

                            byte[] buf = new byte[BufSize];
                            int readSize;

                            // Read returns 0 at the end of the body, which ends the copy.
                            while ((readSize = resStream.Read(buf, 0, BufSize)) != 0)
                            {
                                _downloadedStream.Write(buf, 0, readSize);
                            }
                        }
                    }
                    else
                    {
                        _lastErrorMessage = "サーバーに接続できませんでした。";
                        LastCenterErrorType = ConnectBaseErrorType.Network;
                        string msg = string.Format("サーバーエラー{2}{0}:{1}", httpWebResponse.StatusCode, _lastErrorMessage, Environment.NewLine);
                        logger.Error(new MaintenanceCode(11900), msg);
                    }
                }
            }
            catch (WebException e)
            {
                fRtn = false;

                switch (e.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        _lastErrorMessage = "サーバーに接続できませんでした。";
                        LastCenterErrorType = ConnectBaseErrorType.Network;
                        break;
                    case WebExceptionStatus.ReceiveFailure:
                        _lastErrorMessage = "応答本体の全体の読み取りに失敗しました。";
                        LastCenterErrorType = ConnectBaseErrorType.Receive;
                        break;
                    case WebExceptionStatus.PipelineFailure:
                        _lastErrorMessage = "ネットワーク ソケットからの応答の読み取りに失敗しました。";
                        LastCenterErrorType = ConnectBaseErrorType.Pipeline;
                        break;
                    case WebExceptionStatus.ServerProtocolViolation:
                        _lastErrorMessage = "ステータス ラインの解析に失敗しました。";
                        LastCenterErrorType = ConnectBaseErrorType.ServerProtocol;
                        break;
                    case WebExceptionStatus.Timeout:
                        _lastErrorMessage = "タイムアウトのため、本体の読み取りに失敗しました。";
                        LastCenterErrorType = ConnectBaseErrorType.Timeout;
                        break;
                    default:
                        _lastErrorMessage = "不明なエラーが発生しました。";
                        LastCenterErrorType = ConnectBaseErrorType.Other;
                        break;
                }
                string msg = string.Format("サーバーエラー{2}{0}:{1}", e.Status, _lastErrorMessage, Environment.NewLine);
                logger.Error(new MaintenanceCode(11900), msg, e);
            }

            return fRtn;
        }

        /// <summary>
        /// タスク実行前処理
        /// </summary>
        protected virtual void InitTask()
        {
            // Called by derived InitTask overrides before each run.
            _lastErrorMessage = "";
        }

        #endregion
    }
}
