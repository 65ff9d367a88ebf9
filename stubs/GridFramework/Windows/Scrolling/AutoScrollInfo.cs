// Stand-in for the grid vendor's Infragistics.Windows.Scrolling.AutoScrollInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Scrolling
{
	public partial class AutoScrollInfo
	{
		public AutoScrollInfo() { }
		public Infragistics.Windows.DataPresenter.AdjustScrollInfoCallback AdjustScrollInfoCallback { get; set; }
		public AutoScrollInfo(Infragistics.Windows.DataPresenter.DataPresenterBase p0, bool p1, bool p2, bool p3, bool p4) { }
	}
}
