/*
 * Setup of the proxy for one product: finds the licence manager among the installed modules (the
 * module that registers a startup folder), binds GetWebProxy from its IxroTo.dll and the other
 * delegates to a ProxyEntryPoint of its YmStartupUI.exe made for the product.
 */
using System.Linq;

namespace Obtato.YmActivateProxy
{
    partial class ProxyManager
    {
        /// <summary>ライセンス認証管理の実行ファイル名</summary>
        const string StartupModuleFileName = "YmStartupUI.exe";

        /// <summary>
        /// 製品のためにプロキシを初期化します。
        /// </summary>
        /// <param name="productPath">製品の実行ファイルのパス</param>
        public void InitializeStartupProxy(string productPath)
        {
            this.productExePath = productPath;
            this.startupModule = InstalledModule.LoadFromRegistry(HasModuleStartupPath).FirstOrDefault();
            Initialize();
            CreateProxyEntryPoint(GetYmStartupPath(StartupModuleFileName), productPath);
        }
    }
}
