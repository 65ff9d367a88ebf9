using Microsoft.Win32;

namespace Obtato.IxroTo.BizLogic.Client
{
    /// <summary>
    /// 各種設定画面(YmSettingUI)で保存されたネットワーク設定のうち、オンライン処理の可否と自動インストールです。
    /// </summary>
    public class NetworkSettings
    {
        /// <summary>設定を保存するキー(HKCU)</summary>
        public const string RegistryKeyPath = @"Software\Obtato\NetworkSetting";

        /// <summary>オンラインで処理してよいかどうか(未設定なら null)</summary>
        public bool? IsOnline { get; private set; }

        /// <summary>アップデートを自動でインストールするかどうか</summary>
        public bool IsAutoInstallUpdater { get; private set; }

        /// <summary>レジストリから読み込みます。未設定の項目はオンライン可、自動インストールなしです。</summary>
        public static NetworkSettings Load()
        {
            var settings = new NetworkSettings { IsOnline = true };
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                if (key != null)
                {
                    object online = key.GetValue("IsOnlineModuleExec");
                    object auto = key.GetValue("IsUpdateAutoMode");
                    if (online != null)
                        settings.IsOnline = System.Convert.ToInt32(online) != 0;
                    if (auto != null)
                        settings.IsAutoInstallUpdater = System.Convert.ToInt32(auto) != 0;
                }
            }
            return settings;
        }
    }
}
