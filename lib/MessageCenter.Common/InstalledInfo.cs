namespace Obtato.MessageCenter.Common
{
    using System.Collections.Generic;
    using Microsoft.Win32;

    /// <summary>
    /// インストール済みモジュールの情報（HKLM\SOFTWARE\Obtato\Modules の各サブキー）
    /// </summary>
    public class InstalledInfo
    {
        /// <summary>
        /// モジュールのレジストリキー
        /// </summary>
        public const string ModulesKey = @"SOFTWARE\Obtato\Modules";

        /// <summary>
        /// カテゴリ
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// モジュールID
        /// </summary>
        public string ModuleID { get; set; }

        /// <summary>
        /// 実行ファイルのパス
        /// </summary>
        public string ExePath { get; set; }

        /// <summary>
        /// スタートアップ（YmStartupUI）のパス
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
                    return infos;
                }

                foreach (var name in modules.GetSubKeyNames())
                {
                    using (var key = modules.OpenSubKey(name))
                    {
                        infos.Add(new InstalledInfo
                        {
                            ModuleID = (key.GetValue("ModuleID") as string) ?? name,
                            Category = key.GetValue("Category") as string,
                            ExePath = key.GetValue("ExePath") as string,
                            StartupPath = key.GetValue("StartupPath") as string,
                        });
                    }
                }
            }

            return infos;
        }
    }
}
