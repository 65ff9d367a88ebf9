namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// お知らせの種類（配信メッセージの MessageType の値）
    /// </summary>
    public static class InformationType
    {
        /// <summary>テキスト</summary>
        public const int Text = 0;

        /// <summary>URL 付きテキスト</summary>
        public const int Url_Text = 1;

        /// <summary>お知らせファイル</summary>
        public const int InformationFile = 2;
    }
}
