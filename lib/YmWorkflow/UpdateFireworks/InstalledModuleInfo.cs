/*
 * Read-only record of one installed module with its ID, name, version, category and source;
 * Gathering fills it from a registry entry, and the private setters keep outside code from
 * changing it after construction.
 */
namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 製品に導入済みのモジュールです。
    /// </summary>
    public class InstalledModuleInfo
    {
        public InstalledModuleInfo(long moduleId, string name, string version, string category, int source)
        {
            ModuleId = moduleId;
            Name = name;
            Version = version;
            Category = category;
            Source = source;
        }

        public long ModuleId { get; private set; }
        public string Name { get; private set; }
        public string Version { get; private set; }
        public string Category { get; private set; }

        /// <summary>導入元(0: 製品のインストール、1: オンラインアップデート)</summary>
        public int Source { get; private set; }
    }
}
