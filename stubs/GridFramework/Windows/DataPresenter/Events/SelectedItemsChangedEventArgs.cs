// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class SelectedItemsChangedEventArgs : System.Windows.RoutedEventArgs
	{
		public SelectedItemsChangedEventArgs() { }
		public SelectedItemsChangedEventArgs(System.Type p0) { }
	}
}
