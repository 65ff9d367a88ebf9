/*
 * The setup half of StartupProxy: InitializeStartupProxy binds the proxy for a product, DoLicenseAuth
 * runs the licence check and returns its startup status with the product's grade, licence count
 * and product ID, and GetActivateInfo and GetCustomerNumber read the current values.
 */
namespace Obtato.YmActivateProxy.Managed
{
    public partial class StartupProxy
    {
        /// <summary>
        /// 製品のためにライセンス認証管理を読み込みます。見つからない場合は NotInstalledStartupException を投げます。
        /// </summary>
        /// <param name="productPath">製品の実行ファイルのパス</param>
        public static void InitializeStartupProxy(string productPath)
        {
            ProxyManager.Instance.InitializeStartupProxy(productPath);
        }

        /// <summary>
        /// ライセンス認証を行い、起動結果のステータスと製品の情報を返します。
        /// </summary>
        /// <param name="args">起動引数(/DEAUTH で認証解除)</param>
        public static ActivateInfo DoLicenseAuth(string args)
        {
            int status = ProxyManager.Instance.DoLicenseAuth(args);
            ActivateInfo info = GetActivateInfo();
            info.Status = (ActivateStatus)status;
            return info;
        }

        /// <summary>
        /// 現在の認証状態と製品の情報を返します。
        /// </summary>
        public static ActivateInfo GetActivateInfo()
        {
            ActivateInfo info = new ActivateInfo();
            info.Status = (ActivateStatus)ProxyManager.Instance.GetActivateStatus();
            info.Grade = (ProductGrade)ProxyManager.Instance.GetProductGrade();
            info.LicenseCount = ProxyManager.Instance.GetLicenseCount();
            info.ProductID = ProxyManager.Instance.GetProductID();
            return info;
        }

        /// <summary>
        /// お客様番号を返します。未登録の場合は -1 です。
        /// </summary>
        public static int GetCustomerNumber()
        {
            return ProxyManager.Instance.GetCustomerNumber();
        }
    }
}
