// Stand-in for the grid vendor's Infragistics.Windows.Automation.Peers.DataPresenter.DataPresenterBaseAutomationPeer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	public partial class DataPresenterBaseAutomationPeer : System.Windows.Automation.Peers.FrameworkElementAutomationPeer
	{
		public DataPresenterBaseAutomationPeer(Infragistics.Windows.DataPresenter.DataPresenterBase p0) : base(p0) { }
	}
}
