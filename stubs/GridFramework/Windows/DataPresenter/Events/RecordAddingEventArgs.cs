// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordAddingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordAddingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordAddingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordAddingEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
