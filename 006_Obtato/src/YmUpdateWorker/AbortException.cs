/*
 * Exception with a fixed message that the update worker throws to stop processing;
 * App.Application_Startup catches it and shuts down without the fatal log that other exceptions
 * get.
 */
using System;

namespace Obtato.YmUpdateWorker
{
    internal class AbortException : Exception
    {
        #region フィールド

        private const string DefaultMessage = "処理を中断します。";

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// 入れ子例外なしのインスタンスを初期化します
        /// </summary>
        public AbortException()
            : base(DefaultMessage)
        {
        }

        /// <summary>
        /// 入れ子例外を指定してインスタンスを初期化します
        /// </summary>
        /// <param name="innerException">入れ子例外</param>
        public AbortException(Exception innerException)
            : base(DefaultMessage, innerException)
        {
        }

        #endregion コンストラクタ
    }
}
