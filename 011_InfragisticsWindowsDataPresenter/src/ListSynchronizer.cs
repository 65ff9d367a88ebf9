/*
 * Mirrors a source list into a destination list of records by object identity rather than by
 * position. A derived synchronizer passes both lists and a shared Disposable to the constructor,
 * then calls Initialize with delegates that create, initialize, dispose and map records back to
 * source objects; Initialize subscribes to the source's change notifications when the source
 * raises them. Add, Move, Remove and usable Replace notifications edit the destination in place.
 * Reset, or a Replace without an index, rebuilds it through Synchronize, which reuses records
 * whose source object is still present and disposes the rest. The group and data record subclasses
 * adapt this to group rows and data records, and synchronizers in one hierarchy can share one
 * Disposable, so disposing it tears each of them down on its next notification.
 */
namespace Infragistics.Windows.DataPresenter
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Collections.Specialized;
    using System.Collections;
    using System.Windows.Data;
    using static Infragistics.CoreUtilities;

    #endregion // Using Directives

    #region ListSynchronizer<TSource,TDest> Class

    // This class will synchronize one collection of objects with a list of other objects
    // based on the actual objects within these collections rather than on their particular index.
    //
    // We will ensure that when a new list is provided we can synchronize the dest list based
    // on processing the diff as well as what delegate to call to create a new dest item from
    // a source item and vice versa.
    //
    internal class ListSynchronizer<TSource, TDest>
    {
        #region Private Members

        internal readonly IList<TSource> _source;
        internal readonly IList<TDest> _dest;
        /// <summary>
        /// Flag checked on each source notification; once it reports disposed, the next
        /// notification unhooks this synchronizer and disposes its destination items instead of
        /// applying the change.
        /// </summary>
        internal readonly Disposable _disposable;
        /// <summary>
        /// These delegates stay null until Initialize runs, so Synchronize and the change handler
        /// can only work after Initialize.
        /// </summary>
        private Func<TSource, TDest> _createItem;
        private Action<TDest> _initializeItem;
        /// <summary>
        /// May be null, as the data record synchronizer passes it; every use checks for null before
        /// invoking.
        /// </summary>
        private Action<TDest> _disposeItem;
        private Func<TDest, TSource> _getSourceFromDest;

        #endregion // Private Members

        #region Constructor

        // The source and dest lists will be supplied during construction. The derived class will call
        // the Initialize method after it has finished initializing sufficiently to create/intialize 
        // dest items when the source items are modified.
        //

        /// <summary>
        /// Creates a new <see cref="ListSynchronizer&lt;TSource,TDest&gt;"/>
        /// </summary>
        /// <param name="source">List to be synchronized with other list</param>
        /// <param name="dest">List to be synchronized with provided source list.</param>
        /// <param name="disposable">Object used to determine if the synchronization is no longer needed.</param>
        public ListSynchronizer(IList<TSource> source, IList<TDest> dest, Disposable disposable)
        {
            _source = source;
            _dest = dest;
            _disposable = disposable;
        }

        /// <summary>
        /// Hooking the source happens here rather than in the constructor, so no notification can
        /// reach the delegates before they are set and the derived class has finished its own
        /// fields.
        /// </summary>
        internal void Initialize(
            Func<TSource, TDest> createItemDelegate,
            Action<TDest> initializeItemDelegate,
            Action<TDest> disposeItemDelegate,
            Func<TDest, TSource> getSourceFromDest
            )
        {
            _createItem = createItemDelegate;
            _initializeItem = initializeItemDelegate;
            _disposeItem = disposeItemDelegate;
            _getSourceFromDest = getSourceFromDest;

            this.HookUnhookSource(true);
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Sources that don't implement INotifyCollectionChanged are never hooked, so their
        /// destination changes only when Synchronize is called directly.
        /// </summary>
        private void HookUnhookSource(bool hook)
        {
            INotifyCollectionChanged notifySource = _source as INotifyCollectionChanged;

            if (notifySource != null)
            {
                // A delegate built from the same instance method compares equal by target and
                // method, which lets the later -= remove the handler added earlier.
                NotifyCollectionChangedEventHandler handler = this.OnSource_CollectionChanged;

                if (hook)
                    notifySource.CollectionChanged += handler;
                else
                    notifySource.CollectionChanged -= handler;
            }
        }

        /// <summary>
        /// Always unhooks the source; destination items are cleared and disposed only when asked
        /// and when a dispose delegate exists.
        /// </summary>
        internal virtual void Dispose(bool disposeDestItems)
        {
            HookUnhookSource(false);

            // This method is being called in a loop so we should
            // protect against any completely removed dest items
            // once we pull one out.
            //
            if (disposeDestItems && _disposeItem != null && _dest != null && _dest.Count > 0)
            {
                // The list is copied and cleared before any disposal runs, so dispose callbacks
                // that look at the destination see it already empty.
                List<TDest> copy = new List<TDest>(_dest);
                _dest.Clear();

                foreach (TDest item in copy)
                    _disposeItem(item);
            }
        }

        /// <summary>
        /// Synchronizes the destination list with the source list
        /// </summary>
        internal void Synchronize()
        {
            // first see if this is a reset
            Dictionary<TSource, TDest> itemsToRecycle = null;

            // cache all of the existing items
            if (_dest.Count > 0)
            {
                // Each existing record is keyed by its source object so it can survive the
                // rebuild. Example: dest [rA, rB] for sources [A, B]; after the source becomes [B,
                // C], the rebuild gives [rB, new rC] and rA is disposed.
                itemsToRecycle = new Dictionary<TSource, TDest>();
                
                foreach (TDest item in _dest)
                {
                    // Allow derived classes to determine how object to use as the key
                    // into the itemsToRecycle dictionary. This way the UI layer can 
                    // store objects such as DataRecords in this dictionary.
                    // This is necessary for the supplying the PropertyDescriptor member 
                    // of the DataRecord, which can change, but the underlying native 
                    // object (such as a DbDataRecord) remains the same.
                    TSource source = _getSourceFromDest(item);
                    // Records with no source object aren't cached, so the Clear below drops them
                    // without passing them to the dispose delegate; with duplicate keys the last
                    // record wins and the earlier ones are dropped the same way.
                    if (source != null)
                        itemsToRecycle[source] = item;
                }
            }

            // Clearing first lets AddHelper rebuild the whole list in source order from index 0.
            _dest.Clear();

            // now recreate the list 
            AddHelper(0, _source, itemsToRecycle);

            // Without a dispose delegate, unmatched records are simply dropped.
            if (_disposeItem != null && itemsToRecycle != null)
            {
                // dispose any recs that didn't get added back
                foreach (TDest rec in itemsToRecycle.Values)
                    _disposeItem(rec);
            }

            // tell the recordlist that we've changed it
            RaiseDestCollectionEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Initialization runs after creation and before the caller inserts the record, so a record
        /// is never in the destination uninitialized.
        /// </summary>
        private TDest CreateAndInitialize(TSource sourceItem)
        {
            TDest itemToAdd = _createItem(sourceItem);

            // once its created we need to initialize it
            _initializeItem(itemToAdd);
            return itemToAdd;
        }

        /// <summary>
        /// Removing at the same index count times works because each removal shifts later items
        /// down; index 2, count 3 removes the original items 2, 3 and 4.
        /// </summary>
        private static void RemoveRange<T>(IList<T> list, int index, int count)
        {
            for (int i = 0; i < count; i++)
                list.RemoveAt(index);
        }

        /// <summary>
        /// The index advances after each insert so the items keep their enumeration order starting
        /// at index.
        /// </summary>
        private static void InsertRange<T>(IList<T> list, int index, IEnumerable<T> itemsToAdd)
        {
            foreach (T item in itemsToAdd)
                list.Insert(index++, item);
        }

        /// <summary>
        /// Inserts one destination item per source item at consecutive positions from index,
        /// reusing the dictionary's record for that exact object when present and creating one
        /// otherwise. A reused record is removed from the dictionary so it is used once and not
        /// disposed afterwards; a second occurrence of the same object gets a new record.
        /// Incremental adds pass a null dictionary, so they always create.
        /// </summary>
        private void AddHelper(int index, IEnumerable addedSourceItems, Dictionary<TSource, TDest> itemsToRecycle)
        {
            TDest rec;

            foreach (object o in addedSourceItems)
            {
                // if the dictionary contains a dest item with this object use it
                TSource entry = (TSource)o;
                if (itemsToRecycle != null && itemsToRecycle.TryGetValue(entry, out rec))
                {
                    // Allow derived classes to determine how object to use as the key
                    // into the itemsToRecycle dictionary.
                    // This is necessary for the supplying the PropertyDescriptor member 
                    // of the DataRecord, which can change, but the underlying native 
                    // object (such as a DbDataRecord) remains the same.
                    itemsToRecycle.Remove(entry);
                }
                else
                {
                    // create the new record			
                    rec = CreateAndInitialize(entry);
                }

                // add it to the list
                _dest.Insert(index++, rec);
            }
        }

        #endregion // Methods

        #region Event Handlers

        /// <summary>
        /// Handles the CollectionChanged event from the source object
        /// </summary>
        /// <param name="sender">Object raising the event</param>
        /// <param name="e">Event argumetns</param>
        protected virtual void OnSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If the disposable connection has been disposed. This could happen for example if the 
            // source is a collection view and a derived grid removes the GroupDescriptions when 
            // it was being removed.
            //
            if (_disposable != null && _disposable.IsDisposed)
            {
                // we need to cleanup
                this.Dispose(true);
                // The change itself is not applied; after Dispose(true) the handler is unhooked
                // and the destination is empty.
                return;
            }

            bool doSync = false;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New items go in at NewStartingIndex; with no dictionary each gets a fresh
                    // record.
                    this.AddHelper(e.NewStartingIndex, e.NewItems, null);
                    break;

                case NotifyCollectionChangedAction.Move:
                    {
                        // The same record instances are taken from the old range, removed, then
                        // reinserted at NewStartingIndex. Example: dest [a, b, c, d], moving one
                        // item from 0 to 2 removes a giving [b, c, d], then inserts it at 2 giving
                        // [b, c, a, d].
                        List<TDest> movedItems = new List<TDest>();

                        // The size of the moved block is taken from NewItems.Count.
                        int length = e.NewItems.Count;
                        for (int i = 0; i < length; i++)
                            movedItems.Add(_dest[e.OldStartingIndex + i]);

                        ListSynchronizer<TSource, TDest>.RemoveRange(_dest, e.OldStartingIndex, length);
                        ListSynchronizer<TSource, TDest>.InsertRange(_dest, e.NewStartingIndex, movedItems);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    Debug.Assert(e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= _dest.Count);
                    // Removed records are taken out of the list and then passed to the dispose
                    // delegate, when there is one.
                    {
                        List<TDest> removedItems = new List<TDest>();
                        for (int i = 0; i < e.OldItems.Count; i++)
                            removedItems.Add(_dest[e.OldStartingIndex + i]);

                        ListSynchronizer<TSource, TDest>.RemoveRange(_dest, e.OldStartingIndex, e.OldItems.Count);

                        if (_disposeItem != null)
                        {
                            foreach (TDest removedItem in removedItems)
                                _disposeItem(removedItem);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    {
                        // Some of our scenarios can return -1 during the replace for
                        // sorting by grouped properties.
                        //
                        if ( e.NewStartingIndex >= 0 )
                        {
                            // As many destination items as there are new items are removed at
                            // NewStartingIndex and replaced by freshly created records, so the old
                            // records are not reused.
                            int length = e.NewItems.Count;
                            ListSynchronizer<TSource, TDest>.RemoveRange(_dest, e.NewStartingIndex, length);
                            this.AddHelper(e.NewStartingIndex, e.NewItems, null);
                        }
                        else
                        {
                            // Theoretically this should handle the cases.
                            //
                            doSync = true;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset can change anything, so the whole list is rebuilt with recycling.
                    doSync = true;
                    break;
            }

            if (doSync)
            {
                // if its a reset then we need to check the whole thing
                this.Synchronize();
            }
        }

        /// <summary>
        /// Called only from Synchronize, with a Reset argument; the base does nothing and
        /// subclasses use it to notify their record collection, while incremental edits never call
        /// it.
        /// </summary>
        protected virtual void RaiseDestCollectionEvent(NotifyCollectionChangedEventArgs args)
        {
        }

        #endregion // Event Handlers
    }
    #endregion // ListSynchronizer<TSource,TDest> Class

    #region GroupsSynchronizer Class

    /// <summary>
    /// Keeps group-by records in step with a list of group objects, with the destination being a
    /// TypedList over the record collection's sparse array.
    /// </summary>
    internal class GroupsSynchronizer : ListSynchronizer<object, GroupByRecord>
    {
        internal readonly RecordCollectionBase _groupByRecordsColl;
        internal readonly Field _groupByField;
        internal readonly SortedFieldsToCollectionViewSynchronizer _collectionViewSynchronizer;

        internal GroupsSynchronizer(SortedFieldsToCollectionViewSynchronizer collectionViewSynchronizer, 
            RecordCollectionBase groupByRecordsColl, IList<object> groups, Disposable disposable)
            : base(groups, new TypedList<GroupByRecord>(groupByRecordsColl.SparseArray), disposable)
        {
            _collectionViewSynchronizer = collectionViewSynchronizer;
            _groupByRecordsColl = groupByRecordsColl;
            // Captured at construction so VUtils can tell when the collection's group-by field has
            // changed and a new synchronizer is needed.
            _groupByField = _groupByRecordsColl.GroupByField;

            // Called last, after every field the callbacks read has been set.
            this.Initialize(CreateGroupByRecordCallback, InitGroupByRecordCallback, DisposeGroupByRecord,
                GetGroupObjectFromGroupByRecord);
        }

        #region CreateGroupByRecordCallback

        /// <summary>
        /// A group object is used as a GroupInfo directly, or a CollectionViewGroup is wrapped in a
        /// new CollectionViewGroupInfo; anything else gives a record with null info. The info is
        /// linked back to its record so each can reach the other.
        /// </summary>
        private GroupByRecord CreateGroupByRecordCallback(object groupObj)
        {
            GroupInfo info = groupObj as GroupInfo;

            if (info == null)
            {
                CollectionViewGroup group = groupObj as CollectionViewGroup;

                if (group != null)
                    info = new CollectionViewGroupInfo(group);
            }
            GroupByRecord record = new GroupByRecord(_groupByRecordsColl.GroupByField, _groupByRecordsColl, info);

            if (info != null)
                info.GroupByRecord = record;

            return record;
        }

        /// <summary>
        /// The common value is the recycling key, so it must equal the group object in the source
        /// for a record to be reused across a rebuild.
        /// </summary>
        private object GetGroupObjectFromGroupByRecord(GroupByRecord groupByRecord)
        {
            // The TempDataItem is only valid for the record the first time it gets created. 
            // A subsequent collection view that may create the group by recs on demand will 
            // not have a temp data item.
            //
            return groupByRecord.CommonValueInternal;
        }

        private void InitGroupByRecordCallback(GroupByRecord groupByRecord)
        {
            // init the record
            groupByRecord.FireInitializeRecord();
        }

        /// <summary>
        /// Only CollectionViewGroupInfo wrappers are disposed; any other common value is left
        /// alone.
        /// </summary>
        private void DisposeGroupByRecord(GroupByRecord groupByRecord)
        {
            // We wind up using the CommonValue as the source so get the 
            // common value not the temp data item.
            //
            CollectionViewGroupInfo info = groupByRecord.CommonValueInternal as CollectionViewGroupInfo;
            if (info != null)
                info.Dispose();
        }
        #endregion // CreateGroupByRecordCallback

        /// <summary>
        /// The args are ignored; the collection raises its own change events.
        /// </summary>
        protected override void RaiseDestCollectionEvent(NotifyCollectionChangedEventArgs args)
        {
            _groupByRecordsColl.RaiseChangeEvents(true);
        }

        /// <summary>
        /// Before a reset, or an Add that arrives while the source still reports no items, the
        /// group descriptions are synchronized first; if that returns false the notification is
        /// dropped and the base handler doesn't run. When the shared Disposable is already disposed
        /// the check is skipped so the base handler can tear down.
        /// </summary>
        protected override void OnSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_disposable == null || !_disposable.IsDisposed)
            {
                if(NotifyCollectionChangedAction.Reset == e.Action ||
                    (NotifyCollectionChangedAction.Add == e.Action && _source.Count == 0)) // the last scenario will be for a collection view that was empty initially and now has an item or two. The INCC Add though has no NewItems
                {
                    if (_collectionViewSynchronizer != null &&
                        !_collectionViewSynchronizer.EnsureGroupDescriptionsSynchronized())
                    {
                        return;
                    }
                }
            }

            base.OnSource_CollectionChanged(sender, e);
        }
    }
    #endregion // GroupsSynchronizer Class

    #region DataRecordsSynchronizer Class

    /// <summary>
    /// Keeps data records matched to data items; records are keyed by DataItem so a reset reuses
    /// the record of any item still present. No dispose delegate is passed, so dropped records are
    /// only removed from the list.
    /// </summary>
    internal class DataRecordsSynchronizer : ListSynchronizer<object, DataRecord>
    {
        internal readonly RecordCollectionBase _dataRecordsColl;

        internal DataRecordsSynchronizer(RecordCollectionBase dataRecordsColl, IList<object> dataItems, Disposable disposable)
            : base(dataItems, new TypedList<DataRecord>(dataRecordsColl.SparseArray), disposable)
        {
            _dataRecordsColl = dataRecordsColl;
            this.Initialize(CreateDataRecordCallback, InitDataRecordCallback, null, GetDataObjectFromDataRecord);
        }

        #region CreateDataRecordCallback

        private DataRecord CreateDataRecordCallback(object dataItem)
        {
            // create the record
            return DataRecord.Create(_dataRecordsColl, dataItem, false, -1);
        }

        private object GetDataObjectFromDataRecord(DataRecord dataRecord)
        {
            return dataRecord.DataItem;
        }

        private void InitDataRecordCallback(DataRecord dataRecord)
        {
            // init the record
            dataRecord.FireInitializeRecord();
        }
        #endregion // CreateDataRecordCallback

        /// <summary>
        /// The args are ignored; the data record collection raises its own change events.
        /// </summary>
        protected override void RaiseDestCollectionEvent(NotifyCollectionChangedEventArgs args)
        {
            _dataRecordsColl.RaiseChangeEvents(true);
        }
    }
    #endregion // DataRecordsSynchronizer Class

    #region Disposable Class

    /// <summary>
    /// One-way flag shared between synchronizers: Dispose only sets it, nothing clears it, and each
    /// synchronizer reacts on its next source notification.
    /// </summary>
    internal class Disposable
    {
        private bool _isDisposed;

        public bool IsDisposed { get { return _isDisposed; } }

        public void Dispose()
        {
            _isDisposed = true;
        }
    }
    #endregion // Disposable Class
}
