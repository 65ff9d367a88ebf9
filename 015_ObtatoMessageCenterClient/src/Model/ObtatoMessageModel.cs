/*
 * Fetches delivery messages from the web API and keeps the last list and status, which the caller
 * reads after Refresh.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System;
    using System.Collections.Generic;
    using System.Web.Script.Serialization;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;
    using Obtato.MessageCenter.Client.Log;

    /// <summary>
    /// 配信メッセージ
    /// </summary>
    public class ObtatoMessageModel
    {
        /// <summary>
        /// 配信メッセージ（未取得の場合は null）
        /// </summary>
        public List<DeliveryMessage> Messages { get; set; }

        /// <summary>
        /// 最後の取得の状態
        /// </summary>
        public WAStatusCode LastStatusCode { get; set; }

        /// <summary>
        /// 配信メッセージを Web API（deliverymessage、ログイン中の利用者を送り、応答は配信メッセージの JSON 配列）から取り直します。
        /// </summary>
        public void Refresh()
        {
            // The reset comes first, so a skipped or failed fetch leaves Messages null instead of
            // the old list; when offline, the status stays Success.
            this.Messages = null;
            this.LastStatusCode = WAStatusCode.Success;
            if (!OnlineStatusWatcher.Instance.IsOnline) return;

            try
            {
                string response;
                // The anonymous object serializes to JSON with a single UserId member, which is
                // null when no one is logged in.
                var request = new JavaScriptSerializer().Serialize(new { AppModel.Singleton.LoginInfo?.UserId });
                this.LastStatusCode = WebApiClient.Post("deliverymessage", request, out response);
                // A success with an empty body keeps Messages null, the same as the offline case.
                if (this.LastStatusCode == WAStatusCode.Success && !string.IsNullOrEmpty(response))
                {
                    this.Messages = new JavaScriptSerializer().Deserialize<List<DeliveryMessage>>(response);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(new MaintenanceCode(1000, 80), "配信メッセージの更新エラー", ex);
                // Any failure, whether in serializing, posting or parsing, is logged and reported
                // as a system error instead of being rethrown.
                this.LastStatusCode = WAStatusCode.SYSTEMERROR;
            }
        }
    }
}
