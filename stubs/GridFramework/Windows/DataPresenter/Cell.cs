// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Cell (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class Cell : System.ComponentModel.INotifyPropertyChanged, Infragistics.Windows.Selection.ISelectableItem
	{
		public Cell() { }
		public void InternalSelect(bool p0) { }
		public Infragistics.Windows.DataPresenter.CellValuePresenter AssociatedCellValuePresenterInternal { get; set; }
		public void RaiseDataErrorNotifications() { }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public void AddDataValueChangedHistoryEntryForCurrentValue() { }
		public void FocusIfActive() { }
		public bool IsActive { get; set; }
		public bool IsEditingAllowed { get; set; }
		public bool IsOnSameTier(Infragistics.Windows.DataPresenter.Cell p0, System.Windows.Controls.Orientation p1) { return default; }
		public void EndEditMode(bool p0) { }
		public Infragistics.Windows.DataPresenter.CellValuePresenter AssociatedCellValuePresenter { get; set; }
		public System.Type EditorTypeResolved { get; set; }
		public System.Type EditAsTypeResolved { get; set; }
		public bool IsSelected { get; set; }
		public void RaiseValueChangedNotifications() { }
		public bool IsUnbound { get; set; }
		public void RaiseAutomationValueChanged(object p0, object p1) { }
		public object ConvertedValue { get; set; }
		public void InternalSetDataChanged(bool p0) { }
		public void ClearDataValueChangedHistory(object p0) { }
		public System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.DataValueInfo> DataValueInfoHistoryCache { get; set; }
		public bool EndEditMode() { return default; }
		public bool IsDataChanged { get; set; }
		public bool IsTabStop { get; set; }
		public bool EndEditMode(bool p0, bool p1) { return default; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.DataPresenter.DataRecord Record { get; set; }
		public bool IsInEditMode { get; set; }
		public void OnActiveCellChanged() { }
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public bool IsDraggable { get; set; }
		public bool IsSelectable { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public int NestingDepth { get; set; }
	}
}
