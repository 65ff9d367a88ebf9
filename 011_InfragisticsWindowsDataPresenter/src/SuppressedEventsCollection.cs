/*
 * Answers whether a routed event appears in an observable list of wrappers, backed by a lookup set
 * that is rebuilt lazily. Any change to the list marks it dirty and nulls the data presenter's
 * cached InitializeRecord suppression value. The next IsEventSuppressed call refills the set from
 * the wrappers with a non-null event, then queries it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Generic;
using System.Collections.Specialized;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
    internal class SuppressedEventsCollection
    {
        #region Private Members

        private ObservableCollection<RoutedEventWrapper> _collection;
        /// <summary>
        /// Set by every list change; cleared only when IsEventSuppressed rebuilds the set.
        /// </summary>
        private bool _isCollectionDirty;
        private HashSet _hashSet;
        private DataPresenterBase _dp;

        #endregion // Private Members	

        #region Constructor
        public SuppressedEventsCollection( DataPresenterBase dp )
        {
            _dp = dp;

            _collection = new ObservableCollection<RoutedEventWrapper>();
            _collection.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionCollectionChanged);

            _hashSet = new HashSet();
        }
        #endregion // Constructor

        #region Collection
        public ObservableCollection<RoutedEventWrapper> Collection
        {
            get
            {
                return _collection;
            }
        }
        #endregion // Collection

        #region OnCollectionCollectionChanged
        private void OnCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _isCollectionDirty = true;

            // Reset together with the dirty flag, since the presenter's cached value may no longer
            // match the list.
            this._dp._cachedInitializeRecordEventSuppressed = null;
        } 
        #endregion // OnCollectionCollectionChanged

        #region IsEventSuppressed
        public bool IsEventSuppressed(RoutedEvent routedEvent)
        {
            // The flag starts false while the list and set are both empty, so nothing is
            // suppressed before the first change.
            if (_isCollectionDirty)
            {
                _isCollectionDirty = false;
                _hashSet.Clear();
                foreach (RoutedEventWrapper wrapper in _collection)
                {
                    // Wrappers with a null RoutedEvent are skipped, so they never suppress
                    // anything.
                    if (null != wrapper.RoutedEvent)
                        _hashSet.Add(wrapper.RoutedEvent);
                }
            }

            return _hashSet.Exists(routedEvent);
        }
        #endregion // IsEventSuppressed

    }
}
