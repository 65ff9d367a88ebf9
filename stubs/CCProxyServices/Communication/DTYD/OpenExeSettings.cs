// Stand-in for the maker's drive client (CCProxy DTYD): the applications that open drive files, by
// extension, from HKCU\Software\Obtato\CommonApp\YDOpenExe (value name: extension, value: exe).
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    public class OpenExeSettings
    {
        private readonly Dictionary<string, string> table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public bool Initialize()
        {
            this.table.Clear();
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Obtato\CommonApp\YDOpenExe"))
            {
                if (key == null)
                {
                    return false;
                }

                foreach (var name in key.GetValueNames())
                {
                    this.table[name] = key.GetValue(name) as string;
                }
            }

            return true;
        }

        /// <summary>
        /// 拡張子を開くアプリケーション。対象外の場合は null。
        /// </summary>
        public string IsTarget(string extension, string processName)
        {
            string exe;
            return extension != null && this.table.TryGetValue(extension, out exe) ? exe : null;
        }
    }
}
