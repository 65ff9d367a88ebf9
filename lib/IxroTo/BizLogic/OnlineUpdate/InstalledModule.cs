using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Obtato.IxroTo.BizLogic.OnlineUpdate
{
    /// <summary>
    /// レジストリ HKLM\Software\Obtato\Modules\&lt;分類&gt;\Module&lt;ID&gt; に登録されたインストール済みモジュールです。
    /// </summary>
    public class InstalledModule
    {
        /// <summary>モジュールを登録するレジストリキー</summary>
        public const string ModulesKeyPath = @"Software\Obtato\Modules";

        private InstalledModule(RegistryKey key, string category)
        {
            KeyPath = key.Name;
            long id;
            long.TryParse(Convert.ToString(key.GetValue("ModuleID")), out id);
            ModuleID = id;
            Category = category;
            Name = key.GetValue("Name") as string;
            Version = key.GetValue("Version") as string;
            ExePath = key.GetValue("ExePath") as string;
            StartupPath = key.GetValue("StartupPath") as string;
        }

        /// <summary>モジュールID</summary>
        public long ModuleID { get; private set; }
        /// <summary>分類(Modules 直下のキー名)</summary>
        public string Category { get; private set; }
        /// <summary>モジュール名</summary>
        public string Name { get; private set; }
        /// <summary>バージョン</summary>
        public string Version { get; private set; }
        /// <summary>製品の実行ファイルのパス(製品でないモジュールは空)</summary>
        public string ExePath { get; private set; }
        /// <summary>起動フォルダ</summary>
        public string StartupPath { get; private set; }
        /// <summary>登録先レジストリキーの完全名</summary>
        public string KeyPath { get; private set; }

        /// <summary>
        /// 条件に合うインストール済みモジュールを読み込みます。
        /// </summary>
        public static InstalledModule[] LoadFromRegistry(Predicate<InstalledModule> condition)
        {
            var list = new List<InstalledModule>();
            using (RegistryKey modules = Registry.LocalMachine.OpenSubKey(ModulesKeyPath))
            {
                if (modules == null)
                    return list.ToArray();
                foreach (string category in modules.GetSubKeyNames())
                {
                    using (RegistryKey categoryKey = modules.OpenSubKey(category))
                    {
                        foreach (string name in categoryKey.GetSubKeyNames())
                        {
                            using (RegistryKey key = categoryKey.OpenSubKey(name))
                            {
                                var m = new InstalledModule(key, category);
                                if (condition == null || condition(m))
                                    list.Add(m);
                            }
                        }
                    }
                }
            }
            return list.ToArray();
        }
    }
}
