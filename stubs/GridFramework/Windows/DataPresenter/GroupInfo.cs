// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupInfo
	{
		public GroupInfo() { }
		public Infragistics.Windows.DataPresenter.GroupByRecord GroupByRecord { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
	}
}
