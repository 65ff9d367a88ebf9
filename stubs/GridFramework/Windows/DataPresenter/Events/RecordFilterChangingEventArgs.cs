// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordFilterChangingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordFilterChangingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public RecordFilterChangingEventArgs() { }
	}
}
