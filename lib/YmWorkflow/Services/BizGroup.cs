/*
 * The kind of business for which a URL list is asked.
 */
namespace Obtato.YmWorkflow.Services
{
    /// <summary>
    /// 業務グループ
    /// </summary>
    public enum BizGroup
    {
        /// <summary>手動要求</summary>
        ManualRequest = 0,
    }
}
