// Stand-in for the grid vendor's Infragistics.PropertyChangeNotifier (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics
{
	public partial class PropertyChangeNotifier : System.ComponentModel.INotifyPropertyChanged
	{
		public PropertyChangeNotifier() { }
		public void RaisePropertyChangedEvent(string p0) { }
		protected virtual void OnHasListenersChanged() { }
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public virtual Infragistics.Windows.DataPresenter.RecordType get_RecordType() { return default; }
		internal virtual Infragistics.Windows.DataPresenter.RecordCollectionBase get_ChildRecordsInternal() { return default; }
		internal virtual bool get_HasChildrenInternal() { return default; }
	}
}
