/*
 * Picks the proxy for one request from the saved network settings, which are reloaded from
 * NetworkSettingRegistry on every call. The result is no proxy (null), a custom host and port, or
 * the system proxy.
 */
using System.Net;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;

namespace Obtato.IxroTo.BizLogic.Proxy
{
    /// <summary>
    /// ネットワーク設定に従って HTTP 通信のプロキシを返します。
    /// </summary>
    public static class ProxyConfig
    {
        /// <param name="isHttps">HTTPS 通信かどうか</param>
        /// <param name="useProxyFile">プロキシ設定ファイルを使うかどうか(この版では設定ファイルを持たないため使いません)</param>
        public static IWebProxy GetProxy(bool isHttps, bool useProxyFile)
        {
            var registry = new NetworkSettingRegistry();
            registry.NetworkConfigLoad();
            switch (registry.ProxyServerSetting)
            {
                case ProxyServerSetting.NonProxy:
                    return null;
                case ProxyServerSetting.CustomProxy:
                    // The HTTPS host and port are used only for HTTPS requests whose settings are
                    // marked as differing from HTTP; every other request uses the HTTP pair.
                    string host = isHttps && !registry.IsHttpsSettingSameHttpSetting ? registry.ProxyServerNameHttps : registry.ProxyServerNameHttp;
                    string port = isHttps && !registry.IsHttpsSettingSameHttpSetting ? registry.ProxyServerPortHttps : registry.ProxyServerPortHttp;
                    if (string.IsNullOrEmpty(host))
                        return null;
                    // The port is appended after ':', so host "proxy" and port "8080" give
                    // "proxy:8080"; without a port the host is passed alone.
                    return new WebProxy(string.IsNullOrEmpty(port) ? host : host + ":" + port);
                default:
                    // Any other setting value falls back to the system proxy settings.
                    return WebRequest.GetSystemWebProxy();
            }
        }
    }
}
