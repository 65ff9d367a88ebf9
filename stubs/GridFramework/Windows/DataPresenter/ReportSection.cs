// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ReportSection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ReportSection
	{
		public ReportSection() { }
		public Infragistics.Windows.Reporting.Report Report { get; set; }
	}
}
