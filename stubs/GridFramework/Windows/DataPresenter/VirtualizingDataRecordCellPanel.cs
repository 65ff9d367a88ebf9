// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.VirtualizingDataRecordCellPanel (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class VirtualizingDataRecordCellPanel : System.Windows.Controls.Panel
	{
		public VirtualizingDataRecordCellPanel() { }
		public void ReleaseCachedDimensions() { }
		public void InitializeCachedDimensions() { }
		public System.Windows.Size LayoutManagerSize { get; set; }
		public System.Windows.Vector GetFixedAreaOffset(Infragistics.Windows.DataPresenter.FixedFieldLocation p0, bool p1) { return default; }
		public void GetFixedEdgeScrollState(out bool p0, out bool p1) { p0 = default; p1 = default; }
		public static void ApplyTemplateRecursively(System.Windows.Controls.Control p0) { }
		internal bool TryGetPreferredExtent(Infragistics.Windows.DataPresenter.CellLayoutItem p0, object p1, bool p2, out double p3) { p3 = default; return default; }
		public void EnsureCellIsCreated(Infragistics.Windows.DataPresenter.Cell p0) { }
		public Infragistics.Windows.DataPresenter.Field GetNearestCompatibleField(Infragistics.Windows.Selection.ISelectableItem p0, System.Windows.Point p1, Infragistics.Windows.DataPresenter.Field p2, Infragistics.Windows.DataPresenter.Record p3) { return default; }
		public System.Windows.Rect GetInViewRect() { return default; }
		public Infragistics.Windows.DataPresenter.FieldGridBagLayoutManager GetResizeLayoutManager() { return default; }
		public static object CoerceCellClip(System.Windows.DependencyObject d, object value) { return value; }
		public sbyte GetScrollableViewport(double p0, bool p1) { return default; }
		/// <summary>
		/// GetFieldsInView returns null here rather than the list of fields in view that the
		/// vendor's panel returns, so callers that iterate the result fail in this stub.
		/// </summary>
		public System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Field> GetFieldsInView() { return default; }
	}
}
