/*
 * Lists the contract-term statuses; Expired and OutOfTerms are aliases that share Out's value.
 */
namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// 契約期間の状態です。
    /// </summary>
    public enum AgreementTermStatus
    {
        /// <summary>契約期間の情報なし</summary>
        None,
        /// <summary>契約期間内</summary>
        Within,
        /// <summary>契約期間終了日が近い</summary>
        WithinLimit,
        /// <summary>契約期間外</summary>
        Out,
        /// <summary>
        /// Same value as Out, so a switch cannot have cases for both.
        /// </summary>
        Expired = Out,
        OutOfTerms = Out,
    }
}
