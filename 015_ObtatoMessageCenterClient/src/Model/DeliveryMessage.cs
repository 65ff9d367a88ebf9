namespace Obtato.MessageCenter.Client.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// 配信メッセージ（情報配信サーバーの JSON の項目名のまま）
    /// </summary>
    public class DeliveryMessage
    {
        public int id { get; set; }

        public string title { get; set; }

        public string body { get; set; }

        public string url_link { get; set; }

        /// <summary>
        /// 対象の製品ID
        /// </summary>
        public List<int?> product_id { get; set; }

        /// <summary>
        /// 対象と関連する製品
        /// </summary>
        public List<DeliveryMessageProduct> delivery_message_product { get; set; }

        /// <summary>
        /// メッセージの種類（<see cref="InformationType"/>）
        /// </summary>
        public int MessageType { get; set; }

        /// <summary>
        /// 既読かどうか
        /// </summary>
        public bool IsAlreadyRead { get; set; }
    }
}
