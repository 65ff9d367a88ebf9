/*
 * Reads registry values as T. GetList merges every value under a key from both hives, and
 * GetFromHKLM fetches one value from the machine hive with a fallback.
 */
namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    using System.Collections.Generic;
    using Microsoft.Win32;

    /// <summary>
    /// レジストリの読み込み
    /// </summary>
    public class RegistryManager : IRegistryManager
    {
        /// <summary>
        /// key\name の下の値をすべて読み込みます。HKLM を読んだ後に HKCU で上書きします。
        /// </summary>
        public IDictionary<string, T> GetList<T>(string key, string name)
        {
            var list = new Dictionary<string, T>();
            foreach (var root in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                // A null or empty name reads key itself; otherwise name is appended to key as a
                // subkey path.
                using (var sub = root.OpenSubKey(string.IsNullOrEmpty(name) ? key : key + @"\" + name))
                {
                    if (sub == null)
                    {
                        continue;
                    }

                    foreach (var valueName in sub.GetValueNames())
                    {
                        var value = sub.GetValue(valueName);
                        // Values of another type are skipped silently. For example, a REG_DWORD is
                        // read back as int, so it is dropped when T is string.
                        if (value is T)
                        {
                            list[valueName] = (T)value;
                        }
                    }
                }
            }

            return list;
        }

        public T GetFromHKLM<T>(string key, string name, T defaultValue)
        {
            using (var sub = Registry.LocalMachine.OpenSubKey(key))
            {
                // A missing subkey or value gives null, which fails the type test, so defaultValue
                // is returned.
                var value = sub == null ? null : sub.GetValue(name);
                return value is T ? (T)value : defaultValue;
            }
        }
    }
}
