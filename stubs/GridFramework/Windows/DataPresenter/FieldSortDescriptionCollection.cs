// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldSortDescriptionCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldSortDescriptionCollection
	{
		public FieldSortDescriptionCollection() { }
		public int Count { get; set; }
		public bool Contains(Infragistics.Windows.DataPresenter.Field field) { return default; }
		public void RemoveAt(int p0) { }
		public void EndUpdate() { }
		public void BeginUpdate() { }
		public void Add(Infragistics.Windows.DataPresenter.FieldSortDescription p0) { }
		public void ClearNonGroupByFields() { }
		public Infragistics.Windows.DataPresenter.FieldSortDescription[] CloneNonGroupBy() { return default; }
		public int TryGetValue(Infragistics.Windows.DataPresenter.Field p0, out Infragistics.Windows.DataPresenter.FieldSortDescription p1) { p1 = default; return default; }
		public int GroupbyVersion { get; set; }
		public void Insert(int p0, Infragistics.Windows.DataPresenter.FieldSortDescription p1) { }
		public int CountOfGroupByFields { get; set; }
		public void Clear() { }
		public Infragistics.Windows.DataPresenter.FieldSortDescription this[int p0] { get { return default; } set { } }
	}
}
