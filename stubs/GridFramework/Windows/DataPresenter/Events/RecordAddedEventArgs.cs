// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordAddedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordAddedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordAddedEventArgs() { }
		public RecordAddedEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
