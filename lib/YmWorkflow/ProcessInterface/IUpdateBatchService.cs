/*
 * WCF contract through which another process fetches the update batch context and the network
 * security token; it also has a Close operation.
 */
using System.ServiceModel;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmWorkflow.ProcessInterface
{
    /// <summary>
    /// 選択処理が実行処理へ更新コンテキストを渡すサービスです。
    /// </summary>
    [ServiceContract]
    public interface IUpdateBatchService
    {
        [OperationContract]
        UpdateBatchContext GetContext();

        [OperationContract]
        string GetNetworkSecurityToken();

        [OperationContract]
        void Close();
    }
}
