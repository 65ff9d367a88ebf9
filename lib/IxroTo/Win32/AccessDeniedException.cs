/*
 * Exception for a missing write permission; it can also be caught as UnauthorizedAccessException.
 */
using System;

namespace Obtato.IxroTo.Win32
{
    /// <summary>
    /// ファイルやレジストリへの書き込み権限がないときの例外です。
    /// </summary>
    public class AccessDeniedException : UnauthorizedAccessException
    {
        public AccessDeniedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
