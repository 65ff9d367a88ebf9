// Stand-in for the maker's user-registration server: account-number lookup, always refused.
using Obtato.ActivationServer;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// お客様番号の取得要求です。ユーザー登録サーバーの代わりとして常に拒否します。
    /// </summary>
    public class UserRegist
    {
        public UserRegist(NetworkSettings settings)
        {
        }

        public event ReceiveAccountNumberCompleteEventHandler ReceiveAccountCompleted;

        public void AsyncRecieveAccountNumber(ProductInfo product)
        {
            Refusal.Post(() =>
            {
                var handler = ReceiveAccountCompleted;
                if (handler != null)
                    handler(this, new ReceiveAccountNumberCompleteEventArgs(Refusal.Create(13401, "お客様番号の取得"), null));
            });
        }
    }
}
