/*
 * Lifts the shared system-date error once today has reached the recorded minimum date.
 */
using System;
using Obtato.IxroTo.BizLogic.Client;

namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// システム日付エラーからの復旧を試みます。
    /// </summary>
    public static class SystemDateErrorRestore
    {
        /// <summary>
        /// システム日付が最小日付以降に直っていればエラーを解除します。
        /// </summary>
        /// <returns>復旧できた場合 true</returns>
        public static bool TryRestore(ClientInfo client)
        {
            // With no recorded minimum the error is cleared at once; today equal to the minimum
            // counts as restored.
            if (client.MinimumSystemDate.HasValue && DateTime.Today < client.MinimumSystemDate.Value)
                return false;
            // Only the flag resets; the minimum date stays stored.
            client.ClearSystemDateError();
            return true;
        }
    }
}
