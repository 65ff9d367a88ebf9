/*
 * Hosts a ProxyEntryPointWrapper in its own AppDomain and forwards IProxyEntryPoint calls to it
 * through a remoting proxy. Construction only creates the domain. Initialize must run before the
 * Get methods or StartCenterDownloadWithCallback, which dereference the instance. Dispose drops
 * the proxy and unloads the domain in a single attempt.
 */
using System;
using System.Security.Policy;

namespace Obtato.MessageCenter.Client.Center.Proxy
{
    /// <summary>
    /// ActivationのGUIに橋渡しするクラス（AppDomain経由）。
    /// </summary>
    internal sealed class ProxyEntryPointDomainWrapper : IProxyEntryPoint, IDisposable
    {
        private AppDomain domain;

        private string startupDirectory;

        private IProxyEntryPoint instance;

        /// <summary>
        /// AppDomienの生成と、初期化を行います。
        /// </summary>
        /// <param name="startupDirectory">Proxyライブラリを格納しているディレクトリのパス</param>
        public ProxyEntryPointDomainWrapper(string startupDirectory)
        {
            this.startupDirectory = startupDirectory;
            
            AppDomainSetup setup = new AppDomainSetup();
            Evidence evidence = AppDomain.CurrentDomain.Evidence;
            // Reuses the current domain's evidence with a default setup.
            this.domain = AppDomain.CreateDomain("Obtato.MessageCenter.CenterDownloadDomain", evidence, setup);
        }

        /// <summary>
        /// リソースの破棄を行います。
        /// </summary>
        public void Dispose()
        {
            this.instance = null;
            // Unload is tried once, with no delay or retry. A failure propagates to the caller and
            // leaves the domain field set.
            AppDomain.Unload( this.domain );
            this.domain = null;
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="productPath">製品のディレクトリパス</param>
        public void Initialize(string productPath)
        {
            // Constructs the wrapper inside the child domain from the YmMcClient assembly. Calling
            // Initialize again replaces the proxy held here.
            this.instance = this.domain.CreateInstanceAndUnwrap("YmMcClient", "Obtato.MessageCenter.Client.Center.Proxy.ProxyEntryPointWrapper", true,
                System.Reflection.BindingFlags.Default, null, new object[] { this.startupDirectory, productPath }, null, null, null) as IProxyEntryPoint;
        }

        /// <summary>
        /// 製品IDを取得します。
        /// </summary>
        /// <returns>製品ID</returns>
        public int GetProductID()
        {
            return this.instance.GetProductID();
        }

        /// <summary>
        /// 利用者番号を取得します。
        /// </summary>
        /// <returns>利用者番号</returns>
        public int GetCustomerNumber()
        {
            return this.instance.GetCustomerNumber();
        }

        /// <summary>
        /// センター情報の取得を行います。
        /// </summary>
        /// <param name="faqPath">センターのfaq情報の格納先へのパス</param>
        /// <param name="infoPath">センターのinfo情報の格納先へのパス</param>
        /// <param name="isUpdateCustomerNumber">利用者番号設定処理を行うか否か</param>
        /// <param name="unregistedCustomerNumber">未登録状態を表す利用者番号</param>
        /// <param name="callback">完了時に呼び出すコールバック関数（パラメータは取得状態を表す値）</param>
        /// <returns>成功したか否か</returns>
        public bool StartCenterDownloadWithCallback(string faqPath, string infoPath, bool isUpdateCustomerNumber, int unregistedCustomerNumber, Action<int> callback)
        {
            // The paths, flags and callback delegate are all passed across the domain boundary.
            return this.instance.StartCenterDownloadWithCallback(faqPath, infoPath, isUpdateCustomerNumber, unregistedCustomerNumber, callback);
        }
    }

}
