/*
 * Wraps one fiscal year from the audit-period response with a display name and its own list of
 * months.
 */
namespace Obtato.MessageCenter.Client.ViewModel.OpenData.AuditPeriodDialog
{
    using System.Collections.Generic;
    using System.Linq;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    /// <summary>
    /// 会計期間の年度と、その月（IsAudit が選択された月）
    /// </summary>
    public class AuditPeriodYear
    {
        public AuditPeriodYear(OlResponseYear year)
        {
            this.FisicalYear = year.FisicalYear;
            // A null Months becomes an empty list. ToList makes a separate list, so changes to it
            // do not alter the response object's list.
            this.Months = (year.Months ?? new List<OlResponseMonth>()).ToList();
        }

        public int FisicalYear { get; private set; }

        /// <summary>
        /// 表示名
        /// </summary>
        public string Name
        {
            // For example, FisicalYear 2023 gives "2023年度".
            get { return string.Format("{0}年度", this.FisicalYear); }
        }

        public List<OlResponseMonth> Months { get; private set; }
    }
}
