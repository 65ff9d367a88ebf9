// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.SummaryResultChangedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class SummaryResultChangedEventArgs : System.Windows.RoutedEventArgs
	{
		public SummaryResultChangedEventArgs() { }
	}
}
