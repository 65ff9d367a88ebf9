/*
 * Holds one token per process in a static field; it is null until SetToken runs, and each call
 * replaces the stored value.
 */
namespace Obtato.YmWorkflow.Services
{
    /// <summary>
    /// サーバー通信で使うネットワーク認証トークン(事前認証チケット)をプロセス内で保持します。
    /// </summary>
    public static class WCFSecurityToken
    {
        private static string token;

        public static string GetToken()
        {
            return token;
        }

        public static void SetToken(string value)
        {
            token = value;
        }
    }
}
