// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordUpdateCancelingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordUpdateCancelingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordUpdateCancelingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordUpdateCancelingEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
