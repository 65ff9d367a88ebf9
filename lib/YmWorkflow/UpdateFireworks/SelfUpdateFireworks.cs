using System.Linq;
using Obtato.YmServer;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 自己アップデートリストを取得します。
    /// </summary>
    public class SelfUpdateFireworks : FireworksBase
    {
        public override void Fire(FireworkContext context)
        {
            var entries = UpdateServer.GetSelfUpdateList(context.Product.GetCurrentGradeDefInfo().ProductID);
            context.SelfUpdateList = new SelfUpdateList(entries.Select(e => new SelfUpdateModule
            {
                module_id = e.module_id,
                module_name = e.module_name,
                version = e.version,
                file_name = e.file_name,
            }));
        }
    }
}
