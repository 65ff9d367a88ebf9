/*
 * Base of the server-response exceptions: each subclass passes a fixed message and the server's
 * numeric result code, which is exposed read-only as Result.
 */
using System;

namespace Obtato.YmWorkflow
{
    /// <summary>
    /// サーバーが処理結果としてエラーを返したことを表す例外の基底クラスです。
    /// </summary>
    public abstract class SVResponseExceptionBase : Exception
    {
        protected SVResponseExceptionBase(int result, string message)
            : base(message)
        {
            Result = result;
        }

        /// <summary>サーバーの処理結果コード</summary>
        public int Result { get; private set; }
    }
}
