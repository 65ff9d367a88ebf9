namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 配信メッセージの種類
    /// </summary>
    public enum DeliveryMessageType
    {
        ObtatoMessage,
    }
}
