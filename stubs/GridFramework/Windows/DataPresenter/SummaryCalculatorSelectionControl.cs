// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SummaryCalculatorSelectionControl (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SummaryCalculatorSelectionControl : System.Windows.Controls.Control
	{
		public SummaryCalculatorSelectionControl() { }
		public void OnClosed(bool p0) { }
		public bool OnOpenning() { return default; }
		public System.Collections.Generic.IEnumerable<Infragistics.Windows.DataPresenter.SummaryCalculatorHolder> SummaryCalculatorHolders { get; set; }
		public bool AllowMultipleSummaries { get; set; }
	}
}
