// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.SummarySelectionControlClosedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class SummarySelectionControlClosedEventArgs : System.Windows.RoutedEventArgs
	{
		public SummarySelectionControlClosedEventArgs() { }
	}
}
