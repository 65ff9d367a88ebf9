/*
 * Records in the registry that an update module was installed, after checking that the module's
 * existing keys are complete. WriteRegistry finds the module's keys from its installed category,
 * validates each key's Version, Category and Name, then writes Segment, Required and Source. A
 * missing value or failed write throws InvalidOperationException, which InstallUpdateModule turns
 * into a failed install.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmUtil.Toolkit;
using Obtato.IxroTo.BizLogic.OnlineUpdate;

namespace Obtato.YmUpdateBatch
{
    static class UpdateInstallerRegistryWriter
    {
        private const String DefatultRootRegistryPath = @"HKLM\Software\Obtato\Modules";
        private const String CommonModulePrefix = "Common";
        public static void WriteRegistry(this UpdateModuleInfo module)
        {
            var registryKeys = module.GetRegstryKeys();
            // Keys are handled in order, so a throw on the second key leaves the first already
            // written.
            foreach (var registryKey in registryKeys)
            {
                module.ValidateInstallStatus(registryKey);
                module.WriteRegistry(registryKey);

            }
        }

        private static List<string> GetRegstryKeys(this UpdateModuleInfo module)
        {
            var registryKeys = new List<string>();

            // Single throws unless exactly one module in the new directory matches the ID and has
            // a category, so a missing or duplicate entry fails the install.
            var moduleData = InstalledModule.LoadFromRegistryNewDirectoryOnly(m => m.ModuleID == module.module_id && !string.IsNullOrEmpty(m.Category)).Single();

            if (moduleData.Category.StartsWith(CommonModulePrefix))
            {
                // The ID is padded to ten digits: module_id 123 gives Module0000000123 under the
                // Common subkey, whatever follows the prefix in the category.
                registryKeys.Add(Path.Combine(Path.Combine(DefatultRootRegistryPath, CommonModulePrefix), "Module" + string.Format("{0:D10}", module.module_id)));
                // 可能性藍以下のかなり低いシナリオである。
                //共通モジュールの場合は共通モジュールの更新と、 共通モジュールのレジストリを直接指定している
                //アプリケーションの更新ともに更新するけど、更新を配信する側が前者だけにしようと試みた場合はこちら。
                //
                //例：
                //  プログラムA
                //    COM2000（Category = 共通モジュール）
                //    
                //    このプログラムAには、COM2000という共通モジュールのレジストリが
                //    レジストリ＞製品ＡＰ＞共通モジュール　配下にも作られようにする。
                var moduleDataDirect = InstalledModule.LoadFromRegistryOldDirectoryOnly(m => m.ModuleID == module.module_id && !string.IsNullOrEmpty(m.Category));
                // The direct key is added only when the old directory also holds this module, so
                // such a module gets two keys updated.
                if (moduleDataDirect != null && moduleDataDirect.Length != 0)
                {
                    registryKeys.Add(Path.Combine(DefatultRootRegistryPath, "Module" + string.Format("{0:D10}", module.module_id)));
                }
            }
            else
            {
                // Other modules go under a subkey named after their category.
                registryKeys.Add(Path.Combine(Path.Combine(DefatultRootRegistryPath, moduleData.Category), "Module" + string.Format("{0:D10}", module.module_id)));
            }

            return registryKeys;
        }

        private static void ValidateInstallStatus(this UpdateModuleInfo module, string registryKey)
        {
            // Only checks that the three values are non-empty; their contents are not compared
            // with the module.
            var regVersion = Path.Combine(registryKey, "Version");
            var version = RegKey.ReadString(regVersion);
            if (String.IsNullOrEmpty(version))
            {
                throw new InvalidOperationException();
            }

            var regCategory = Path.Combine(registryKey, "Category");
            var category = RegKey.ReadString(regCategory);
            if (String.IsNullOrEmpty(category))
            {
                throw new InvalidOperationException();
            }

            var regName = Path.Combine(registryKey, "Name");
            var name = RegKey.ReadString(regName);
            if (String.IsNullOrEmpty(name))
            {
                throw new InvalidOperationException();
            }
        }

        private static void WriteRegistry(this UpdateModuleInfo module, string registryKey)
        {
            var regSegment = Path.Combine(registryKey, "Segment");
            var regRequired = Path.Combine(registryKey, "Required");
            var regSource = Path.Combine(registryKey, "Source");

            // The && chain stops at the first write that returns false, so later values are not
            // attempted before the throw; Source is always 1.
            if (!(RegKey.WriteString(regSegment, module.Segment.ToString()) &&
                 RegKey.WriteDWord(regRequired, module.required) &&
                 RegKey.WriteDWord(regSource, 1)))
            {
                throw new InvalidOperationException();
            }
        }
    }
}
