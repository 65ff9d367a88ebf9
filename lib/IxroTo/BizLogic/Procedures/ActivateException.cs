/*
 * Exception for an activation or deactivation number that could not be applied, carrying which
 * rule failed in ErrorType so callers can branch without reading the message.
 */
using System;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// 認証番号・解除番号を適用できなかったときの例外です。
    /// </summary>
    public class ActivateException : Exception
    {
        public ActivateException(ActivateErrorType errorType, string message)
            : base(message)
        {
            ErrorType = errorType;
        }

        /// <summary>エラーの種類</summary>
        public ActivateErrorType ErrorType { get; private set; }
    }
}
