// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordsDeletingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordsDeletingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordsDeletingEventArgs() { }
		public Infragistics.Windows.DataPresenter.UndeleteRecordsStrategy UndeleteStrategy { get; set; }
		public System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.DataRecord> Records { get; set; }
		public bool DisplayPromptMessage { get; set; }
		public bool Cancel { get; set; }
		public RecordsDeletingEventArgs(Infragistics.Windows.DataPresenter.DataRecord[] p0, bool p1) { }
	}
}
