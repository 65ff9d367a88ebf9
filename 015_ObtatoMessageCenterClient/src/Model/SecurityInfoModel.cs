/*
 * Provides one shared object that decides whether the prompt to move to TLS 1.2 is shown.
 */
using Obtato.CommonApp.CCProxy.Communication.Communicate.WebHttp;
using Obtato.MessageCenter.Client.Files;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// セキュリティ情報モデル
    /// </summary>
    public class SecurityInfoModel
    {
        private static SecurityInfoModel _Instance = new SecurityInfoModel();

        /// <summary>
        /// 本体のシングルトンインスタンス
        /// </summary>
        public static SecurityInfoModel Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private SecurityInfoModel()
        { }

        /// <summary>
        /// TLS1.2移行の案内メッセージを表示するかどうか.
        /// </summary>
        public bool IsVisibleTls12NavigationMessage
        {
            // The prompt shows only when online, no TLS setting file exists and TrySetTLS12
            // returns false; && stops at the first false term, so TrySetTLS12 is called only when
            // the first two hold, and it is called again on every read.
            get { return OnlineStatusWatcher.Instance.IsOnline && !TlsSettingFile.Exists() && !IsTls12Applied; }
        }

        /// <summary>
        /// TLS1.2が適用されているかを取得する.
        /// </summary>
        /// <returns>TLS1.2が適用されているか(Trueで適用済み)</returns>
        private bool IsTls12Applied
        {
            get { return WebProxyUtility.TrySetTLS12(); }
        }
    }
}
