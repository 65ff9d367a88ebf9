// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordUpdatingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordUpdatingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordUpdatingEventArgs() { }
		public Infragistics.Windows.DataPresenter.RecordUpdatingAction Action { get; set; }
		public RecordUpdatingEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
