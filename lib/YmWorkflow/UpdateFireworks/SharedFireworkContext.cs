using System;
using Microsoft.Win32;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 製品をまたいで共有する更新処理の状態(HKLM\Software\Obtato\OnlineUpdate)です。
    /// </summary>
    public class SharedFireworkContext
    {
        /// <summary>共有状態のレジストリキー</summary>
        public const string KeyPath = @"Software\Obtato\OnlineUpdate";

        /// <summary>
        /// 更新リストサービスから受け取って保存されたオンラインアップデート自身の最新バージョン(ない場合は null)を返します。
        /// </summary>
        public Version GetSelfupdateLatestVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                Version version;
                string value = key == null ? null : key.GetValue("SelfUpdateLatestVersion") as string;
                return value != null && Version.TryParse(value, out version) ? version : null;
            }
        }
    }
}
