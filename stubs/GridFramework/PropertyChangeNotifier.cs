// Stand-in for the grid vendor's Infragistics.PropertyChangeNotifier (its assembly is not available):
// INotifyPropertyChanged base that tells its subclass when the first listener comes or the last goes.
using System.ComponentModel;

namespace Infragistics
{
	public abstract class PropertyChangeNotifier : INotifyPropertyChanged
	{
		private PropertyChangedEventHandler _propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				bool hadListeners = this.HasListeners;
				_propertyChanged += value;
				if (hadListeners != this.HasListeners)
					this.OnHasListenersChanged();
			}
			remove
			{
				bool hadListeners = this.HasListeners;
				_propertyChanged -= value;
				if (hadListeners != this.HasListeners)
					this.OnHasListenersChanged();
			}
		}

		protected internal bool HasListeners
		{
			get { return _propertyChanged != null; }
		}

		protected virtual void OnHasListenersChanged()
		{
		}

		protected internal void RaisePropertyChangedEvent(string propertyName)
		{
			PropertyChangedEventHandler handler = _propertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		public Infragistics.Windows.DataPresenter.RecordFilterCollection GetRecordFiltersResolved(Infragistics.Windows.DataPresenter.FieldLayout p0) { return default; }
	}
}
