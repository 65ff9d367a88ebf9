/*
 * Lists running copies of installed product programs. It loads the installed modules that have an
 * executable path, looks up processes by that file's base name, and returns one ExeData per
 * matching process, so two running copies give two entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Obtato.IxroTo.BizLogic.OnlineUpdate;

namespace Obtato.YmUtil
{
    /// <summary>
    /// 起動中の製品アプリケーションを列挙します。
    /// </summary>
    public static class AppProcessList
    {
        /// <summary>
        /// インストール済みモジュールの実行ファイルで起動しているプロセスを返します。
        /// ウィンドウを持たないプロセスは名前に "[hidden]" を付けます。
        /// </summary>
        public static IEnumerable<ExeData> GetRunningProductApps()
        {
            var result = new List<ExeData>();
            foreach (InstalledModule module in InstalledModule.LoadFromRegistry(m => !string.IsNullOrEmpty(m.ExePath)))
            {
                // Process names carry no extension, so a module path ending in App.exe is searched
                // as App.
                foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(module.ExePath)))
                {
                    using (process)
                    {
                        bool hidden;
                        try
                        {
                            hidden = process.MainWindowHandle == IntPtr.Zero;
                        }
                        catch (InvalidOperationException)
                        {
                            // MainWindowHandle throws InvalidOperationException once the process
                            // has exited, so that process is left out.
                            continue;
                        }
                        result.Add(new ExeData(module.ExePath, (hidden ? "[hidden]" : "") + module.Name));
                    }
                }
            }
            return result;
        }
    }
}
