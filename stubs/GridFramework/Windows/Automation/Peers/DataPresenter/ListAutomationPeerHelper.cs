// Stand-in for the grid vendor's Infragistics.Windows.Automation.Peers.DataPresenter.ListAutomationPeerHelper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	public partial class ListAutomationPeerHelper
	{
		public ListAutomationPeerHelper() { }
		public static void RaiseAutomationSelectionEvents(Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder p0, Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder p1) { }
	}
}
