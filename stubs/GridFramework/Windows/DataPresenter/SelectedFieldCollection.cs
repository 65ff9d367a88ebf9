// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SelectedFieldCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SelectedFieldCollection : SelectedItemCollectionBase
	{
		public SelectedFieldCollection() { }
		public void InternalSetList(Infragistics.Windows.DataPresenter.SelectedFieldCollection p0) { }
		public object Owner { get; set; }
		public void Remove(Infragistics.Windows.DataPresenter.Field p0) { }
		public void InternalClear() { }
		public bool Contains(Infragistics.Windows.Selection.ISelectableItem p0) { return default; }
		public void Clear() { }
		public void Initialize(Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder p0) { }
		public SelectedFieldCollection(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public void InternalAddRange(object p0) { }
		public int Count { get; set; }
		public void InternalAdd(Infragistics.Windows.DataPresenter.Field p0) { }
		public Infragistics.Windows.DataPresenter.Field this[int p0] { get { return default; } set { } }
		public int ExpandableFieldsCount { get; set; }
		public object FieldsWithDataValueChangedScopeSetToAllRecords { get; set; }
		public int NotCollapsedExpandableFieldsCount { get; set; }
	}
}
