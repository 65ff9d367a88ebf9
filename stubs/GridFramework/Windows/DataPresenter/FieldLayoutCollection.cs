// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldLayoutCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldLayoutCollection
	{
		public FieldLayoutCollection() { }
		public void BumpSortVersions() { }
		public void OnDataSourceChanged() { }
		public void InvalidateGeneratedStyles(bool p0, bool p1) { }
		public void BumpLayoutVersions() { }
		public void Clear() { }
		public bool ShouldSerialize() { return default; }
		public FieldLayoutCollection(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public Infragistics.Windows.DataPresenter.FieldLayout GetDefaultFieldLayout() { return default; }
		public Infragistics.Windows.DataPresenter.FieldLayout.LayoutPropertyDescriptorProvider InitializeFieldLayoutStructureFromTypedList(System.ComponentModel.ITypedList p0) { return default; }
		public bool Contains(Infragistics.Windows.DataPresenter.FieldLayout p0) { return default; }
		public Infragistics.Windows.DataPresenter.FieldLayout GetDefaultLayoutForItem(object p0, System.Collections.IEnumerable p1, Infragistics.Windows.DataPresenter.RecordCollectionBase p2, Infragistics.Windows.Internal.PropertyDescriptorProvider p3) { return default; }
		public int Count { get; set; }
		public Infragistics.Windows.Internal.PropertyDescriptorProvider GetPropertyDescriptorProvider(object p0, System.Collections.IEnumerable p1) { return default; }
		public Infragistics.Windows.DataPresenter.FieldLayout GetDefaultLayoutForItem(object p0, System.Collections.IEnumerable p1, Infragistics.Windows.DataPresenter.RecordCollectionBase p2) { return default; }
		public Infragistics.Windows.DataPresenter.RecordCollectionBase TemplateDataRecords { get; set; }
		public void OnListMetaDataChanged(System.ComponentModel.ListChangedEventArgs p0, object p1) { }
		public Infragistics.Windows.DataPresenter.FieldLayout this[int p0] { get { return default; } set { } }
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.DataPresenter.FieldLayout> GetEnumerator() { yield break; }
	}
}
