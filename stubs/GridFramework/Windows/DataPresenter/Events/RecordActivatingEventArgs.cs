// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordActivatingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordActivatingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordActivatingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordActivatingEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
