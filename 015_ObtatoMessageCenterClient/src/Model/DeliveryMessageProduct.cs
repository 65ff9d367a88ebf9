/*
 * Holds one target product id of a delivery message, with the JSON field name kept.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 配信メッセージの対象製品
    /// </summary>
    public class DeliveryMessageProduct
    {
        public int id { get; set; }
    }
}
