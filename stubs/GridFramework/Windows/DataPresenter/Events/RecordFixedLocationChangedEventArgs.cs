// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.RecordFixedLocationChangedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class RecordFixedLocationChangedEventArgs : System.Windows.RoutedEventArgs
	{
		public RecordFixedLocationChangedEventArgs() { }
		public RecordFixedLocationChangedEventArgs(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
