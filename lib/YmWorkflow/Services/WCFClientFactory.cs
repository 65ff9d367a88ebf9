namespace Obtato.YmWorkflow.Services
{
    /// <summary>
    /// サーバー通信クライアントの設定です。
    /// </summary>
    public static class WCFClientFactory
    {
        /// <summary>ネットワーク設定のタイムアウトを使うかどうか</summary>
        public static bool IsUseNetworkSettingTimeout { get; set; }

        /// <summary>プロキシファイルの設定を使うかどうか</summary>
        public static bool UseProxyFile { get; set; }
    }
}
