using System.Linq;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.YmServer;
using Obtato.YmWorkflow.Services;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 業務 URL、利用者の契約ランクと更新リストを取得します。
    /// </summary>
    public class UpdateListFireworks : FireworksBase
    {
        public override void Fire(FireworkContext context)
        {
            long productId = context.Product.GetCurrentGradeDefInfo().ProductID;
            context.UrlList = new UrlList { COUIF04020 = UpdateServer.GetModuleUrl("COUIF04020") };
            context.UserSegment = Segment.Parse(UpdateServer.GetUserSegment(productId));
            context.UpdateList = new UpdateList(UpdateServer.GetUpdateList(productId).Select(e => new UpdateModuleInfo(e)));
        }
    }
}
