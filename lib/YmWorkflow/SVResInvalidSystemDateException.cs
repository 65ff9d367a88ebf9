/*
 * Thrown when the server rejects the system date; the caller supplies the server's result code.
 */
namespace Obtato.YmWorkflow
{
    /// <summary>
    /// サーバーがシステム日付を不正と判定したことを表す例外です。
    /// </summary>
    public class SVResInvalidSystemDateException : SVResponseExceptionBase
    {
        public SVResInvalidSystemDateException(int result)
            : base(result, "システム日付が正しくありません。")
        {
        }
    }
}
