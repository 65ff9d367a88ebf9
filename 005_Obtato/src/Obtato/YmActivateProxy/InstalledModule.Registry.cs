/*
 * Reads the installed modules from the registry: each ModuleNNNNNNNNNN key directly under the
 * given key (old layout) or under one of its category keys (new layout) becomes one module.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Obtato.YmActivateProxy
{
    partial class InstalledModule
    {
        /// <summary>
        /// The digits after this prefix are the module ID: "Module0000000012" gives 12. The prefix
        /// is matched without regard to case.
        /// </summary>
        const string ModuleKeyPrefix = "Module";

        /// <summary>
        /// Opens keyPath under HKEY_LOCAL_MACHINE and returns an empty array, not null, when that
        /// key is missing. A subkey with a module name is read directly with no fallback category.
        /// Any other subkey counts as a category, and its module-named children are read with its
        /// name as the fallback. A null condition keeps every module.
        /// </summary>
        public static InstalledModule[] LoadFromRegistry(string keyPath, Predicate<InstalledModule> condition)
        {
            var list = new List<InstalledModule>();
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (root == null)
                {
                    return list.ToArray();
                }
                foreach (string name in root.GetSubKeyNames())
                {
                    using (RegistryKey key = root.OpenSubKey(name))
                    {
                        if (!IsModuleKeyName(name))
                        {
                            foreach (string child in key.GetSubKeyNames())
                            {
                                if (IsModuleKeyName(child))
                                {
                                    using (RegistryKey moduleKey = key.OpenSubKey(child))
                                    {
                                        Add(moduleKey, child, name, condition, list);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Add(key, name, null, condition, list);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// For example, "module42" passes and "ModuleX" fails, because the rest must parse as a
        /// long.
        /// </summary>
        static bool IsModuleKeyName(string name)
        {
            long id;
            return name.StartsWith(ModuleKeyPrefix, StringComparison.OrdinalIgnoreCase)
                && long.TryParse(name.Substring(ModuleKeyPrefix.Length), out id);
        }

        /// <summary>
        /// long.Parse cannot fail here, because both callers pass only names that IsModuleKeyName
        /// accepted. Values that are missing or not strings become null. The condition runs after
        /// every field is set, so it sees the whole module.
        /// </summary>
        static void Add(RegistryKey key, string name, string category, Predicate<InstalledModule> condition, List<InstalledModule> list)
        {
            var module = new InstalledModule();
            module.ModuleID = long.Parse(name.Substring(ModuleKeyPrefix.Length));
            module.Version = key.GetValue("Version") as string;
            // The key's own Category value wins. The parent key name is used only when that value
            // is absent or not a string, and it is null for keys read directly.
            module.Category = (key.GetValue("Category") as string) ?? category;
            module.Name = key.GetValue("Name") as string;
            module.StartupPath = key.GetValue("StartupPath") as string;
            if (condition == null || condition(module))
            {
                list.Add(module);
            }
        }
    }
}
