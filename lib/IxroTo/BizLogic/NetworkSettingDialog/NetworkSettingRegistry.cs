/*
 * The network settings that the settings dialog edits and every program that talks to the maker's
 * servers reads: periodic server checks, the online-middleware link, the response timeout, the
 * proxy mode with an HTTP and an HTTPS proxy, and the Expect: 100-continue header. They live as
 * values of one key under HKEY_CURRENT_USER; a value that is not there yet reads as its default.
 * The proxy passwords are stored encrypted for the current user. Each product keeps its own
 * information-display settings in a subkey named after its product ID.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Obtato.IxroTo.BizLogic.NetworkSettingDialog
{
    /// <summary>
    /// ネットワーク設定のレジストリ読み書きクラス
    /// </summary>
    public class NetworkSettingRegistry
    {
        /// <summary>
        /// ネットワーク設定のレジストリキー（HKEY_CURRENT_USER）
        /// </summary>
        public const string RegistryKeyPath = @"Software\Obtato\NetworkSetting";

        /// <summary>「契約元サーバの応答を待つ時間」の既定値（秒）</summary>
        public const int DefaultTimeOutSec = 30;

        /// <summary>
        /// Defaults used when a value or the whole key is missing: every load starts from these and
        /// overwrites only the names the registry holds. The auth flags, IsShowAllInfo,
        /// IsShiwakeAdvisorMode and IsQuickNavigatorClassicalMode start false, and every proxy
        /// string starts null.
        /// </summary>
        public NetworkSettingRegistry()
        {
            IsUpdateAutoMode = true;
            IsOnlineModuleExec = true;
            // 30 seconds, which GetTimeoutSec also returns when nothing is stored.
            TimeOutSec = DefaultTimeOutSec;
            // Stored as its integer value, so WindowsProxy is written and read as 1.
            ProxyServerSetting = ProxyServerSetting.WindowsProxy;
            IsHttpsSettingSameHttpSetting = true;
            IsSendExpect100Continue = true;
            IsCenterAutoReload = true;
            IsShowObtatoInfo = true;
            IsShowFAQ = true;
        }

        #region 設定値

        // 「契約元サーバに接続可能かどうかを定期的に調べる」
        public bool IsUpdateAutoMode { get; set; }
        // オンラインミドルを連動させるかどうか
        public bool IsOnlineModuleExec { get; set; }
        // 「契約元サーバの応答を待つ時間」（秒）
        public int TimeOutSec { get; set; }
        // プロキシの設定
        public ProxyServerSetting ProxyServerSetting { get; set; }

        /// <summary>
        /// HTTP proxy fields, saved to the shared key by NetworkConfigSave; the port is kept as
        /// text and is not checked here.
        /// </summary>
        public string ProxyServerNameHttp { get; set; }
        public string ProxyServerPortHttp { get; set; }
        public bool IsProxyServerAuthHttp { get; set; }
        public string ProxyServerUserIdHttp { get; set; }
        /// <summary>
        /// Plain text in memory; it is encrypted only when written to the registry and decrypted on
        /// load.
        /// </summary>
        public string ProxyServerPasswordHttp { get; set; }

        /// <summary>
        /// HTTPS proxy fields, stored separately from the HTTP ones; IsHttpsSettingSameHttpSetting
        /// records whether the HTTP values are to be used for HTTPS as well.
        /// </summary>
        public string ProxyServerNameHttps { get; set; }
        public string ProxyServerPortHttps { get; set; }
        public bool IsProxyServerAuthHttps { get; set; }
        public string ProxyServerUserIdHttps { get; set; }
        public string ProxyServerPasswordHttps { get; set; }

        //「[HTTP] タブのプロクシ情報を HTTPS 通信にも使用する」
        public bool IsHttpsSettingSameHttpSetting { get; set; }
        // 「Expect : 100-continue ヘッダーの送信を行う」
        public bool IsSendExpect100Continue { get; set; }

        // 製品ごとの設定（製品IDのサブキー）
        // 「常に最新の情報を表示」
        public bool IsCenterAutoReload { get; set; }
        /// <summary>
        /// This and the four properties after it are per-product values, read by Load and written
        /// by Save under the product's subkey, never by NetworkConfigSave.
        /// </summary>
        public bool IsShowObtatoInfo { get; set; }
        public bool IsShowAllInfo { get; set; }
        public bool IsShowFAQ { get; set; }
        public bool IsShiwakeAdvisorMode { get; set; }
        public bool IsQuickNavigatorClassicalMode { get; set; }

        #endregion

        /// <summary>
        /// 「契約元サーバの応答を待つ時間」（秒）を返す
        /// </summary>
        public static int GetTimeoutSec()
        {
            // Reads the shared key only, not any product subkey, so the result is 30 when no
            // timeout is stored.
            var registry = new NetworkSettingRegistry();
            registry.NetworkConfigLoad();
            return registry.TimeOutSec;
        }

        /// <summary>
        /// ネットワーク設定と製品ごとの設定を読み込む
        /// </summary>
        /// <param name="productId">製品ID</param>
        public void Load(string productId)
        {
            // Shared settings load first, then the product values; if the product subkey is
            // missing, the shared values are already filled and the product values keep their
            // defaults.
            NetworkConfigLoad();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath + "\\" + productId))
            {
                if (key == null)
                {
                    return;
                }
                // Each read falls back to the property's current value, so a name absent from the
                // subkey keeps its default.
                IsCenterAutoReload = ReadBool(key, "IsCenterAutoReload", IsCenterAutoReload);
                IsShowObtatoInfo = ReadBool(key, "IsShowObtatoInfo", IsShowObtatoInfo);
                IsShowAllInfo = ReadBool(key, "IsShowAllInfo", IsShowAllInfo);
                IsShowFAQ = ReadBool(key, "IsShowFAQ", IsShowFAQ);
                IsShiwakeAdvisorMode = ReadBool(key, "IsShiwakeAdvisorMode", IsShiwakeAdvisorMode);
                IsQuickNavigatorClassicalMode = ReadBool(key, "IsQuickNavigatorClassicalMode", IsQuickNavigatorClassicalMode);
            }
        }

        /// <summary>
        /// ネットワーク設定とモジュール ID の製品の設定を読み込む
        /// </summary>
        /// <param name="moduleId">モジュール ID</param>
        public void Load(long moduleId)
        {
            // The ID becomes the subkey name in plain decimal, e.g. 123 opens NetworkSetting\123.
            Load(moduleId.ToString());
        }

        /// <summary>
        /// 製品ごとの設定を保存する
        /// </summary>
        /// <param name="productId">製品ID</param>
        public void Save(string productId)
        {
            // CreateSubKey opens the subkey or makes it, so a first save works; shared settings
            // are not written here.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath + "\\" + productId))
            {
                WriteBool(key, "IsCenterAutoReload", IsCenterAutoReload);
                WriteBool(key, "IsShowObtatoInfo", IsShowObtatoInfo);
                WriteBool(key, "IsShowAllInfo", IsShowAllInfo);
                WriteBool(key, "IsShowFAQ", IsShowFAQ);
                WriteBool(key, "IsShiwakeAdvisorMode", IsShiwakeAdvisorMode);
                WriteBool(key, "IsQuickNavigatorClassicalMode", IsQuickNavigatorClassicalMode);
            }
        }

        /// <summary>
        /// レジストリからネットワーク設定を読み込む
        /// </summary>
        public void NetworkConfigLoad()
        {
            // A missing key leaves every property as it was.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                if (key == null)
                {
                    return;
                }
                // Booleans go through ReadBool, so they are stored as DWORD 1 or 0.
                IsUpdateAutoMode = ReadBool(key, "IsUpdateAutoMode", IsUpdateAutoMode);
                IsOnlineModuleExec = ReadBool(key, "IsOnlineModuleExec", IsOnlineModuleExec);
                // The cast expects a DWORD; a value of another registry type makes it throw
                // InvalidCastException.
                TimeOutSec = (int)key.GetValue("TimeOutSec", TimeOutSec);
                // The stored integer is cast straight to the enum without a range check, so any
                // number passes through as it is.
                ProxyServerSetting = (ProxyServerSetting)(int)key.GetValue("ProxyServerSetting", (int)ProxyServerSetting);

                // A missing name keeps the previous value, which is null after construction;
                // NetworkConfigSave writes null as an empty string, so after a save the loaded
                // value is "".
                ProxyServerNameHttp = (string)key.GetValue("ProxyServerNameHttp", ProxyServerNameHttp);
                ProxyServerPortHttp = (string)key.GetValue("ProxyServerPortHttp", ProxyServerPortHttp);
                IsProxyServerAuthHttp = ReadBool(key, "IsProxyServerAuthHttp", IsProxyServerAuthHttp);
                ProxyServerUserIdHttp = (string)key.GetValue("ProxyServerUserIdHttp", ProxyServerUserIdHttp);
                // Passwords have no fallback: a missing or empty value reads as "", replacing any
                // value set earlier.
                ProxyServerPasswordHttp = ReadPassword(key, "ProxyServerPasswordHttp");

                ProxyServerNameHttps = (string)key.GetValue("ProxyServerNameHttps", ProxyServerNameHttps);
                ProxyServerPortHttps = (string)key.GetValue("ProxyServerPortHttps", ProxyServerPortHttps);
                IsProxyServerAuthHttps = ReadBool(key, "IsProxyServerAuthHttps", IsProxyServerAuthHttps);
                ProxyServerUserIdHttps = (string)key.GetValue("ProxyServerUserIdHttps", ProxyServerUserIdHttps);
                ProxyServerPasswordHttps = ReadPassword(key, "ProxyServerPasswordHttps");

                IsHttpsSettingSameHttpSetting = ReadBool(key, "IsHttpsSettingSameHttpSetting", IsHttpsSettingSameHttpSetting);
                IsSendExpect100Continue = ReadBool(key, "IsSendExpect100Continue", IsSendExpect100Continue);
            }
        }

        /// <summary>
        /// ネットワーク設定をレジストリに保存する
        /// </summary>
        public void NetworkConfigSave()
        {
            // Writes every shared value on each call and creates the key if needed; product
            // subkeys are left alone.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
            {
                WriteBool(key, "IsUpdateAutoMode", IsUpdateAutoMode);
                WriteBool(key, "IsOnlineModuleExec", IsOnlineModuleExec);
                // Explicit DWord kind matches the int cast used when loading.
                key.SetValue("TimeOutSec", TimeOutSec, RegistryValueKind.DWord);
                key.SetValue("ProxyServerSetting", (int)ProxyServerSetting, RegistryValueKind.DWord);

                // Null becomes "" because RegistryKey.SetValue throws on a null value.
                key.SetValue("ProxyServerNameHttp", ProxyServerNameHttp ?? "");
                key.SetValue("ProxyServerPortHttp", ProxyServerPortHttp ?? "");
                WriteBool(key, "IsProxyServerAuthHttp", IsProxyServerAuthHttp);
                key.SetValue("ProxyServerUserIdHttp", ProxyServerUserIdHttp ?? "");
                // A null password is encrypted as an empty string, so it loads back as "" rather
                // than null.
                WritePassword(key, "ProxyServerPasswordHttp", ProxyServerPasswordHttp);

                key.SetValue("ProxyServerNameHttps", ProxyServerNameHttps ?? "");
                key.SetValue("ProxyServerPortHttps", ProxyServerPortHttps ?? "");
                WriteBool(key, "IsProxyServerAuthHttps", IsProxyServerAuthHttps);
                key.SetValue("ProxyServerUserIdHttps", ProxyServerUserIdHttps ?? "");
                WritePassword(key, "ProxyServerPasswordHttps", ProxyServerPasswordHttps);

                WriteBool(key, "IsHttpsSettingSameHttpSetting", IsHttpsSettingSameHttpSetting);
                WriteBool(key, "IsSendExpect100Continue", IsSendExpect100Continue);
            }
        }

        private static bool ReadBool(RegistryKey key, string name, bool defaultValue)
        {
            // Any non-zero DWORD reads as true, e.g. 2 gives true; a value of another registry
            // type makes the int cast throw.
            return (int)key.GetValue(name, defaultValue ? 1 : 0) != 0;
        }

        private static void WriteBool(RegistryKey key, string name, bool value)
        {
            key.SetValue(name, value ? 1 : 0, RegistryValueKind.DWord);
        }

        private static string ReadPassword(RegistryKey key, string name)
        {
            // A value that is not binary reads as null through the as-cast and is treated as no
            // password.
            byte[] data = key.GetValue(name) as byte[];
            if (data == null || data.Length == 0)
            {
                return "";
            }
            // Decryption works only for the Windows user who saved the value; for any other user
            // Unprotect throws CryptographicException, which is not caught here.
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
        }

        private static void WritePassword(RegistryKey key, string name, string password)
        {
            byte[] data = Encoding.UTF8.GetBytes(password ?? "");
            // UTF-8 bytes are encrypted with CurrentUser scope and no extra entropy, matching what
            // ReadPassword passes to Unprotect.
            key.SetValue(name, ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser), RegistryValueKind.Binary);
        }
    }
}
