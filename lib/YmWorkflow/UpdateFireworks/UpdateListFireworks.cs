/*
 * Update step that fetches, in this order, the business URLs, the user's segment and the update
 * list into the context.
 */
namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 業務 URL、利用者の契約ランクと更新リストを取得します。
    /// </summary>
    public class UpdateListFireworks : FireworksBase
    {
        public override void Fire(FireworkContext context)
        {
            context.GetUrlList();
            FireworkContextExtendedService.GetUserSegment(context);
            FireworkContextExtendedService.GetUpdateList(context);
        }
    }
}
