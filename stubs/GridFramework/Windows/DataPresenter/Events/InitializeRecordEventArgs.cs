// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class InitializeRecordEventArgs : System.Windows.RoutedEventArgs
	{
		public InitializeRecordEventArgs() { }
		public InitializeRecordEventArgs(Infragistics.Windows.DataPresenter.Record p0, bool p1, bool p2) { }
	}
}
