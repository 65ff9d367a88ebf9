using System;
using Obtato.IxroTo.Def;

namespace Obtato.IxroTo
{
    /// <summary>
    /// 製品ごとの契約期間メッセージ非表示の設定です。
    /// </summary>
    public class MessageSetting
    {
        /// <summary>製品</summary>
        public Products Product { get; set; }

        /// <summary>この日まで契約期間メッセージを表示しない</summary>
        public DateTime TermEnd { get; set; }
    }
}
