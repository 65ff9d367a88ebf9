namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// 認証番号の適用エラーの種類です。
    /// </summary>
    public enum ActivateErrorType
    {
        /// <summary>番号が正しくない</summary>
        InvalidNumber,
        /// <summary>認証番号の有効期限切れ</summary>
        ActivationNoExpired,
        /// <summary>有効期限が3日を超える認証番号</summary>
        HaseActivationNoExpire3Days,
    }
}
