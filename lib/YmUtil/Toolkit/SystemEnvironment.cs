/*
 * Reports the machine name and whether the current process's Windows identity is in the built-in
 * Administrators role. Under UAC, an unelevated member of that group gets false.
 */
using System;
using System.Security.Principal;

namespace Obtato.YmUtil.Toolkit
{
    /// <summary>
    /// 実行環境の情報を返します。
    /// </summary>
    public static class SystemEnvironment
    {
        /// <summary>コンピューター名</summary>
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>現在のユーザーが管理者権限で実行しているかどうか</summary>
        public static bool IsUserAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
