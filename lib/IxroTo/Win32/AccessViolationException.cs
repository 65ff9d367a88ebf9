/*
 * Exception for a file locked by another process; it is unrelated to
 * System.AccessViolationException.
 */
using System;

namespace Obtato.IxroTo.Win32
{
    /// <summary>
    /// 他のプロセスが使用中などで保護されたファイルにアクセスできないときの例外です。
    /// </summary>
    public class AccessViolationException : Exception
    {
        public AccessViolationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
