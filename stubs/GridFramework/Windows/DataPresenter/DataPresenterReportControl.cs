// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataPresenterReportControl (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataPresenterReportControl : DataPresenterExportControlBase, Infragistics.Windows.Reporting.IEmbeddedVisualPaginator
	{
		public DataPresenterReportControl() { }
		public DataPresenterReportControl(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public Infragistics.Windows.DataPresenter.ReportSection Section { get; set; }
	}
}
