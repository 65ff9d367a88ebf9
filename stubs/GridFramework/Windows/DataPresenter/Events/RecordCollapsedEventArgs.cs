// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordCollapsedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordCollapsedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordCollapsedEventArgs() { }
		public RecordCollapsedEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
