/*
 * Holds one product's code, generation, category, display name, main help-page version code and
 * optional extra help-page codes. Every field is public and settable, so any holder of a reference
 * can change the values later.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    /// <summary>
    /// 製品情報の項目です。
    /// </summary>
    internal class ProductInfoItem
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="code">使用製品コード。</param>
        /// <param name="generation">世代番号。</param>
        /// <param name="category">カテゴリー。</param>
        /// <param name="name">製品名。</param>
        /// <param name="faqVersionCode">FAQバージョンコード。</param>
        /// <param name="additionalFaq">他デスクトップFAQバージョンリスト。</param>
        public ProductInfoItem(int code, ObtatoGeneration generation, string category, string name, string faqVersionCode, string[] additionalFaq = null)
        {
            // Values are stored as given, with no checks. Null name, category or FAQ code is
            // accepted and passed on unchanged to LauncherInfo's read-only properties.
            this.Code = code;
            this.Generation = generation;
            this.Category = category;
            this.Name = name;
            this.FaqVersionCode = faqVersionCode;
            // The array reference is kept, not copied. When the argument is left out the property
            // is null, not an empty array.
            this.AdditionalFaqVersionCode = additionalFaq;
        }

        /// <summary>
        /// 使用製品コードを取得・設定します。
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 世代番号を取得・設定します。
        /// </summary>
        public ObtatoGeneration Generation { get; set; }

        /// <summary>
        /// 製品名を取得・設定します。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// カテゴリーを取得・設定します。
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// FAQバージョンコードを取得・設定します。
        /// </summary>
        public string FaqVersionCode { get; set; }

        /// <summary>
        /// 他デスクトップFAQバージョンリストを取得・設定します。
        /// </summary>
        public string[] AdditionalFaqVersionCode { get; set; }
    }
}
