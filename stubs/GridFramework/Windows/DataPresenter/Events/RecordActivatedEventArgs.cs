// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordActivatedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordActivatedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordActivatedEventArgs() { }
		public RecordActivatedEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
