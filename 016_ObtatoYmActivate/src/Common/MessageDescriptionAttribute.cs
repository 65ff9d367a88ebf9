/*
 * Attaches one message text to an enum field so the text can later be read back from the field.
 */
using System;

namespace Obtato.YmActivate.Common
{
    /// <summary>
    /// 列挙値の説明文を表す属性です。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MessageDescriptionAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple is false, so a field can carry at most one such message.
        /// </summary>
        public MessageDescriptionAttribute(string message)
        {
            Message = message;
        }

        /// <summary>説明文</summary>
        public string Message { get; private set; }
    }
}
