/*
 * The outcome of a notify step; Success is 0 and the default.
 */
namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// 処理結果
    /// </summary>
    public enum ResultType
    {
        Success,
        Error,
    }
}
