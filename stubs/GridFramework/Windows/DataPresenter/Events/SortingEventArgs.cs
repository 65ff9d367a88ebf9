// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.SortingEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class SortingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		public SortingEventArgs() { }
		public bool ReplaceExistingSortCriteria { get; set; }
		public bool Cancel { get; set; }
		public SortingEventArgs(Infragistics.Windows.DataPresenter.FieldLayout p0, Infragistics.Windows.DataPresenter.Field p1) { }
		public SortingEventArgs(Infragistics.Windows.DataPresenter.FieldLayout p0, Infragistics.Windows.DataPresenter.FieldSortDescription p1, bool p2) { }
	}
}
