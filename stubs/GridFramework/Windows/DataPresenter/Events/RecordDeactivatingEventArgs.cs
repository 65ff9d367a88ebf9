// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordDeactivatingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordDeactivatingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordDeactivatingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordDeactivatingEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
