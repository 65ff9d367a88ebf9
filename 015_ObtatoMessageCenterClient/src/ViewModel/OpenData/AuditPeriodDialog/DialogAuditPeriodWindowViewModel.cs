/*
 * Builds the audit-period dialog's data from the response: its first year is shown on one page and
 * its second year on the other.
 */
namespace Obtato.MessageCenter.Client.ViewModel.OpenData.AuditPeriodDialog
{
    using System.Linq;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    /// <summary>
    /// 監査する会計期間（年度と月）の選択ダイアログ：1 ページ目が当年度、2 ページ目が前年度
    /// </summary>
    public class DialogAuditPeriodWindowViewModel : ViewModelBase
    {
        public DialogAuditPeriodWindowViewModel(OlResponsePeriod period)
        {
            // A null Years is treated as empty. With no years both properties are null; with one
            // year only SecondAuditPeriodYear is null; any years after the second are ignored.
            var years = period.Years ?? new System.Collections.Generic.List<OlResponseYear>();
            this.FirstAuditPeriodYear = years.Count > 0 ? new AuditPeriodYear(years[0]) : null;
            this.SecondAuditPeriodYear = years.Count > 1 ? new AuditPeriodYear(years[1]) : null;
        }

        /// <summary>
        /// 選択中のページ（年度）
        /// </summary>
        public int SelectedPageIndex { get; set; }

        public AuditPeriodYear FirstAuditPeriodYear { get; private set; }

        public AuditPeriodYear SecondAuditPeriodYear { get; private set; }
    }
}
