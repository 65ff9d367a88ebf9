/*
 * Records a system-date error on the shared ClientInfo when today is earlier than a module's
 * minimum date; SystemDateErrorRestore later clears it.
 */
using System;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// システム日付が製品の最小日付より前になっていないかを確認します。
    /// </summary>
    public static class MinimumSystemDateChecker
    {
        /// <summary>
        /// システム日付が製品の最小日付より前なら ClientInfo にシステム日付エラーを記録します。
        /// </summary>
        public static void CheckSystemDate(ModuleDefInfo moduleDefInfo)
        {
            // A null module or a missing minimum means nothing is checked; the minimum's time part
            // is dropped, so being on that very day passes.
            if (moduleDefInfo != null && moduleDefInfo.MinimumDate.HasValue
                && DateTime.Today < moduleDefInfo.MinimumDate.Value.Date)
            {
                // Passes the date without time, so the stored minimum is day-only.
                ClientInfo.Instance.SetSystemDateError(moduleDefInfo.MinimumDate.Value.Date);
            }
        }
    }
}
