namespace Obtato.IxroTo.Def
{
    /// <summary>
    /// 利用者の契約区分です。
    /// </summary>
    public enum UserSegment
    {
        /// <summary>有償保守(個人)</summary>
        YusyoShohi,
        /// <summary>無償保守(個人)</summary>
        MushoShohi,
        /// <summary>登録ユーザー</summary>
        Touroku,
        /// <summary>パッケージ</summary>
        Package,
        /// <summary>バージョンロック</summary>
        VerLock,
    }
}
