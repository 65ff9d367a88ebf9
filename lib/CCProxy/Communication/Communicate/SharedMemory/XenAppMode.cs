namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    using System;

    /// <summary>
    /// XenApp（公開アプリケーション）で実行中かどうか
    /// </summary>
    public static class XenAppMode
    {
        /// <summary>
        /// XenApp で実行中かどうか
        /// </summary>
        public static bool IsEffective { get; private set; }

        /// <summary>
        /// 実行環境を読み直します（セッション名が ICA で始まる場合に XenApp）。
        /// </summary>
        public static void Reload()
        {
            string session = Environment.GetEnvironmentVariable("SESSIONNAME");
            IsEffective = session != null && session.StartsWith("ICA", StringComparison.OrdinalIgnoreCase);
        }
    }
}
