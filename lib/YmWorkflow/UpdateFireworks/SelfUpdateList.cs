/*
 * Self-update list copied into a new List, so later additions or removals in the source don't
 * reach Modules.
 */
using System.Collections.Generic;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 自己アップデートリストです。
    /// </summary>
    public class SelfUpdateList
    {
        public SelfUpdateList(IEnumerable<SelfUpdateModule> modules)
        {
            Modules = new List<SelfUpdateModule>(modules);
        }

        public List<SelfUpdateModule> Modules { get; private set; }
    }
}
