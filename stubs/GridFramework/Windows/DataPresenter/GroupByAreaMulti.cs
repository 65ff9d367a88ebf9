// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupByAreaMulti (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupByAreaMulti : GroupByAreaBase
	{
		public GroupByAreaMulti() { }
		public void InitializeDataPresenter(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
	}
}
