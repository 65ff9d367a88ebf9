// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupingHelper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupingHelper
	{
		public GroupingHelper() { }
		public void RaiseGroupedEventHelper() { }
		public void ProcessApplyReGroup(Infragistics.Windows.DataPresenter.Field p0, int p1, bool p2) { }
		public bool ProcessTryReGroup(Infragistics.Windows.DataPresenter.Field p0, int p1) { return default; }
		public void ProcessApplyGrouping(Infragistics.Windows.DataPresenter.Field p0, int p1, bool p2) { }
		public bool ProcessTryGrouping(Infragistics.Windows.DataPresenter.Field p0, int p1) { return default; }
		public System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.GroupInfo> Groups { get; set; }
		public void ProcessApplyUnGroup(Infragistics.Windows.DataPresenter.Field p0, bool p1) { }
		public bool ProcessTryUnGroup(Infragistics.Windows.DataPresenter.Field p0) { return default; }
		public GroupingHelper(Infragistics.Windows.DataPresenter.FieldLayout p0) { }
	}
}
