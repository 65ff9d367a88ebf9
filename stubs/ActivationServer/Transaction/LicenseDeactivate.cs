// Stand-in for the maker's licence activation server: online deactivation, always refused.
using System;
using Obtato.ActivationServer;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmWorkflow.Transaction
{
    /// <summary>
    /// オンライン認証解除の要求です。認証サーバーの代わりとして常に拒否します。
    /// </summary>
    public class LicenseDeactivate
    {
        public LicenseDeactivate(NetworkSettings settings)
        {
        }

        public event EventHandler<LicenseRequestCompletedEventArgs> LicenseDeactivateCompleted;

        public void AsyncExecuteTransaction(ProductInfo product)
        {
            Refusal.Post(() =>
            {
                var handler = LicenseDeactivateCompleted;
                if (handler != null)
                    handler(this, new LicenseRequestCompletedEventArgs(Refusal.Create(13028, "ライセンス認証解除")));
            });
        }
    }
}
