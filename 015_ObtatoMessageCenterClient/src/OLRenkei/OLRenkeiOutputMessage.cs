/*
 * Result codes for errors raised on the client side, kept as plain int constants.
 */
namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// OL連携の出力メッセージ
    /// </summary>
    public static class OLRenkeiOutputMessage
    {
        /// <summary>
        /// クライアントで発生したエラーの結果コード（LogWord の結果メッセージのコード）
        /// </summary>
        public static class ClientErrorMessageCode
        {
            /// <summary>中断（メッセージは表示済み）</summary>
            public const int EZZZZ = -1;
            /// <summary>
            /// Each code is the number in its name, so E83013 is 83013; only EZZZZ differs, at -1.
            /// </summary>
            public const int E83013 = 83013;
            public const int E83015 = 83015;
            public const int E83032 = 83032;
            public const int E83033 = 83033;
            public const int E83051 = 83051;
            public const int E83301 = 83301;
            public const int E83302 = 83302;
            public const int E83900 = 83900;
        }
    }
}
