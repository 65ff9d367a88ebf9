/*
 * Describes one online service: its URL, the id of the related desktop product, and a product item
 * the launcher code uses.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using Obtato.MessageCenter.Client.Model.Launcher;

    /// <summary>
    /// オンラインサービスの情報
    /// </summary>
    public class OnlineServiceInfo
    {
        internal OnlineServiceInfo(int code, string name, string url, int relatedProductId)
        {
            // Every service gets generation Online and category "Online". The code and name come
            // from the caller, and Name later returns this same name through the item.
            this.InfoItem = new ProductInfoItem(code, ObtatoGeneration.Online, "Online", name, null);
            this.Url = url;
            this.RelatedProductId = relatedProductId;
        }

        /// <summary>
        /// 製品情報
        /// </summary>
        internal ProductInfoItem InfoItem { get; private set; }

        /// <summary>
        /// サービス名
        /// </summary>
        public string Name
        {
            get { return this.InfoItem.Name; }
        }

        /// <summary>
        /// サービスの URL
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// 関連するデスクトップ製品の製品ID
        /// </summary>
        public int RelatedProductId { get; private set; }
    }
}
