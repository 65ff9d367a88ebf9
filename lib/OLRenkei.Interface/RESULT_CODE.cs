/*
 * Holds a single int client result code; no other codes are defined here.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    /// <summary>
    /// クライアントの結果コード
    /// </summary>
    public static class RESULT_CODE
    {
        public const int SHIOCOM_BASE_COMMUNICATION_ERROR_UNDEFINED = 83200;
    }
}
