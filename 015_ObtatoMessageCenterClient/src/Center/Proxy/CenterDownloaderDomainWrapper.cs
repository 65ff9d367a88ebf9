/*
 * Runs a CenterDownloaderWrapper inside a separate AppDomain and forwards ICenterDownloader calls
 * to it through the remoting proxy that CreateInstanceAndUnwrap returns. The constructor only
 * creates the domain. Initialize must be called before ProductID, CustomerNumber or Start, which
 * dereference the instance. Dispose releases the inner downloader first, then unloads the domain
 * with retries.
 */
using System;
using System.Threading;
using System.Security.Policy;

namespace Obtato.MessageCenter.Client.Center.Proxy
{
    /// <summary>
    /// 製品モジュールから、YMセンターの情報を取得する
    /// </summary>
    internal sealed class CenterDownloaderDomainWrapper : ICenterDownloader, IDisposable
    {
        private System.AppDomain domain;

        private string startupDirectory;

        private ICenterDownloader instance;

        public CenterDownloaderDomainWrapper(string startupDirectory)
        {
            this.startupDirectory = startupDirectory;
            AppDomainSetup setup = new AppDomainSetup();
            Evidence evidence = AppDomain.CurrentDomain.Evidence;
            // The child domain reuses this domain's evidence and a default setup.
            this.domain = AppDomain.CreateDomain("Obtato.MessageCenter.CenterDownloadDomain", evidence, setup);
        }

        /// <summary>
        /// 製品IDを取得します。
        /// </summary>
        public int ProductID
        {
            get
            {
                return this.instance.ProductID;
            }
        }

        /// <summary>
        /// 利用者番号を取得します。
        /// </summary>
        public int CustomerNumber
        {
            get
            {
                return this.instance.CustomerNumber;
            }
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="productPath"></param>
        public void Initialize(string productPath)
        {
            if (this.instance != null)
            {
                this.instance.Dispose();
            }

            // Constructs the wrapper inside the child domain from the YmMcClient assembly, passing
            // the startup directory and product path. The result is a proxy, so every later call
            // crosses the domain boundary. A repeated Initialize disposes the previous instance
            // first.
            this.instance = domain.CreateInstanceAndUnwrap("YmMcClient", "Obtato.MessageCenter.Client.Center.Proxy.CenterDownloaderWrapper", true,
                System.Reflection.BindingFlags.Default, null, new object[] { this.startupDirectory, productPath }, null, null, null) as ICenterDownloader;
        }

        /// <summary>
        /// YMセンター情報の取得を開始します。
        /// </summary>
        public bool Start(string faqFilePath, string newsFilePath, bool isNeedRefreshCustomerNo, int customerNoAlternative, Action<int, string> callback)
        {
            return this.instance.Start(faqFilePath, newsFilePath, isNeedRefreshCustomerNo, customerNoAlternative, callback);
        }

        /// <summary>
        /// 破棄します。
        /// </summary>
        public void Dispose()
        {
            if (this.instance != null)
            {
                this.instance.Dispose();
            }
            this.instance = null;

            // Makes up to five attempts, each preceded by the 100 ms sleep. Earlier failures
            // retry, and a failure on the fifth attempt (retryCount 4) is rethrown.
            for (int retryCount = 0; retryCount < 5; retryCount++)
            {
                // ドメインをアンロードする前にスリープします。
                // スリープ無く即時にアンロードを行うと、
                // Obtato.MessageCenter.Common.CryptoでRijndaelManagedの破棄段で
                // 動的リンクライブラリをリンクしていなかったという理由でメソッド呼び出しに失敗します。
                // 100ミリ秒スリープすれば、問題なく動作します。
                Thread.Sleep( 100 );

                try
                {
                    AppDomain.Unload( this.domain );
                }
                catch
                {
                    if ( retryCount >= 4 )
                    {
                        throw;
                    }

                    continue;
                }

                break;
            }

            this.domain = null;
        }

    }
}
