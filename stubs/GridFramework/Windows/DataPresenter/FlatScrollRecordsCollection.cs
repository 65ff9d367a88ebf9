// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FlatScrollRecordsCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FlatScrollRecordsCollection
	{
		public FlatScrollRecordsCollection() { }
		public FlatScrollRecordsCollection(Infragistics.Windows.DataPresenter.RecordManager p0) { }
		public Infragistics.Windows.DataPresenter.RecordManager RecordManager { get; set; }
	}
}
