/*
 * Thrown by UpdateBatchContext.Create when it cannot lock the update-working mutex.
 */
using System;

namespace Obtato.YmWorkflow
{
    /// <summary>
    /// ほかのアップデート処理が実行中であることを表す例外です。
    /// </summary>
    public class UpdateWorkingException : Exception
    {
        public UpdateWorkingException()
            : base("ほかのアップデート処理が実行中です。")
        {
        }
    }
}
