// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataPresenterAction (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class DataPresenterAction : Infragistics.Windows.Helpers.ActionHistory.ActionBase
	{
		/// <summary>
		/// All members here are empty or return their type's default. Perform, PerformInternal and
		/// OnCustomizationsChanged return null, and every bool test returns false. The
		/// DataPresenter and NoUndoAction properties hold only what is set on them.
		/// </summary>
		public DataPresenterAction() { }
		public Infragistics.Windows.Helpers.ActionHistory.ActionBase PerformInternal(object p0) { return default; }
		protected internal virtual void OnRecordsUndeleted(System.Collections.Generic.Dictionary<object, Infragistics.Windows.DataPresenter.DataRecord> p0) { }
		public bool CanPerformInternal(object p0) { return default; }
		protected internal virtual void AddUndeleteDescendantInfo(Infragistics.Windows.DataPresenter.DescendantRecordInfo p0) { }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public Infragistics.Windows.Helpers.ActionHistory.ActionBase NoUndoAction { get; set; }
		public void SelectCells(Infragistics.Windows.DataPresenter.DataPresenterBase p0, System.Collections.Generic.List<Infragistics.Windows.DataPresenter.CellKey> p1, bool p2, bool p3) { }
		public void SelectFields(Infragistics.Windows.DataPresenter.DataPresenterBase p0, System.Collections.Generic.List<Infragistics.Windows.DataPresenter.CellKey> p1, Infragistics.Windows.DataPresenter.ICellValueProvider p2, bool p3, bool p4) { }
		public void SelectRecords(Infragistics.Windows.DataPresenter.DataPresenterBase p0, object p1, bool p2, bool p3) { }
		public DataPresenterAction(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public object GetRecordDataItem(Infragistics.PropertyChangeNotifier p0) { return default; }
		public bool ProcessRecordUndeleted(System.Collections.Generic.Dictionary<object, Infragistics.Windows.DataPresenter.DataRecord> p0, ref object p1, ref Infragistics.Windows.DataPresenter.Record p2) { return default; }
		internal virtual Infragistics.Windows.DataPresenter.DataPresenterAction OnCustomizationsChanged(Infragistics.Windows.DataPresenter.FieldLayout p0, Infragistics.Windows.DataPresenter.CustomizationType p1) { return default; }
		public bool IsValid(Infragistics.Windows.DataPresenter.Field p0) { return default; }
		protected internal virtual Infragistics.Windows.Helpers.ActionHistory.ActionBase Perform(object context) { return default; }
		protected internal virtual bool CanPerform(object context) { return default; }
	}
}
