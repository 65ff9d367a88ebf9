// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilteredDataItemsCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FilteredDataItemsCollection
	{
		public FilteredDataItemsCollection() { }
		public void OnRecordFilteredOutStateChanged(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		public FilteredDataItemsCollection(Infragistics.Windows.DataPresenter.RecordManager p0) { }
	}
}
