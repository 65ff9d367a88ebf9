/*
 * How the programs reach the maker's servers: directly, through the proxy that Windows is set to,
 * or through the proxy entered in the network settings.
 */
namespace Obtato.IxroTo.BizLogic.NetworkSettingDialog
{
    /// <summary>
    /// プロキシの設定
    /// </summary>
    public enum ProxyServerSetting
    {
        /// <summary>プロキシを使用しない</summary>
        NonProxy = 0,
        /// <summary>Windows のプロキシを使用する</summary>
        WindowsProxy = 1,
        /// <summary>カスタムプロキシを使用する</summary>
        CustomProxy = 2,
    }
}
