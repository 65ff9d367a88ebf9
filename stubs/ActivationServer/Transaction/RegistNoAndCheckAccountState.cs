// Stand-in for the maker's registration server: registration-number check, always refused.
using System;
using Obtato.ActivationServer;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic.Registration;

namespace Obtato.YmWorkflow.Transaction
{
    /// <summary>
    /// 弥生製品登録番号の登録と契約状態確認の要求です。登録サーバーの代わりとして常に拒否します。
    /// </summary>
    public class RegistNoAndCheckAccountState
    {
        public RegistNoAndCheckAccountState(NetworkSettings settings)
        {
        }

        public event EventHandler<RegistAndCheckCompletedEventArgs> RegistAndCheckCompleted;

        public void AsyncExecuteTransaction(ProductInfo product, string obtatoRegNo)
        {
            Refusal.Post(() =>
            {
                var handler = RegistAndCheckCompleted;
                if (handler != null)
                    handler(this, new RegistAndCheckCompletedEventArgs(Refusal.Create(13031, "弥生製品登録番号の確認"), false, RegistResult.OK));
            });
        }
    }
}
