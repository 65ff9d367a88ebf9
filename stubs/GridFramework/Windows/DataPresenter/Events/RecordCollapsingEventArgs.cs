// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordCollapsingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordCollapsingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordCollapsingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordCollapsingEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
