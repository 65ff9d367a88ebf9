// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordUpdatedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordUpdatedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordUpdatedEventArgs() { }
		public RecordUpdatedEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
