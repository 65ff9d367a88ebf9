/*
 * Update list holding its own List copy of the given modules; the module objects themselves are
 * shared with the source.
 */
using System.Collections.Generic;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 更新リストです。
    /// </summary>
    public class UpdateList
    {
        public UpdateList(IEnumerable<UpdateModuleInfo> modules)
        {
            Modules = new List<UpdateModuleInfo>(modules);
        }

        public List<UpdateModuleInfo> Modules { get; private set; }
    }
}
