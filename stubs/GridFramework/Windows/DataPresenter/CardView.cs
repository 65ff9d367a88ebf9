// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CardView (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CardView : ViewBase
	{
		public CardView() { }
		public Infragistics.Windows.DataPresenter.CardViewSettings ViewSettings { get; set; }
		public static object ViewSettingsProperty { get; set; }
	}
}
