// Stand-in for the maker's drive client (CCProxy DTYD): helpers.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public static class DTYDCommon
    {
        /// <summary>
        /// 実行中のプロセス名の一覧
        /// </summary>
        public static List<string> GetProcessList()
        {
            return Process.GetProcesses().Select(p => p.ProcessName).ToList();
        }
    }
}
