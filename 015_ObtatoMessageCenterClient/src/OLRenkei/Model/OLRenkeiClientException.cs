/*
 * Exception type used by the OLRenkei client code to carry a numeric result code alongside the
 * usual message and inner exception. Three constructors derive Message from the code through
 * LogWord.GetResultMessage, and the resultMessage overload uses the given text as it is. OLYDData
 * is filled only when the four-argument constructor supplies it.
 */
using System;
using Obtato.Drive.OLRenkei.Interface;
using Obtato.Drive.OLRenkei.Interface.DTO;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// OLﾏｲﾎﾟｰﾀﾙ連携で発生した例外
    /// </summary>
    public class OLRenkeiClientException : Exception
    {

        /// <summary>
        /// エラーコード
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// OLﾏｲﾎﾟｰﾀﾙ連携データ
        /// </summary>
        public OLYDData OLYDData { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resultCode">エラーコード</param>
        public OLRenkeiClientException(int resultCode)
            : base(LogWord.GetResultMessage(resultCode))
        {
            // ResultCode is the same code that produced the message text.
            this.ResultCode = resultCode;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resultCode">エラーコード</param>
        /// <param name="inner">例外</param>
        public OLRenkeiClientException(int resultCode, Exception inner)
            : base(LogWord.GetResultMessage(resultCode), inner)
        {
            this.ResultCode = resultCode;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resultCode">エラーコード</param>
        /// <param name="resultMessage">エラーメッセージ</param>
        public OLRenkeiClientException(int resultCode, string resultMessage)
            : base(resultMessage)
        {
            // Here the message does not come from the code lookup, so ResultCode and Message are
            // independent of each other.
            this.ResultCode = resultCode;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resultCode">エラーコード</param>
        /// <param name="olydData">OLﾏｲﾎﾟｰﾀﾙ連携データ</param>
        /// <param name="inner">例外</param>
        public OLRenkeiClientException(int resultCode, OLYDData olydData, Exception inner)
            : base(LogWord.GetResultMessage(resultCode), inner)
        {
            this.ResultCode = resultCode;
            // The only constructor that fills OLYDData; with the others it stays null.
            this.OLYDData = olydData;
        }
    }
}
