// Stand-in for the maker's licence activation server: online activation, always refused.
using System;
using Obtato.ActivationServer;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmWorkflow.Transaction
{
    /// <summary>
    /// オンライン認証の要求です。認証サーバーの代わりとして常に拒否します。
    /// </summary>
    public class LicenseActivate
    {
        public LicenseActivate(NetworkSettings settings)
        {
        }

        public event EventHandler<LicenseRequestCompletedEventArgs> LicenseActivateCompleted;

        public void AsyncExecuteTransaction(ProductInfo product)
        {
            Refusal.Post(() =>
            {
                var handler = LicenseActivateCompleted;
                if (handler != null)
                    handler(this, new LicenseRequestCompletedEventArgs(Refusal.Create(13027, "ライセンス認証")));
            });
        }
    }
}
