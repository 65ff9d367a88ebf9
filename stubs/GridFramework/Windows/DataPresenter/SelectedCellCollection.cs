// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SelectedCellCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SelectedCellCollection : SelectedItemCollectionBase
	{
		public SelectedCellCollection() { }
		public void InternalSetList(Infragistics.Windows.DataPresenter.SelectedCellCollection p0) { }
		public object Owner { get; set; }
		public void Remove(Infragistics.Windows.DataPresenter.Cell p0) { }
		public void InternalClear() { }
		public bool Contains(Infragistics.Windows.Selection.ISelectableItem p0) { return default; }
		public void Clear() { }
		public void Initialize(Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder p0) { }
		public SelectedCellCollection(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public void InternalRemove(Infragistics.Windows.DataPresenter.Cell p0) { }
		public void InternalAddRange(System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell> p0, bool p1) { }
		public void RemoveAt(int p0) { }
		public int Count { get; set; }
		public void InternalAddRange(Infragistics.Windows.DataPresenter.SelectedCellCollection p0) { }
		public void InternalAdd(Infragistics.Windows.DataPresenter.Cell p0) { }
		public Infragistics.Windows.DataPresenter.Cell this[int p0] { get { return default; } set { } }
	}
}
