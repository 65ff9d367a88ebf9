// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordExpandingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordExpandingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordExpandingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordExpandingEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
