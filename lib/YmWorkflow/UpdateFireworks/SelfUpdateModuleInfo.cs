/*
 * Makes a self-update list entry downloadable: it copies the ID, name and file name, and asks
 * UpdateServer.GetModuleUrl for that file name's URL, all fixed at construction.
 */
using Obtato.YmServer;
using Obtato.YmWorkflow.Downloader;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// ダウンロードする自己アップデートモジュールです。
    /// </summary>
    public class SelfUpdateModuleInfo : IDownloadableModule
    {
        public SelfUpdateModuleInfo(SelfUpdateModule module)
        {
            module_id = module.module_id;
            module_name = module.module_name;
            FileName = module.file_name;
            Url = UpdateServer.GetModuleUrl(module.file_name);
        }

        public long module_id { get; private set; }
        public string module_name { get; private set; }
        public string Url { get; private set; }
        public string FileName { get; private set; }
    }
}
