/*
 * Two outcomes: by declaration order, Success is 0 and Error is 1.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    /// <summary>
    /// 認証結果の状態
    /// </summary>
    public enum StatusType
    {
        Success,
        Error,
    }
}
