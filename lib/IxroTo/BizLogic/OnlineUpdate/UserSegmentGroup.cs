namespace Obtato.IxroTo.BizLogic.OnlineUpdate
{
    /// <summary>
    /// 契約区分のグループです。
    /// </summary>
    public enum UserSegmentGroup
    {
        /// <summary>一般ユーザー</summary>
        Ippan,
        /// <summary>PAP ユーザー</summary>
        Pap,
        /// <summary>そのほか(保守契約など)</summary>
        Other,
    }
}
