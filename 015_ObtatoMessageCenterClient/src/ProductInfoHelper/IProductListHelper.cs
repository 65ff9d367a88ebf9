/*
 * A contract for listing installed products and their customer numbers and for getting a unique
 * user id; it is disposable.
 */
namespace Obtato.MessageCenter.Client.ProductInfoHelper
{
    using System;

    /// <summary>
    /// インストール済み製品の一覧の取得
    /// </summary>
    public interface IProductListHelper : IDisposable
    {
        string[] Initialize();

        string[] GetCustomerNumberList();

        string GetUniqueUserID();
    }
}
