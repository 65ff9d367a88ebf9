/*
 * Calls into the startup module's entry point: product and customer numbers, and a download that
 * reports integer statuses through a callback.
 */
namespace Obtato.MessageCenter.Client.Center.Proxy
{
    using System;

    /// <summary>
    /// スタートアップ（YmStartupUI.exe）の ProxyEntryPoint の呼び出し
    /// </summary>
    public interface IProxyEntryPoint
    {
        int GetProductID();

        int GetCustomerNumber();

        bool StartCenterDownloadWithCallback(string faqPath, string infoPath, bool isUpdateCustomerNumber, int unregistedCustomerNumber, Action<int> callback);
    }
}
