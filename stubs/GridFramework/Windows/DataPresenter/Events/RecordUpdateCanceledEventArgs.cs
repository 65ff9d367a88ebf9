// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordUpdateCanceledEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordUpdateCanceledEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordUpdateCanceledEventArgs() { }
		public RecordUpdateCanceledEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
