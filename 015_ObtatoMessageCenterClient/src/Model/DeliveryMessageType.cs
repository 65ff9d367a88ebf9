namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 配信メッセージの種類
    /// </summary>
    public static class DeliveryMessageType
    {
        /// <summary>
        /// メーカーからのお知らせ（URL を開く）
        /// </summary>
        public const int ObtatoMessage = InformationType.Url_Text;
    }
}
