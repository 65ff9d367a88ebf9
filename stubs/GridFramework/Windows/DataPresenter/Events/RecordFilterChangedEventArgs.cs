// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordFilterChangedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordFilterChangedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordFilterChangedEventArgs() { }
	}
}
