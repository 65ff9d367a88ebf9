// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilteredDataItemsCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FilteredDataItemsCollection : System.ComponentModel.ICollectionView
	{
		public FilteredDataItemsCollection() { }
		public void OnRecordFilteredOutStateChanged(Infragistics.Windows.DataPresenter.DataRecord p0) { }
		public FilteredDataItemsCollection(Infragistics.Windows.DataPresenter.RecordManager p0) { }
		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
		public System.Collections.IEnumerator GetEnumerator() { return default; }
		public event System.EventHandler CurrentChanged;
		public event System.ComponentModel.CurrentChangingEventHandler CurrentChanging;
		public bool IsCurrentBeforeFirst { get; set; }
		public bool IsCurrentAfterLast { get; set; }
		public int CurrentPosition { get; set; }
		public object CurrentItem { get; set; }
		public bool IsEmpty { get; set; }
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<object> Groups { get; set; }
		public System.Collections.ObjectModel.ObservableCollection<System.ComponentModel.GroupDescription> GroupDescriptions { get; set; }
		public bool CanGroup { get; set; }
		public bool CanSort { get; set; }
		public System.ComponentModel.SortDescriptionCollection SortDescriptions { get; set; }
		public bool CanFilter { get; set; }
		public System.Predicate<object> Filter { get; set; }
		public System.Collections.IEnumerable SourceCollection { get; set; }
		public System.Globalization.CultureInfo Culture { get; set; }
		public bool MoveCurrentToPosition(int position) { return default; }
		public bool MoveCurrentTo(object item) { return default; }
		public bool MoveCurrentToPrevious() { return default; }
		public bool MoveCurrentToNext() { return default; }
		public bool MoveCurrentToLast() { return default; }
		public bool MoveCurrentToFirst() { return default; }
		public System.IDisposable DeferRefresh() { return default; }
		public void Refresh() { }
		public bool Contains(object item) { return default; }
	}
}
