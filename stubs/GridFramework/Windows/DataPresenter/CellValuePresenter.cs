// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellValuePresenter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellValuePresenter : System.Windows.Controls.ContentControl
	{
		public CellValuePresenter() { }
		public Infragistics.Windows.DataPresenter.Record Record { get; set; }
		public void FocusIfAppropriate() { }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.Editors.ValueEditor Editor { get; set; }
		public void UpdateDataError() { }
		public Infragistics.Windows.DataPresenter.Cell Cell { get; set; }
		public bool StartEditMode() { return default; }
		public static void SyncValueWithCellValue(Infragistics.Windows.DataPresenter.DataRecord p0, Infragistics.Windows.DataPresenter.Field p1) { }
		public void SetValueInternal(object p0, bool p1) { }
		/// <summary>
		/// Always null in this stub; the grid's version returns the presenter showing that record's
		/// cell in that field, if one exists.
		/// </summary>
		public static Infragistics.Windows.DataPresenter.CellValuePresenter FromRecordAndField(Infragistics.Windows.DataPresenter.DataRecord p0, Infragistics.Windows.DataPresenter.Field p1) { return default; }
	}
}
