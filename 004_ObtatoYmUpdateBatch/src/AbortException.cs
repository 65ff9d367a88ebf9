/*
 * Defines the exception that carries a BatchExitCode, so that whoever catches it can end the
 * process with that code. Both constructors use the same fixed message, and the code is set only
 * at construction.
 */
using System;
using Obtato.YmWorkflow.ProcessInterface;

namespace Obtato.YmUpdateBatch
{
    /// <summary>
    /// パラメータの誤りや起動時の警告などの理由でアプリケーションの起動を中断するための例外です。
    /// </summary>
    internal class AbortException : Exception
    {
        private const string DefaultMessage = "処理を中断します。";

        public AbortException(BatchExitCode exitCode)
            : base(AbortException.DefaultMessage)
        {
            this.ExitCode = exitCode;
        }

        /// <summary>
        /// Keeps the underlying cause as InnerException and still reports the exit code.
        /// </summary>
        public AbortException(BatchExitCode exitCode, Exception innerException)
            : base(AbortException.DefaultMessage, innerException)
        {
            this.ExitCode = exitCode;
        }

        /// <summary>
        /// アプリケーションの終了コードを取得します。
        /// </summary>
        public BatchExitCode ExitCode {
            get;
            private set;
        }
    }
}
