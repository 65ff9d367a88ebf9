// Stand-in for the grid vendor's Infragistics.Windows.Automation.Peers.DataPresenter.SummaryResultPresenterAutomationPeer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	public partial class SummaryResultPresenterAutomationPeer : System.Windows.Automation.Peers.FrameworkElementAutomationPeer
	{
		public SummaryResultPresenterAutomationPeer(Infragistics.Windows.DataPresenter.SummaryResultPresenter p0) : base(p0) { }
	}
}
