using System;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 製品ごとの更新処理の状態です。
    /// </summary>
    public class FireworkContext
    {
        public FireworkContext(FireworkMode mode, ClientInfo client, ProductInfo product)
        {
            Mode = mode;
            Client = client;
            Product = product;
            OnlineVersion = SharedFireworkContext.ReadInstalledVersion(product);
        }

        /// <summary>動作モード</summary>
        public FireworkMode Mode { get; private set; }

        /// <summary>端末の情報</summary>
        public ClientInfo Client { get; private set; }

        /// <summary>製品</summary>
        public ProductInfo Product { get; private set; }

        /// <summary>インストールされているオンラインアップデートのバージョン</summary>
        public Version OnlineVersion { get; private set; }

        /// <summary>
        /// 緊急の更新プログラムがあるかどうか。更新リストサービスから受け取っていない間は false です。
        /// </summary>
        public bool IsUrgencyUpdate { get; private set; }

        /// <summary>緊急の更新プログラムの案内文</summary>
        public string UrgencyMessage { get; private set; }
    }
}
