// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.AutoSizeFieldHelper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class AutoSizeFieldHelper
	{
		public AutoSizeFieldHelper() { }
		internal System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, System.Windows.Size> GetPreferredSizes(Infragistics.Windows.DataPresenter.FieldGridBagLayoutManager p0, System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.FieldLayoutItemBase> p1) { return default; }
		internal bool Calculate(Infragistics.Windows.DataPresenter.RecordCollectionBase p0, int p1, Infragistics.Windows.DataPresenter.AutoSizeCalculationFlags p2, object p3) { return default; }
		public bool ExitEditModeIfNeeded() { return default; }
		public static int GetNestingDepth(Infragistics.Windows.DataPresenter.RecordManager p0) { return default; }
		public AutoSizeFieldHelper(System.Collections.Generic.Dictionary<Infragistics.Windows.DataPresenter.Field, Infragistics.Windows.DataPresenter.AutoSizeFieldSettings> p0, object p1) { }
		public static object GetCellElement(System.Windows.Controls.Control p0, bool p1) { return default; }
		public static bool GetIsAutoSizeElement(Infragistics.Windows.DataPresenter.SummaryResultPresenter p0) { return default; }
	}
}
