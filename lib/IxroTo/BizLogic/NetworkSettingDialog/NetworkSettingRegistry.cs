using System;
using Microsoft.Win32;

namespace Obtato.IxroTo.BizLogic.NetworkSettingDialog
{
    /// <summary>
    /// ネットワーク設定です。HKCU\Software\Obtato\NetworkSetting に端末全体の設定を、
    /// その下の製品ID のキーに製品ごとの情報表示の設定を保存します。
    /// </summary>
    public class NetworkSettingRegistry
    {
        /// <summary>設定を保存するレジストリキー</summary>
        public const string KeyPath = @"Software\Obtato\NetworkSetting";

        /// <summary>タイムアウト秒数の既定値</summary>
        public const int DefaultTimeOutSec = 60;

        public NetworkSettingRegistry()
        {
            TimeOutSec = DefaultTimeOutSec;
            ProxyServerSetting = ProxyServerSetting.WindowsProxy;
            IsCenterAutoReload = true;
            IsShowObtatoInfo = true;
            IsShowFAQ = true;
            IsUpdateAutoMode = true;
            IsOnlineModuleExec = true;
        }

        // 端末全体の設定
        public int TimeOutSec { get; set; }
        public bool IsUpdateAutoMode { get; set; }
        public bool IsOnlineModuleExec { get; set; }
        public ProxyServerSetting ProxyServerSetting { get; set; }
        public bool IsHttpsSettingSameHttpSetting { get; set; }
        public string ProxyServerNameHttp { get; set; }
        public string ProxyServerPortHttp { get; set; }
        public string ProxyServerNameHttps { get; set; }
        public string ProxyServerPortHttps { get; set; }

        // 製品ごとの設定
        public bool IsCenterAutoReload { get; set; }
        public bool IsShowObtatoInfo { get; set; }
        public bool IsShowAllInfo { get; set; }
        public bool IsShowFAQ { get; set; }
        public bool IsShiwakeAdvisorMode { get; set; }
        public bool IsQuickNavigatorClassicalMode { get; set; }

        /// <summary>タイムアウト秒数を返します。</summary>
        public static int GetTimeoutSec()
        {
            var registry = new NetworkSettingRegistry();
            registry.Load(null);
            return registry.TimeOutSec;
        }

        /// <summary>端末全体の設定と、productId が null でなければその製品の設定を読み込みます。</summary>
        public void Load(string productId)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                if (key == null)
                    return;
                TimeOutSec = GetInt(key, "TimeOutSec", TimeOutSec);
                IsUpdateAutoMode = GetInt(key, "IsUpdateAutoMode", IsUpdateAutoMode ? 1 : 0) != 0;
                IsOnlineModuleExec = GetInt(key, "IsOnlineModuleExec", IsOnlineModuleExec ? 1 : 0) != 0;
                ProxyServerSetting = (ProxyServerSetting)GetInt(key, "ProxyServerSetting", (int)ProxyServerSetting);
                IsHttpsSettingSameHttpSetting = GetInt(key, "IsHttpsSettingSameHttpSetting", 0) != 0;
                ProxyServerNameHttp = key.GetValue("ProxyServerNameHttp") as string;
                ProxyServerPortHttp = key.GetValue("ProxyServerPortHttp") as string;
                ProxyServerNameHttps = key.GetValue("ProxyServerNameHttps") as string;
                ProxyServerPortHttps = key.GetValue("ProxyServerPortHttps") as string;
            }
            if (productId == null)
                return;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath + "\\" + productId))
            {
                if (key == null)
                    return;
                IsCenterAutoReload = GetInt(key, "IsCenterAutoReload", IsCenterAutoReload ? 1 : 0) != 0;
                IsShowObtatoInfo = GetInt(key, "IsShowObtatoInfo", IsShowObtatoInfo ? 1 : 0) != 0;
                IsShowAllInfo = GetInt(key, "IsShowAllInfo", IsShowAllInfo ? 1 : 0) != 0;
                IsShowFAQ = GetInt(key, "IsShowFAQ", IsShowFAQ ? 1 : 0) != 0;
                IsShiwakeAdvisorMode = GetInt(key, "IsShiwakeAdvisorMode", IsShiwakeAdvisorMode ? 1 : 0) != 0;
                IsQuickNavigatorClassicalMode = GetInt(key, "IsQuickNavigatorClassicalMode", IsQuickNavigatorClassicalMode ? 1 : 0) != 0;
            }
        }

        /// <summary>製品ごとの情報表示の設定を保存します。</summary>
        public void Save(string productId)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath + "\\" + productId))
            {
                key.SetValue("IsCenterAutoReload", IsCenterAutoReload ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("IsShowObtatoInfo", IsShowObtatoInfo ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("IsShowAllInfo", IsShowAllInfo ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("IsShowFAQ", IsShowFAQ ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("IsShiwakeAdvisorMode", IsShiwakeAdvisorMode ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("IsQuickNavigatorClassicalMode", IsQuickNavigatorClassicalMode ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        private static int GetInt(RegistryKey key, string name, int defaultValue)
        {
            object value = key.GetValue(name);
            int result;
            return value != null && int.TryParse(value.ToString(), out result) ? result : defaultValue;
        }
    }
}
