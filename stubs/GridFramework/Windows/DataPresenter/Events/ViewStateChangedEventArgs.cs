// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.ViewStateChangedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class ViewStateChangedEventArgs : System.Windows.RoutedEventArgs
	{
		public ViewStateChangedEventArgs() { }
		public Infragistics.Windows.DataPresenter.ViewStateChangedAction Action { get; set; }
	}
}
