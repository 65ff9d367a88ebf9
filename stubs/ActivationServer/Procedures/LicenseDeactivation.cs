// Stand-in for the maker's licence activation server: offline deactivation. The licence ID is
// made from this machine and product; every deactivation number is rejected.
using Obtato.ActivationServer;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// オフライン認証解除です。入力された解除番号は常に拒否します。
    /// </summary>
    public class LicenseDeactivation
    {
        private readonly ProductInfo _product;

        public LicenseDeactivation(ClientInfo client, ProductInfo product)
        {
            _product = product;
        }

        /// <summary>ライセンスID(35桁)を作成します。</summary>
        public string CreateLicenseID()
        {
            return OfflineCode.Create("LICENSE", _product);
        }

        /// <summary>解除番号を適用します。</summary>
        /// <exception cref="ActivateException">常に発生します。</exception>
        public void ApplyDeactivationNo(string deactivationNo)
        {
            throw new ActivateException(ActivateErrorType.InvalidNumber, "解除番号が正しくありません。");
        }
    }
}
