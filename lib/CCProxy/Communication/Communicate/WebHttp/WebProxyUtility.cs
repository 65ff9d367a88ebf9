/*
 * Static helpers that switch a WCF channel to the system default proxy and add TLS 1.2 to the
 * process-wide protocol set.
 */
namespace Obtato.CommonApp.CCProxy.Communication.Communicate.WebHttp
{
    using System;
    using System.Net;
    using System.ServiceModel;

    /// <summary>
    /// 通信のプロキシと TLS の設定
    /// </summary>
    public static class WebProxyUtility
    {
        /// <summary>
        /// システムのプロキシ設定をチャネルに適用します（既定のプロキシを使う）。
        /// </summary>
        public static void ApplyProxyServerSettings<T>(ChannelFactory<T> factory)
        {
            // Only BasicHttpBinding is changed. For any other binding type the cast gives null and
            // the factory is left as it was.
            var binding = factory.Endpoint.Binding as BasicHttpBinding;
            if (binding != null)
            {
                binding.UseDefaultWebProxy = true;
            }
        }

        /// <summary>
        /// TLS 1.2 を有効にします。
        /// </summary>
        public static void SetTLS12()
        {
            // The OR keeps protocols that are already enabled and affects every later connection
            // in the process.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// TLS 1.2 を有効にします。できなかった場合は false。
        /// </summary>
        public static bool TrySetTLS12()
        {
            try
            {
                SetTLS12();
                // Returns false when the flag did not stick or the platform throws
                // NotSupportedException; any other exception propagates to the caller.
                return (ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == SecurityProtocolType.Tls12;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }
    }
}
