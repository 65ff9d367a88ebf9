// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordFixedLocationChangingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordFixedLocationChangingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordFixedLocationChangingEventArgs() { }
		public bool Cancel { get; set; }
		public RecordFixedLocationChangingEventArgs(Infragistics.Windows.DataPresenter.Record p0, Infragistics.Windows.DataPresenter.FixedRecordLocation p1) { }
	}
}
