/*
 * Treats a product as having a registered customer number whenever its AccountInfo object exists,
 * even if that object's Number is null.
 */
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// ユーザー登録の情報です。
    /// </summary>
    public static class UserRegistration
    {
        /// <summary>お客様番号(口座番号)が製品に登録済みかどうか</summary>
        public static bool IsAccountInfoFileExists(ProductInfo product)
        {
            return product.AccountInfo != null;
        }
    }
}
