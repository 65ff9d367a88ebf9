/*
 * Ways an activation can finish; Logger writes the member name into its completion line.
 */
namespace Obtato.IxroTo.Laou.OpeLog.LicenseAuth
{
    /// <summary>
    /// 認証の方法です。
    /// </summary>
    public enum Method
    {
        None,
        Online,
        Telephone,
    }
}
