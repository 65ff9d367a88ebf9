// Stand-in for the maker's licence activation server: offline (telephone / other computer)
// activation. The install ID is made from this machine and product; every activation number is
// rejected, because only the maker's server could issue one.
using Obtato.ActivationServer;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// オフライン認証です。入力された認証番号は常に拒否します。
    /// </summary>
    public class LicenseActivation
    {
        private readonly ProductInfo _product;

        public LicenseActivation(ClientInfo client, ProductInfo product)
        {
            _product = product;
        }

        /// <summary>インストールID(35桁)を作成します。</summary>
        public string CreateInstallID()
        {
            return OfflineCode.Create("INSTALL", _product);
        }

        /// <summary>認証番号を適用します。</summary>
        /// <exception cref="ActivateException">常に発生します。</exception>
        public void ApplyActivationNo(string activationNo)
        {
            throw new ActivateException(ActivateErrorType.InvalidNumber, "認証番号が正しくありません。");
        }
    }
}
