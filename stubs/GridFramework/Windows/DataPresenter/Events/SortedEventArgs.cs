// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.SortedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class SortedEventArgs : System.Windows.RoutedEventArgs
	{
		public SortedEventArgs() { }
		public SortedEventArgs(Infragistics.Windows.DataPresenter.FieldLayout p0, object p1) { }
	}
}
