/*
 * Plain settable entry of the self-update list, which SelfUpdateModuleInfo copies to build a
 * downloadable module.
 */
namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 自己アップデートリストの 1 件です。
    /// </summary>
    public class SelfUpdateModule
    {
        public long module_id { get; set; }
        public string module_name { get; set; }
        public string version { get; set; }
        public string file_name { get; set; }
    }
}
