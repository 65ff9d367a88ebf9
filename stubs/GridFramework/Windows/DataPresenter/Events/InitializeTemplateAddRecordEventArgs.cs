// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Events.InitializeTemplateAddRecordEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	public partial class InitializeTemplateAddRecordEventArgs : System.Windows.RoutedEventArgs
	{
		public InitializeTemplateAddRecordEventArgs() { }
		public InitializeTemplateAddRecordEventArgs(Infragistics.Windows.DataPresenter.DataRecord p0) { }
	}
}
