// Stand-in for the grid vendor's Infragistics.Windows.Virtualization.RecyclingItemsPanel (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Virtualization
{
	public partial class RecyclingItemsPanel : System.Windows.Controls.VirtualizingPanel
	{
		public RecyclingItemsPanel() { }
		public void RemoveAllDeactivatedContainers() { }
		public System.Collections.IList ChildElements { get; set; }
	}
}
