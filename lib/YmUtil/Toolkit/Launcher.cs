/*
 * Starts a program directly, without the shell, and passes each argument wrapped in double quotes
 * and separated by spaces. For example, "a b" and "c" become "a b" "c". The one-argument overload
 * passes an empty argument string.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Obtato.YmUtil.Toolkit
{
    /// <summary>
    /// 別プログラムを起動します。
    /// </summary>
    public static class Launcher
    {
        public static Process Start(string path)
        {
            return Start(path, new List<string>());
        }

        /// <summary>引数を二重引用符で囲んで起動します。</summary>
        public static Process Start(string path, List<string> arguments)
        {
            var info = new ProcessStartInfo(path, string.Join(" ", arguments.Select(a => "\"" + a + "\"").ToArray()));
            info.UseShellExecute = false;
            return Process.Start(info);
        }
    }
}
