/*
 * Thrown when the server rejects the registration number; the caller supplies the server's result
 * code.
 */
namespace Obtato.YmWorkflow
{
    /// <summary>
    /// サーバーが製品登録番号を不正と判定したことを表す例外です。
    /// </summary>
    public class SVResInvalidInstNumException : SVResponseExceptionBase
    {
        public SVResInvalidInstNumException(int result)
            : base(result, "製品登録番号が正しくありません。")
        {
        }
    }
}
