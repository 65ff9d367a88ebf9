// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SummaryResultCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SummaryResultCollection
	{
		public SummaryResultCollection() { }
		public void RefreshSummariesAffectedBySort() { }
		public void DirtyAffectedSummariesAsync(Infragistics.Windows.DataPresenter.Field p0, object p1) { }
	}
}
