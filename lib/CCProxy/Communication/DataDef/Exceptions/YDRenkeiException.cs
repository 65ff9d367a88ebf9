/*
 * Exception that carries a numeric result code together with its text.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions
{
    using System;

    /// <summary>
    /// ドライブ連携の例外（結果コード付き）
    /// </summary>
    public class YDRenkeiException : Exception
    {
        public YDRenkeiException(int resultCode, string resultString)
            : base(resultString)
        {
            this.ResultCode = resultCode;
            this.ResultString = resultString;
        }

        /// <summary>
        /// Message and ResultString both come from the inner exception's message. A null inner
        /// leaves ResultString null and the base message at its default.
        /// </summary>
        public YDRenkeiException(int resultCode, Exception inner)
            : base(inner == null ? null : inner.Message, inner)
        {
            this.ResultCode = resultCode;
            this.ResultString = inner == null ? null : inner.Message;
        }

        public int ResultCode { get; private set; }

        public string ResultString { get; private set; }
    }
}
