// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupByArea (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupByArea : GroupByAreaBase
	{
		public GroupByArea() { }
		public GroupByArea(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public void InitializeDataPresenter(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
	}
}
