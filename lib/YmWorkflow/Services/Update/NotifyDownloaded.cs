/*
 * Reports one module as downloaded by sending UpdateServer a "Downloaded" notice with the account
 * number and a one-element module id array.
 */
using Obtato.IxroTo.BizLogic.Client;
using Obtato.YmServer;

namespace Obtato.YmWorkflow.Services.Update
{
    /// <summary>
    /// モジュールのダウンロード完了をサーバーへ通知します。
    /// </summary>
    public static class NotifyDownloaded
    {
        public static void ExecuteService(byte[] key, UrlList urlList, ClientInfo clientInfo, int accountNo, long moduleId)
        {
            UpdateServer.Notify("Downloaded", accountNo, new[] { moduleId });
        }
    }
}
