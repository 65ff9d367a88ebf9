// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ReportViewBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ReportViewBase : ViewBase
	{
		public ReportViewBase() { }
		public System.Windows.Controls.Orientation LogicalOrientation { get; set; }
		public Infragistics.Windows.DataPresenter.CellPageSpanStrategy CellPageSpanStrategy { get; set; }
		public bool ExcludeRecordSizing { get; set; }
	}
}
