/*
 * Plain Exception subclass that carries only a message, so a catch block can single out this case
 * by its type.
 */
using System;

namespace Obtato.IxroTo.BizLogic.Registration
{
    /// <summary>
    /// 製品登録番号に使えない文字が含まれていることを表す例外です。
    /// </summary>
    public class InvalidCharException : Exception
    {
        public InvalidCharException(string message)
            : base(message)
        {
        }
    }
}
