namespace Obtato.IxroTo.BizLogic.NetworkSettingDialog
{
    /// <summary>
    /// プロキシサーバーの設定方法です。
    /// </summary>
    public enum ProxyServerSetting
    {
        /// <summary>プロキシを使わない</summary>
        NonProxy,
        /// <summary>Windows の設定を使う</summary>
        WindowsProxy,
        /// <summary>指定したプロキシを使う</summary>
        CustomProxy,
    }
}
