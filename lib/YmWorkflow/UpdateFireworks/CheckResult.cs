/*
 * Immutable outcome of a license check: IsAbort tells the caller to stop, and Level and Message
 * describe what to show. HasMessage is false for a null or empty message, so callers test it
 * before displaying anything.
 */
using Obtato.IxroTo.BizLogic.Activation;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// ライセンス確認の結果です。
    /// </summary>
    public class CheckResult
    {
        public CheckResult(bool isAbort, MessageBoxLevel level, string message)
        {
            IsAbort = isAbort;
            Level = level;
            Message = message;
        }

        /// <summary>処理を中断するかどうか</summary>
        public bool IsAbort { get; private set; }

        /// <summary>利用者へのメッセージがあるかどうか</summary>
        public bool HasMessage
        {
            get { return !string.IsNullOrEmpty(Message); }
        }

        public MessageBoxLevel Level { get; private set; }
        public string Message { get; private set; }
    }
}
