/*
 * Update step that only delegates fetching the self-update list for the context to
 * FireworkContextExtendedService.
 */
namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 自己アップデートリストを取得します。
    /// </summary>
    public class SelfUpdateFireworks : FireworksBase
    {
        public override void Fire(FireworkContext context)
        {
            FireworkContextExtendedService.GetSelfUpdateList(context);
        }
    }
}
