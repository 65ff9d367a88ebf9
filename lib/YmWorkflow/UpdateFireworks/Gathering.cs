/*
 * Reads installed modules from the registry, keeps those whose category equals one of the given
 * categories (ignoring case), and copies each into an InstalledModuleInfo array.
 */
using System;
using System.Linq;
using Obtato.IxroTo.BizLogic.OnlineUpdate;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 指定したカテゴリの導入済みモジュールを集めます。
    /// </summary>
    public static class Gathering
    {
        public static InstalledModuleInfo[] GetInstalledModuleList(string[] categories)
        {
            return InstalledModule.LoadFromRegistry(m => categories.Contains(m.Category, StringComparer.OrdinalIgnoreCase))
                .Select(m => new InstalledModuleInfo(m.ModuleID, m.Name, m.Version, m.Category, m.Source))
                .ToArray();
        }
    }
}
