// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CardViewPanel (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CardViewPanel : System.Windows.Controls.Panel
	{
		public CardViewPanel() { }
		public Infragistics.Windows.DataPresenter.CardViewSettings ViewSettings { get; set; }
		public void SetScrollPosition(int p0) { }
	}
}
