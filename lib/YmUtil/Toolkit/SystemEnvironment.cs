using System;

namespace Obtato.YmUtil.Toolkit
{
    /// <summary>
    /// 端末の環境情報です。
    /// </summary>
    public static class SystemEnvironment
    {
        /// <summary>コンピューター名</summary>
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }
    }
}
