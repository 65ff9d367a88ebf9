// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ClipboardOperationInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ClipboardOperationInfo
	{
		/// <summary>
		/// Every member is an empty body or returns its type's default. The bool checks return
		/// false, and RaiseClipboardError and GetClipboardDataFormat return null.
		/// ConvertToCellValue sets both out values to their defaults and returns false.
		/// </summary>
		public ClipboardOperationInfo() { }
		public bool CanPerformOperation(Infragistics.Windows.DataPresenter.ClipboardOperation p0) { return default; }
		public ClipboardOperationInfo(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public static string GetClipboardDataFormat(System.Type p0) { return default; }
		public bool PerformOperation(System.Windows.Input.RoutedCommand p0) { return default; }
		public Infragistics.Windows.DataPresenter.ClipboardErrorAction? RaiseClipboardError(Infragistics.Windows.DataPresenter.ClipboardOperation p0, Infragistics.Windows.DataPresenter.ClipboardError p1, Infragistics.Windows.DataPresenter.ClipboardErrorAction p2, bool p3, System.Exception p4, bool p5, Infragistics.Windows.DataPresenter.DataRecord p6, Infragistics.Windows.DataPresenter.Field p7) { return default; }
		public Infragistics.Windows.DataPresenter.ClipboardErrorAction? RaiseClipboardError(Infragistics.Windows.DataPresenter.ClipboardOperation p0, Infragistics.Windows.DataPresenter.ClipboardError p1, Infragistics.Windows.DataPresenter.ClipboardErrorAction p2) { return default; }
		public static void InitializeIgnoreState(Infragistics.Windows.DataPresenter.ICellValueProvider p0, bool p1) { }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public static bool ConvertToCellValue(Infragistics.Windows.DataPresenter.ICellValueProvider p0, System.Collections.Generic.List<object> p1, bool[] p2, bool p3, out Infragistics.Windows.DataPresenter.RowColumnIndex p4, Infragistics.Windows.DataPresenter.ClipboardOperation? p5, Infragistics.Windows.DataPresenter.RecordManager p6, out bool p7) { p4 = default; p7 = default; return default; }
		public static bool ShouldSkipFieldModification(Infragistics.Windows.DataPresenter.Field p0) { return default; }
		public static Infragistics.Windows.DataPresenter.ClipboardOperation? GetClipboardOperation(object p0) { return default; }
		public static bool IsSameDataItem(object p0, object p1) { return default; }
		public static bool IsDeleted(object p0) { return default; }
	}
}
