// Stand-in for the grid vendor's Infragistics.Windows.Automation.Peers.DataPresenter.RecordAutomationPeer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	public partial class RecordAutomationPeer
	{
		public RecordAutomationPeer() { }
	}
}
