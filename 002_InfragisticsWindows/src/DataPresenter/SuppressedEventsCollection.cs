/*
 * Reports whether a routed event is suppressed by matching it against the RoutedEventWrapper
 * entries that callers edit through Collection. Any list change only marks it dirty, and the next
 * IsEventSuppressed call rebuilds a lookup set from the wrappers before querying it, so edits cost
 * nothing until a query arrives.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Specialized;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region SuppressedEventsCollection

	internal class SuppressedEventsCollection
	{
		#region Instance Members

		private ObservableCollection<RoutedEventWrapper> _collection;
		/// <summary>
		/// Set by each CollectionChanged notification and cleared on rebuild; changing an existing
		/// wrapper's RoutedEvent raises no such notification, so it does not set this.
		/// </summary>
		private bool _isCollectionDirty;
		private HashSet _hashSet;
    
		#endregion // Instance Members	
    
		#region Constructor

		public SuppressedEventsCollection()
		{
			_collection = new ObservableCollection<RoutedEventWrapper>();
			_collection.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionCollectionChanged);

			_hashSet = new HashSet();

		}
		#endregion //Constructor

		#region Properties

		#region Collection

		public ObservableCollection<RoutedEventWrapper> Collection
		{
			get { return _collection; }
		}
		#endregion // Collection	
    
		#endregion // Properties	
    
		#region Methods
        
		#region Event Handlers
		private void OnCollectionCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			this._isCollectionDirty = true;
		}

		#endregion Event Handlers

		#region IsEventSuppressed

		public bool IsEventSuppressed( RoutedEvent routedEvent )
		{
			if ( this._isCollectionDirty )
			{
				this._isCollectionDirty = false;

				// Emptied first so events from removed wrappers drop out of the rebuilt set.
				this._hashSet.Clear();

				// Wrappers whose RoutedEvent is null are skipped, so they never suppress anything.
				foreach ( RoutedEventWrapper wrapper in _collection )
				{
					// RoutedEvent
					if ( null != wrapper.RoutedEvent )
						this._hashSet.Add( wrapper.RoutedEvent );

				}
			}

			return this._hashSet.Exists( routedEvent );
		}
		#endregion IsEventSuppressed

		#endregion // Methods
	}

	#endregion // SuppressedEventsCollection
}
