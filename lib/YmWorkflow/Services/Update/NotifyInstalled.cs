/*
 * Sends UpdateServer one "Installed" notice carrying the product id and all the given module ids;
 * only those two arguments are passed on.
 */
using System;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.YmServer;

namespace Obtato.YmWorkflow.Services.Update
{
    /// <summary>
    /// モジュールのインストール完了をサーバーへ通知します。
    /// </summary>
    public static class NotifyInstalled
    {
        public static void ExecuteService(byte[] key, UrlList urlList, Version version, ClientInfo clientInfo, int productId, int accountNo, long[] moduleIds)
        {
            UpdateServer.Notify("Installed", productId, moduleIds);
        }
    }
}
