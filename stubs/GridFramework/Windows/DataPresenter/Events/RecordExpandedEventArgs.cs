// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordExpandedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordExpandedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordExpandedEventArgs() { }
		public RecordExpandedEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
