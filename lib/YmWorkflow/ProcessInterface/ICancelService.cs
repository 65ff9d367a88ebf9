/*
 * WCF contract whose single Cancel operation asks a background download to stop.
 */
using System.ServiceModel;

namespace Obtato.YmWorkflow.ProcessInterface
{
    /// <summary>
    /// バックグラウンドダウンロードの中止を要求するサービスです。
    /// </summary>
    [ServiceContract]
    public interface ICancelService
    {
        [OperationContract]
        void Cancel();
    }
}
