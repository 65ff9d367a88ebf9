/*
 * Keeps update state shared by all products under one HKEY_LOCAL_MACHINE key, and decides a yearly
 * period in which automatic update-notification checks hold back. Both save overloads create the
 * key if it is absent and write the check timestamp. The second overload also writes the newest
 * self-update version, which GetSelfupdateLatestVersion reads back as a Version.
 */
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
        /// アップデート通知の自動通信を控える期間(確定申告期間: 2月16日から3月15日)かどうかを返します。
        /// </summary>
        public bool IsConnectionRestraintForUpdateNotification()
        {
            DateTime today = DateTime.Today;
            // Both bounds are rebuilt from the current year on each call, so the period recurs
            // every year; Today has no time part, so the first and last days both count.
            return new DateTime(today.Year, 2, 16) <= today && today <= new DateTime(today.Year, 3, 15);
        }

        /// <summary>アップデート通知が確認した日時を保存します。</summary>
        public void SaveCommonUpdateStatusInfo()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                // The round-trip "o" format keeps the local offset, so the stored text parses back
                // to the same instant.
                key.SetValue("UpdateNotificationTimestamp", DateTime.Now.ToString("o"));
            }
        }

        /// <summary>アップデート通知が確認した日時と、見つけたオンラインアップデート自身の最新バージョンを保存します。</summary>
        public void SaveCommonUpdateStatusInfo(string selfUpdateLatestVersion)
        {
            // The timestamp is written first, then the version, each through its own open of the
            // key.
            SaveCommonUpdateStatusInfo();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                key.SetValue("SelfUpdateLatestVersion", selfUpdateLatestVersion);
            }
        }

        /// <summary>
        /// 更新リストサービスから受け取って保存されたオンラインアップデート自身の最新バージョン(ない場合は null)を返します。
        /// </summary>
        public Version GetSelfupdateLatestVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                Version version;
                string value = key == null ? null : key.GetValue("SelfUpdateLatestVersion") as string;
                // A missing key, a non-string value, or text that Version can't parse all give
                // null.
                return value != null && Version.TryParse(value, out version) ? version : null;
            }
        }
    }
}
