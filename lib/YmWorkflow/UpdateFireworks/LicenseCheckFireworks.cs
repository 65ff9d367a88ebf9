/*
 * Update step that checks the licence of the product's current grade with the update server and
 * records the outcome in context.CheckResult.
 */
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.YmServer;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// ライセンスサーバーでライセンスを確認し、結果を CheckResult に記録します。
    /// </summary>
    public class LicenseCheckFireworks : FireworksBase
    {
        public override void Fire(FireworkContext context)
        {
            string message;
            bool ok = UpdateServer.CheckLicense(context.Product.GetCurrentGradeDefInfo().ProductID, out message);
            // Failure passes true first with error level; success passes false with information
            // level.
            context.CheckResult = new CheckResult(!ok, ok ? MessageBoxLevel.Information : MessageBoxLevel.Error, message);
        }
    }
}
