namespace Obtato.IxroTo.Properties
{
    /// <summary>
    /// 製品共通のメッセージです。
    /// </summary>
    public static class Resources
    {
        /// <summary>ファイルが見つからない({0}: フォルダ)</summary>
        public static string M022
        {
            get { return "必要なファイルが見つかりません。\r\n製品を再インストールしてください。\r\n\r\nフォルダ：{0}"; }
        }

        /// <summary>契約期間外({0}: 機能名)</summary>
        public static string M014_2
        {
            get { return "ご契約の期間が終了しているため、{0}を実行できません。"; }
        }

        /// <summary>ライセンス認証解除中</summary>
        public static string M328
        {
            get { return "ライセンス認証が解除されているため、オンラインアップデートを実行できません。\r\nライセンス認証を行ってから、再度実行してください。"; }
        }

        /// <summary>アップデートの実行失敗</summary>
        public static string M325
        {
            get { return "アップデートを実行できませんでした。\r\nしばらく時間をおいてから、再度オンラインアップデートを行ってください。"; }
        }
    }
}
