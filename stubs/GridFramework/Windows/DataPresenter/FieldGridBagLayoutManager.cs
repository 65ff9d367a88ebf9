// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldGridBagLayoutManager (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldGridBagLayoutManager : Infragistics.Controls.Layouts.Primitives.LayoutManagerBase
	{
		public FieldGridBagLayoutManager() { }
		internal System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, System.Windows.Size> ResizeItem(Infragistics.Controls.Layouts.Primitives.ILayoutContainer p0, System.Windows.Rect p1, Infragistics.Windows.DataPresenter.FieldLayoutItemBase p2, double p3, double p4, object p5, object p6, object p7, out System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> p8, out System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> p9) { p8 = default; p9 = default; return default; }
		public void InitializePanelReference(Infragistics.Windows.DataPresenter.VirtualizingDataRecordCellPanel p0) { }
		internal void GetResizeRange(Infragistics.Controls.Layouts.Primitives.ILayoutContainer p0, System.Windows.Rect p1, Infragistics.Windows.DataPresenter.FieldLayoutItemBase p2, out double p3, out double p4, out double p5, out double p6, object p7, object p8, object p9) { p3 = default; p4 = default; p5 = default; p6 = default; }
		internal static object ConvertLayoutItems(System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.FieldLayoutItemBase> p0) { return default; }
		public bool ResizeItems(System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, System.Windows.Size> p0, bool p1, Infragistics.Windows.DataPresenter.Record p2, bool p3, object p4, System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> p5) { return default; }
		internal System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, System.Windows.Size> PerformAutoSize(Infragistics.Windows.DataPresenter.CalcSizeLayoutContainer p0, System.Windows.Rect p1, System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, System.Windows.Size> p2, object p3, object p4, out System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> p5, out System.Collections.Generic.Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> p6) { p5 = default; p6 = default; return default; }
		public Infragistics.Windows.DataPresenter.DataRecordSizingMode RecordSizingMode { get; set; }
		public Infragistics.Windows.DataPresenter.VirtualizingDataRecordCellPanel CellPanel { get; set; }
		public double GetPreferredExtent(int p0, int p1, bool p2) { return default; }
		public void CalculatePreferredSize() { }
		public void VerifyLayout() { }
		public Infragistics.Windows.DataPresenter.Record Record { get; set; }
		public void InvalidateLayout() { }
		internal Infragistics.Windows.DataPresenter.FieldLayoutItemBase GetLayoutItem(Infragistics.Windows.DataPresenter.Field p0, bool p1) { return default; }
		public Infragistics.Controls.Layouts.Primitives.LayoutItemsCollection LayoutItems { get; set; }
		public Infragistics.Windows.DataPresenter.FieldGridBagLayoutManager Clone() { return default; }
		public double[] RowHeights { get; set; }
		public double[] ColumnWidths { get; set; }
	}
}
