namespace Obtato.MessageCenter.Client.Files
{
    using System.Collections.Generic;
    using Obtato.MessageCenter.Client.Center;

    /// <summary>
    /// 情報配信サーバーから取得したお知らせ・FAQ のキャッシュ
    /// </summary>
    internal class InfoFaqCacheFile
    {
        /// <summary>
        /// 取得時の状態コード（0: 成功、-100: タイムアウト、-200: 接続失敗）
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 製品ごとのキャッシュ
        /// </summary>
        public List<ProductCache> Product { get; set; }

        /// <summary>
        /// 製品ごとのキャッシュ
        /// </summary>
        public class ProductCache
        {
            /// <summary>
            /// 製品コード
            /// </summary>
            public int Code { get; set; }

            /// <summary>
            /// お知らせ・FAQ
            /// </summary>
            public ObtatoMessageCache ObtatoMessage { get; set; }

            /// <summary>
            /// 製品のお知らせ・FAQ
            /// </summary>
            public class ObtatoMessageCache
            {
                /// <summary>
                /// お知らせ
                /// </summary>
                public ObtatoInfo Info { get; set; }

                /// <summary>
                /// FAQ
                /// </summary>
                public ObtatoFAQ FAQ { get; set; }
            }
        }
    }
}
