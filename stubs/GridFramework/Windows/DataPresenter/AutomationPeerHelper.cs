// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.AutomationPeerHelper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class AutomationPeerHelper
	{
		public AutomationPeerHelper() { }
		public static void InvalidateChildren(object p0) { }
	}
}
