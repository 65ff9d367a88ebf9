/*
 * Lists installed modules by reading registry keys under a fixed path in HKEY_LOCAL_MACHINE.
 * ReadFromRegistry takes module keys directly under that path. It also looks one level down inside
 * every other subkey, treating that subkey as a category. Read turns each module key into one
 * record of its values. A key is a module key when its name is the prefix followed by text that
 * parses as a long.
 */
namespace Obtato.MessageCenter.Common
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    /// <summary>
    /// インストール済みモジュールの情報（HKLM\SOFTWARE\Obtato\Modules の Module&lt;ID&gt; キー。
    /// カテゴリのキーの下にあるものも含む）
    /// </summary>
    public class InstalledInfo
    {
        /// <summary>
        /// モジュールのレジストリキー
        /// </summary>
        public const string ModulesKey = @"SOFTWARE\Obtato\Modules";

        private const string ModuleKeyPrefix = "Module";

        /// <summary>
        /// カテゴリ
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// モジュールID
        /// </summary>
        public string ModuleID { get; set; }

        /// <summary>
        /// 製品コード（GUID）
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// 実行ファイルのパス
        /// </summary>
        public string ExePath { get; set; }

        /// <summary>
        /// スタートアップ（YmStartupUI.exe）のパス
        /// </summary>
        public string StartupPath { get; set; }

        /// <summary>
        /// レジストリからインストール済みモジュールを読み込みます。
        /// </summary>
        public static IEnumerable<InstalledInfo> ReadFromRegistry()
        {
            var infos = new List<InstalledInfo>();
            using (var modules = Registry.LocalMachine.OpenSubKey(ModulesKey))
            {
                if (modules == null)
                {
                    // A missing root key gives an empty list rather than an error.
                    return infos;
                }

                Read(modules, infos);
                // Module keys at this level were already read above; only the other subkeys are
                // opened as categories, and only one level deep.
                foreach (var name in modules.GetSubKeyNames())
                {
                    if (!IsModuleKeyName(name))
                    {
                        using (var category = modules.OpenSubKey(name))
                        {
                            Read(category, infos);
                        }
                    }
                }
            }

            return infos;
        }

        private static bool IsModuleKeyName(string name)
        {
            long id;
            // Example: Module12 and module007 match, while Module, ModuleX and Module12a do not;
            // long.TryParse also accepts a sign or surrounding whitespace, so Module-3 counts too.
            return name.StartsWith(ModuleKeyPrefix, StringComparison.OrdinalIgnoreCase)
                && long.TryParse(name.Substring(ModuleKeyPrefix.Length), out id);
        }

        private static void Read(RegistryKey parent, List<InstalledInfo> infos)
        {
            foreach (var name in parent.GetSubKeyNames())
            {
                if (!IsModuleKeyName(name))
                {
                    continue;
                }

                using (var key = parent.OpenSubKey(name))
                {
                    infos.Add(new InstalledInfo
                    {
                        ModuleID = name.Substring(ModuleKeyPrefix.Length),
                        Category = key.GetValue("Category") as string,
                        ProductCode = key.GetValue("ProductCode") as string,
                        ExePath = key.GetValue("ExePath") as string,
                        StartupPath = key.GetValue("StartupPath") as string,
                    });
                }
            }
        }
    }
}
