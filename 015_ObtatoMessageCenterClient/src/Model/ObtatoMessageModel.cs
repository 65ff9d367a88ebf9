namespace Obtato.MessageCenter.Client.Model
{
    using System.Collections.Generic;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;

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
    }
}
