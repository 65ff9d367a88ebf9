// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.SelectedItemsChangingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class SelectedItemsChangingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public SelectedItemsChangingEventArgs() { }
		public bool Cancel { get; set; }
		public SelectedItemsChangingEventArgs(System.Type p0, Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder p1) { }
	}
}
