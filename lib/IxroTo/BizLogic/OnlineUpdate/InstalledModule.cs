/*
 * Reads installed-module entries from HKLM, where each module is a subkey named Module followed by
 * a decimal ID, either directly under the root key or one level down inside a category subkey.
 * LoadFromRegistry combines both layouts, old-layout modules first. Each loader passes a parent
 * key to Load, which walks its module-named subkeys, builds an InstalledModule from the key's
 * values and keeps it when the optional predicate accepts it. The objects cannot be changed after
 * loading.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Obtato.IxroTo.BizLogic.OnlineUpdate
{
    /// <summary>
    /// レジストリ(HKLM\Software\Obtato\Modules)に登録されたインストール済みモジュールです。
    /// 旧ディレクトリは Modules\ModuleNNNNNNNNNN、新ディレクトリは Modules\&lt;カテゴリ&gt;\ModuleNNNNNNNNNN です。
    /// </summary>
    public class InstalledModule
    {
        /// <summary>モジュールを登録するキー</summary>
        public const string RootKeyPath = @"Software\Obtato\Modules";

        private const string ModuleKeyPrefix = "Module";

        /// <summary>
        /// Private, so instances come only from the registry loaders.
        /// </summary>
        private InstalledModule()
        {
        }

        public long ModuleID { get; private set; }
        public string Name { get; private set; }
        public string Category { get; private set; }
        public string Version { get; private set; }
        public string ExePath { get; private set; }
        public int Source { get; private set; }

        /// <summary>新旧両方のディレクトリから条件に合うモジュールを読み込みます。</summary>
        public static InstalledModule[] LoadFromRegistry(Predicate<InstalledModule> condition)
        {
            // The same ID in both layouts appears twice, because no duplicates are removed.
            var list = new List<InstalledModule>(LoadFromRegistryOldDirectoryOnly(condition));
            list.AddRange(LoadFromRegistryNewDirectoryOnly(condition));
            return list.ToArray();
        }

        /// <summary>カテゴリの下(新ディレクトリ)から条件に合うモジュールを読み込みます。</summary>
        public static InstalledModule[] LoadFromRegistryNewDirectoryOnly(Predicate<InstalledModule> condition)
        {
            var list = new List<InstalledModule>();
            // A missing root key yields an empty array, never null.
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(RootKeyPath))
            {
                if (root == null)
                    return list.ToArray();
                foreach (string name in root.GetSubKeyNames())
                {
                    // Module-named subkeys at this level belong to the old layout and are skipped;
                    // every other subkey is treated as a category.
                    if (IsModuleKeyName(name))
                        continue;
                    using (RegistryKey category = root.OpenSubKey(name))
                    {
                        // The category key name is passed so that modules without a Category value
                        // take it.
                        Load(category, name, condition, list);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>Modules 直下(旧ディレクトリ)から条件に合うモジュールを読み込みます。</summary>
        public static InstalledModule[] LoadFromRegistryOldDirectoryOnly(Predicate<InstalledModule> condition)
        {
            var list = new List<InstalledModule>();
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(RootKeyPath))
            {
                // A null category means old-layout modules without a Category value get null; a
                // null root is handled inside Load.
                Load(root, null, condition, list);
            }
            return list.ToArray();
        }

        private static bool IsModuleKeyName(string name)
        {
            long id;
            // The prefix match ignores case and the rest must parse as a long: Module0000000123
            // qualifies, while ModuleX or plain Module does not.
            return name.StartsWith(ModuleKeyPrefix, StringComparison.OrdinalIgnoreCase)
                && long.TryParse(name.Substring(ModuleKeyPrefix.Length), out id);
        }

        /// <param name="categoryName">新ディレクトリのカテゴリキー名(Category の値がない場合に使います)</param>
        private static void Load(RegistryKey parent, string categoryName, Predicate<InstalledModule> condition, List<InstalledModule> list)
        {
            if (parent == null)
                return;
            foreach (string name in parent.GetSubKeyNames())
            {
                if (!IsModuleKeyName(name))
                    continue;
                // Module-named keys hold one module each; their values supply the fields below.
                using (RegistryKey key = parent.OpenSubKey(name))
                {
                    // long.Parse cannot fail here because IsModuleKeyName already parsed the same
                    // text.
                    var module = new InstalledModule
                    {
                        ModuleID = long.Parse(name.Substring(ModuleKeyPrefix.Length)),
                        Name = key.GetValue("Name") as string,
                        Category = (key.GetValue("Category") as string) ?? categoryName,
                        Version = key.GetValue("Version") as string,
                        ExePath = key.GetValue("ExePath") as string,
                        Source = Convert.ToInt32(key.GetValue("Source", 0)),
                    };
                    // A null condition accepts every module.
                    if (condition == null || condition(module))
                        list.Add(module);
                }
            }
        }
    }
}
