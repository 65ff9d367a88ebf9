/*
 * Keeps the data records for one level of a data presenter in step with a bound data source.
 * Assigning DataSource picks an indexable list, a binding list or an editable collection view,
 * hooks their change events through weak event managers, and rebuilds the unsorted records on a
 * reset, reusing old records whose items are still present. Notifications raised on the
 * presenter's thread are applied at once; ones raised on other threads are queued under the lock
 * on the queue's SyncRoot and replayed later. VerifySort derives the sorted and group-by records
 * from the unsorted ones using per-layout version trackers. Current-item synchronization, add-new,
 * commit and delete go through the same source objects.
 */
namespace Infragistics.Windows.DataPresenter
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Threading;
    using Infragistics.Windows.Helpers;
    using Infragistics.Windows.Internal;

    #endregion // Using Directives

    /// <summary>
    /// Manages the data records obtained from a data source which is data bound to a <see cref="DataPresenterBase"/> or an associated element. 
    /// </summary>
    public class RecordManager : PropertyChangeNotifier, IWeakEventListener
	{
        #region Private Members

        /// <summary>
        /// The owning presenter. It supplies the dispatcher, the active record and cell, the
        /// selection and the view settings, and most handlers below use it without a null check.
        /// </summary>
        private DataPresenterBase _dataPresenter;
        /// <summary>
        /// A null value also makes this the root manager. Only the root wires collection view
        /// currency events, resets the overall scroll position when its source is replaced, and
        /// asks the presenter to push its data source in VerifyRootDataSource.
        /// </summary>
        private ExpandableFieldRecord _parentRecord;	// Can be null.
		/// <summary>
		/// Records in data source order: slot i belongs to list index i. Slots stay null until a
		/// record is created for them, which is why many loops walk SparseArray.NonNullItems
		/// instead of indexing every slot.
		/// </summary>
		private DataRecordCollection _unsortedRecords;
		/// <summary>
		/// The same records in display order. A reset fills it in unsorted order and only
		/// VerifySort reorders it, so until VerifySort runs it can still show source order.
		/// </summary>
		private DataRecordCollection _sortedRecords;
		/// <summary>
		/// Created lazily by the Groups getter. It only counts as active when it holds at least one
		/// group (see HasGroups), so an allocated but empty collection changes nothing.
		/// </summary>
		private GroupByRecordCollection _groups;
        /// <summary>
        /// The assigned data source, except that an IListSource is replaced by the list from its
        /// GetList, so it can differ from the object the caller assigned.
        /// </summary>
        private IEnumerable _sourceItems;
        /// <summary>
        /// The item source behind the assigned value, as resolved by GetUnderlyingItemSource.
        /// Comparing it lets the DataSource setter and a view Reset notice that a different
        /// collection now sits behind the same view object.
        /// </summary>
        private IEnumerable _underlyingSourceItems;
		/// <summary>
		/// Set only by VerifyListSourceToUse, and only when the source is not handled through an
		/// editable collection view. Its ListChanged events arrive through
		/// BindingListChangedEventManager and ReceiveWeakEvent.
		/// </summary>
		private IBindingList _bindingList;
		/// <summary>
		/// The indexable list used for counts, lookups by index, Add, IndexOf and RemoveAt. It can
		/// be the collection view wrapper, and it is null when the view sorts or filters, which
		/// makes resets enumerate the items instead.
		/// </summary>
		private IList _list;
        /// <summary>
        /// Either the default view of an ICollectionViewFactory source or the source itself when it
        /// already is a view; null for plain lists.
        /// </summary>
        private ICollectionView _collectionView;
		private FieldLayout _fieldLayout;
		private Field _field;
        /// <summary>
        /// Non-null while a delayed reset is queued on the dispatcher. IsResetPending reads it, and
        /// OnSourceCollectionReset clears it first, so a reset that runs early turns the queued
        /// callback into a no-op.
        /// </summary>
        private DispatcherOperation _resetOperationPending;
        /// <summary>
        /// Handle of a posted OnSortGroupByVersionChanged call; while it is set,
        /// TrackSortGroupVersionNumberChanges posts no second call.
        /// </summary>
        private DispatcherOperation _trackSortGroupOperationPending;
        /// <summary>
        /// Handle of a posted tracker cleanup. A reset posts at most one, and
        /// CleanupUnusedSortGroupByVersionTrackers clears the handle when it runs.
        /// </summary>
        private DispatcherOperation _cleanupTrackersOperationPending;
        /// <summary>
        /// One SortGroupVersionTracker per field layout used by the records.
        /// GetSortGroupByVersionStatus compares each tracker's stored versions with its layout's
        /// current ones to decide whether VerifySort must re-sort or regroup.
        /// </summary>
        private Infragistics.Collections.WeakDictionary<FieldLayout, SortGroupVersionTracker> _sortGroupByVersionTrackers = new Infragistics.Collections.WeakDictionary<FieldLayout, SortGroupVersionTracker>(false, true);
        /// <summary>
        /// Starts at 1 and is only read and written through FieldAutoSizeVersion.
        /// </summary>
        private int _fieldAutoSizeVersion = 1;
        private bool _isSorted;
        private bool _hasSourceBeenSetAtLeastOnce;
        private bool _hasMultipleFieldLayouts;
        /// <summary>
        /// Forces the next VerifySort to rebuild the sorted and grouped records even when no sort
        /// or group-by version moved. It is set after every reset and when the view's group-by
        /// support changes.
        /// </summary>
        private bool _unsortedRecordsDirty;
        /// <summary>
        /// False until a reset has been processed for the current source. Until then Reset
        /// notifications become a delayed reset, and collection notifications are not skipped in
        /// favor of binding list ones.
        /// </summary>
        private bool _firstResetProcessed;
        /// <summary>
        /// Set when a child manager receives its first non-null source. The next VerifySort clears
        /// it instead of bumping the layout's sort operation version.
        /// </summary>
        private bool _isInitializingDataSource;
        /// <summary>
        /// The INotifyCollectionChanged object currently subscribed, either the view wrapper or the
        /// source items. IsObservable reads it and VerifyListSourceToUse compares against it to
        /// decide whether to rehook.
        /// </summary>
        private INotifyCollectionChanged _notifyCollectionChangedHooked;
        /// <summary>
        /// True only while AddNew runs. The add and reset handlers reached synchronously from the
        /// source then place the current add record in the new item's slot instead of creating
        /// another record for it.
        /// </summary>
        private bool _inAddNew;
        /// <summary>
        /// Set for the whole of OnSourceCollectionReset, including its early exit for a null
        /// source, and cleared in its finally block.
        /// </summary>
        private bool _isInReset;
        /// <summary>
        /// The record inside CommitRecord. OnSourceCollectionItemMoved keeps it in place in the
        /// sorted records when it is an add record, and the add handler clears it once the
        /// committed item has been matched.
        /// </summary>
        private DataRecord _recordBeingCommitted;
        
        /// <summary>
        /// Incremented by BumpUnderlyingDataVersion on every reset, insert, removal, move and new
        /// add record, so a cached result can be checked for staleness by comparing numbers.
        /// </summary>
        private int _underlyingDataVersion;
        
        /// <summary>
        /// The add record template. CurrentAddRecord creates it lazily with an unsorted index of
        /// -1; PrepareForNewCurrentAddRecord or a data source change drops it.
        /// </summary>
        private DataRecord _currentAddRecord;
        /// <summary>
        /// Set while DeleteRecord runs so that RemoveRecordHelper does not pick a new active record
        /// for a record the caller deleted itself.
        /// </summary>
        private DataRecord _recordBeingDeleted;
        /// <summary>
        /// Cell values entered for the add record, keyed by Field.
        /// InitializeAddRecordCellValuesFromCache copies them onto the add record, and
        /// PrepareForNewCurrentAddRecord empties the cache.
        /// </summary>
        private HybridDictionary _addRecordCellDataDictionary;

        /// <summary>
        /// The view's IsGroupBySupported as seen by the previous VerifySort. A change in either
        /// direction can mark the unsorted records dirty so that groups are rebuilt or dropped.
        /// </summary>
        private bool _isGroupBySupported;

        /// <summary>
        /// Set when the view is a CollectionView implementing the editable view interface. When
        /// present, add-new, commit and delete decisions go through it instead of the binding list.
        /// </summary>
        private EditableCollectionViewProxy _editableCollectionView;

        /// <summary>
        /// Wraps the view together with the editable proxy. When present it also serves as _list
        /// and as the notification source, and VerifyListSourceToUse reuses it while the view and
        /// proxy stay the same.
        /// </summary>
        private CollectionViewWrapper _collectionViewWrapper;

        /// <summary>
        /// True when a binding list is used without a CollectionView and either does not implement
        /// IRaiseItemChangedEvents or reports RaisesItemChangedEvents.
        /// </summary>
        private bool _dataSourceRaisesCellValueChangeEvents;
        /// <summary>
        /// True when an ITypedList or an item type can be found for the source, so layouts and
        /// add-new can work on an empty list.
        /// </summary>
        private bool _canGetPropertiesFromDataSourceWithoutItems;
        /// <summary>
        /// Reentrancy guard shared by both directions of current item synchronization, so moving
        /// the view's current item from the active record does not bounce back through
        /// CurrentChanging or CurrentChanged.
        /// </summary>
        private bool _isSynchronizingWithCurrentItem;

        /// <summary>
        /// Item type of a plain list that is primitive or has a public parameterless constructor.
        /// AddNew creates items with it when neither a binding list nor an editable view is
        /// available.
        /// </summary>
        private Type _typeWithPublicCtor;
        /// <summary>
        /// Default property descriptor provider built from the typed list, for the root manager
        /// only. GetPropertyDescriptorProvider falls back to it while no record exists.
        /// </summary>
        private FieldLayout.LayoutPropertyDescriptorProvider _typedListDefaultProvider;

        /// <summary>
        /// Notifications raised on other threads wait here. Its SyncRoot is also the lock held by
        /// OnSourceCollectionReset and ProcessQueuedChangeNotifications, so queuing and a rebuild
        /// do not interleave.
        /// </summary>
        private System.Collections.ArrayList _asyncChangeList;
        /// <summary>
        /// Handle of the posted OnDelayedChange call; only one is posted until the queue has been
        /// drained.
        /// </summary>
        private DispatcherOperation _asyncChangePending;

        /// <summary>
        /// Maps each record of this manager to the record at the same position in the associated
        /// manager, plus matched group-by records. It is rebuilt when the export control's report
        /// version changes.
        /// </summary>
        private Dictionary<Record, Record> _associatedRecordMap;
        /// <summary>
        /// Non-null only between an outer BeginUpdate and its matching EndUpdate. It holds the
        /// nesting count and the viewable record notifications deferred meanwhile.
        /// </summary>
        internal BeginUpdateInformation _beginUpdateInfo;

        /// <summary>
        /// Partner manager of the source presenter, for export controls only; _reportVersion
        /// records the report version it was resolved for.
        /// </summary>
        private RecordManager _associatedRecordManager;
        private int _reportVersion;

        /// <summary>
        /// Created on first access of RecordFilters; RecordFiltersIfAllocated lets callers check it
        /// without creating it.
        /// </summary>
        private RecordFilterCollection _recordFilters;
        private ResolvedRecordFilterCollection _recordFiltersResolved;

        /// <summary>
        /// Created on first access of FilteredInDataItems and kept afterwards.
        /// </summary>
        private FilteredDataItemsCollection _filteredInDataItems;

        /// <summary>
        /// Bumped by the outermost EndUpdate when scroll counts were dirtied; ScrollCountVersion
        /// adds the presenter's own counter to it.
        /// </summary>
        private int _scrollCountVersion;

        /// <summary>
        /// Position among the records inserted at the top where the record being added belongs. It
        /// is non-zero only during AddNew and is read when the source's Add notification arrives.
        /// </summary>
        private int _newRecordOnTopOffset;

        /// <summary>
        /// Zero for the root and one more than the parent record's nesting depth for each child
        /// level.
        /// </summary>
        private int _nestingDepth;

        /// <summary>
		/// Initializes a new <see cref="RecordManager"/>. 
		/// </summary>
		internal RecordManager( DataPresenterBase dataPresenter, ExpandableFieldRecord parentRecord, Field field )
        {
            // The field layout is still null here, so both record collections start without one
            // and receive it later through InitializeFieldLayout.
            _dataPresenter	= dataPresenter;
            _field = field;

			if ( null != parentRecord )
            {
				_parentRecord = parentRecord;

                // Example: a parent record whose RecordManagerNestingDepth is 1 gives this manager
                // a depth of 2.
                _nestingDepth = parentRecord.RecordManagerNestingDepth + 1;
            }

			// The sorted collection passes false and the unsorted one passes true as the last
			// argument; both share the parent record and this manager.
			_sortedRecords		= new DataRecordCollection( _parentRecord, this, _fieldLayout, false );
			_unsortedRecords	= new DataRecordCollection( _parentRecord, this, _fieldLayout, true );

            // Serves both as the queue of cross-thread notifications and, through its SyncRoot, as
            // the lock around resets.
            _asyncChangeList = new System.Collections.ArrayList();

            // For the root or an expandable-by-default field a reset is requested now. With no
            // source yet, PostDelayedReset runs the reset immediately, which only clears the
            // records.
            if (field == null || field.IsExpandableByDefault)
                this.PostDelayedReset();
        }

        #endregion //Private Members

        #region Public Properties

        #region Current

		/// <summary>
		/// Gets an <see cref="RecordCollectionBase"/> that represents the <see cref="Record"/> objects at the current level (i.e. non-groupby) or at the current group-by level; read-only.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RecordCollectionBase Current
        {
			// Switches to the group-by records as soon as one group exists. Both getters used here
			// let the root manager fetch its data source first.
			get
			{
				if (this.HasGroups)
					return this.Groups;
				else
					return this.Sorted;
			}
        }

        #endregion //Current

        #region CurrentAddRecord

        /// <summary>
        /// Gets the add record for the underlying data source if supported; read-only.
        /// </summary>
        /// <remarks>
        /// <para class="body">Returns null if adding records is not allowed for the records of this manager.</para>
        /// </remarks>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRecord CurrentAddRecord
		{
			get
			{
                // A Default location signals that adding is not possible here, which covers a
                // source without add support, a view without add support, active groups and a
                // layout that disallows adding.
                if (this.AddNewRecordLocation == AddNewRecordLocation.Default)
                    return null;

                // The template is created once per source and reused until
                // PrepareForNewCurrentAddRecord or a data source change drops it. Without a data
                // source nothing is created and null is returned.
                if ( _currentAddRecord == null &&
                    this.DataSource != null )
				{
                    // Pass -1 for the unsorted index since this is a placeholder for the add record.
					_currentAddRecord = DataRecord.Create( _sortedRecords, null, true, -1 );
				}

				return _currentAddRecord;
			}
		}

		#endregion //CurrentAddRecord

        #region DataPresenter

        /// <summary>
        /// Returns the <see cref="DataPresenterBase"/> that manages the records returned by this record manager. Read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataPresenterBase DataPresenter
        {
            get{ return _dataPresenter; }
        } 

        #endregion //DataPresenter

        #region DataSourceAllowsAddNew

		/// <summary>
		/// Indicates whether adding new records is allowed.
		/// </summary>
		/// <seealso cref="DataSourceAllowsDelete"/>
		/// <seealso cref="DataSourceAllowsEdit"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataSourceAllowsAddNew
		{
			get
			{
                // The checks run in priority order: an editable view decides alone; a plain list
                // with a creatable item type needs to be neither read-only nor fixed-size;
                // otherwise the binding list rules apply.
                if (_editableCollectionView != null)
                    return _editableCollectionView.CanAddNew;

                // A list of items whose type can be created through its public ctor.
                if (_bindingList == null && _typeWithPublicCtor != null && _list != null)
                    return !_list.IsReadOnly && !_list.IsFixedSize;

                // With no binding list this returns false, so a plain list whose item type has no
                // public parameterless constructor does not allow adding.
                return DoesBindingListSupportAddNew(this.BindingList, _canGetPropertiesFromDataSourceWithoutItems);
			}
		}

		#endregion //DataSourceAllowsAddNew

		#region DataSourceAllowsDelete

		/// <summary>
		/// Indicates whether records can be deleted.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataSourceAllowsDelete
		{
			get
			{
                // Same priority as add-new: the editable view first, then the binding list's
                // AllowRemove, then a plain list that is writable and resizable. With none of them
                // deletion is refused.
                if (_editableCollectionView != null)
                    return _editableCollectionView.CanRemove;

                IBindingList list = BindingList;

				if ( list != null )
					return list.AllowRemove;
				else if ( null != _list )
					return !_list.IsReadOnly && false == _list.IsFixedSize;

				return false;
			}
		}

		#endregion // DataSourceAllowsDelete

		#region DataSourceAllowsEdit

		/// <summary>
		/// Indicates whether records can be edited.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataSourceAllowsEdit
		{
			get
			{
				IBindingList list = BindingList;

				// Without a binding list editing is allowed whatever the list's IsReadOnly says;
				// only a binding list can refuse it, through AllowEdit.
				return list == null || list.AllowEdit;
			}
		}

		#endregion // DataSourceAllowsEdit

        #region FilteredInDataItems

        /// <summary>
        /// Returns a collection view of the data items that are filtered in.
        /// </summary>
        public ICollectionView FilteredInDataItems
        {
            get
            {
                // Created on first use and kept for the lifetime of the manager.
                if (_filteredInDataItems == null)
                    _filteredInDataItems = new FilteredDataItemsCollection(this);

                return _filteredInDataItems;
            }
        }

        /// <summary>
        /// Returns null when the collection was never requested, so callers can update it without
        /// allocating one.
        /// </summary>
        internal FilteredDataItemsCollection FilteredInDataItemsIfAllocated
        {
            get { return _filteredInDataItems; }
        }

        #endregion //FilteredInDataItems
    
        #region Groups

        /// <summary>
        /// Gets the collection of <see cref="GroupByRecord"/> objects managed by this <see cref="RecordManager"/> which are displayed in a grouped view; read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupByRecordCollection Groups
        {
            get
            {
                // Lets the root manager pull its data source from the presenter before the
                // collection is handed out.
                this.VerifyRootDataSource();

                if (_groups == null)
                {
                    // Created with the current field layout, which may still be null; the next
                    // branch catches up once a layout is assigned.
                    _groups = new GroupByRecordCollection(this.ParentRecord, this, _fieldLayout);
                }
                else if (_fieldLayout != null && _fieldLayout != _groups.FieldLayout)
                {
                    // Keeps an existing collection in step when the manager's field layout changed
                    // after the collection was created.
                    _groups.InitializeFieldLayout(_fieldLayout);
                }

                return _groups;
            }
        }

        #endregion //Groups

        #region HasGroups

        /// <summary>
        /// Returns true if the current collection of records are in a group-by view; read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasGroups
        {
            // An allocated but empty group collection does not count, so Current and
            // ViewableRecords fall back to the sorted records.
            get { return _groups != null && _groups.Count > 0; }
        }

        #endregion // HasGroups

        #region Field

        /// <summary>
        /// Gets the <see cref="Field"/> which defined the records of this manager; read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Field Field
		{
			get
			{
				return _field;
			}
		}

		#endregion //Field
	
		#region HasMultipleFieldLayouts

		/// <summary>
		/// Gets a value indicating whether the data records are associated with more than one <see cref="FieldLayout"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasMultipleFieldLayouts
        {
            get
            {
                return _hasMultipleFieldLayouts;
            }
        } 

		#endregion //HasMultipleFieldLayouts

		#region IsSorted

		/// <summary>
		/// Returns a value indicating whether the <see cref="Sorted"/> records are currently sorted.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSorted
		{
			get 
			{
                return _isSorted; 
			}
        }

		#endregion //IsSorted

		#region ParentRecord

		/// <summary>
		/// Returns the <see cref="ExpandableFieldRecord"/> which produced the records managed by this <see cref="RecordManager"/>; read-only.
		/// </summary>
		/// <remarks>
		/// <para class="body">Returns null for the root record manager.</para>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExpandableFieldRecord ParentRecord
		{
			get
			{
				return _parentRecord;
			}
		}

		#endregion //ParentRecord

		#region ParentDataRecord

		/// <summary>
		/// Returns the <see cref="DataRecord"/> object from which the records managed in this <see cref="RecordManager"/> were produced; read-only.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataRecord ParentDataRecord
		{
			get
			{
				// Delegates to the expandable field record, so the root manager returns null.
				if ( null != _parentRecord )
					return _parentRecord.ParentDataRecord;

				return null;
			}
		}

		#endregion //ParentDataRecord

        #region RecordFilters

        /// <summary>
        /// Gets the collection of <see cref="RecordFilter"/> instances used to filter the records; read-only.
        /// </summary>
        [Bindable(true)]
        public RecordFilterCollection RecordFilters
        {
            get
            {
                // Created on first access and kept. ShouldSerializeRecordFilters and
                // ResetRecordFilters only look at an allocated instance.
                if (_recordFilters == null)
                    _recordFilters = new RecordFilterCollection(this);
                return _recordFilters;
            }
        }

        /// <summary>
        /// Gets the instance of the <see cref="RecordFilterCollection"/> if it has been created.
        /// </summary>
        internal RecordFilterCollection RecordFiltersIfAllocated
        {
            get { return _recordFilters; }
        }

        /// <summary>
        /// Returns true if the property value has been changed from its default.
        /// </summary>
        /// <returns>True if the <see cref="RecordFilters"/> property should be serialized.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeRecordFilters()
        {
            RecordFilterCollection coll = _recordFilters;
            // A collection that was never created counts as default and is not serialized.
            return coll != null && coll.ShouldSerialize();
        }

        /// <summary>
        /// Resets the <see cref="RecordFilters"/> to its default value (i.e. empty collection).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetRecordFilters()
        {
            RecordFilterCollection coll = _recordFilters;
            // Clears the existing collection rather than discarding it, and does nothing if none
            // was created.
            if (coll != null)
                coll.Clear();
        }

        #endregion // RecordFilters

        #region Sorted

        /// <summary>
        /// Gets the collection containing the sorted <see cref="DataRecord"/> objects; read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRecordCollection Sorted
        {
            get
            {
                // The root manager may not have received its data source yet; this asks the
                // presenter for it before the records are returned.
                this.VerifyRootDataSource();
                return _sortedRecords;
            }
        }

        #endregion //Sorted

        #region SourceItems

		/// <summary>
		/// Gets the current underlying data source.
		/// </summary>
		public IEnumerable SourceItems
		{
			get { return _sourceItems; }
		}
		#endregion
	
        #region Unsorted

        /// <summary>
        /// Gets the collection which contains all of the <see cref="DataRecord"/> objects in the order of the data source; read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<DataRecord> Unsorted
        {
            get
            {
                // Same lazy data source check as Sorted, since the unsorted records stay empty
                // until a source is set.
                this.VerifyRootDataSource();
                return _unsortedRecords;
            }
        }

        #endregion //Unsorted

        #endregion // Public Properties

        #region Internal Properties

        #region AssociatedRecordManager

        internal RecordManager AssociatedRecordManager
        {
            get
            {
                // Only export controls have an associated manager; any other presenter gets null.
                var dp = _dataPresenter as DataPresenterExportControlBase;

                if (dp == null)
                    return null;

                // A new report version invalidates the cached partner so it is resolved again
                // below.
                if (dp.ReportVersion != _reportVersion)
                {
                    _reportVersion = dp.ReportVersion;
                    _associatedRecordManager = null;
                }

                if (_associatedRecordManager == null)
                {
                    // The root manager pairs with the source presenter's root manager; a child
                    // manager pairs through its parent record's associated record.
                    if (this._parentRecord == null)
                        _associatedRecordManager = dp.SourceDataPresenter.RecordManager;
                    else
                    {
                        var parentDataRecord = this._parentRecord.GetAssociatedRecord() as ExpandableFieldRecord;

                        // The partner parent is not an expandable field record, so null is
                        // returned without caching anything.
                        if (parentDataRecord == null)
                            return null;

                        // ChildRecordManagerIfNeeded may itself return null, in which case the
                        // lookup runs again on the next call.
                        _associatedRecordManager = parentDataRecord.ChildRecordManagerIfNeeded;
                    }
                }

                return _associatedRecordManager;
            }
        }

        #endregion //AssociatedRecordManager

        #region FieldAutoSizeVersion

        internal int FieldAutoSizeVersion
        {
            get { return _fieldAutoSizeVersion; }
            set { _fieldAutoSizeVersion = value; }
        }

        #endregion //FieldAutoSizeVersion

        #region BeginUpdateInfo

        internal BeginUpdateInformation BeginUpdateInfo
        {
            get { return _beginUpdateInfo; }
        }

        #endregion //BeginUpdateInfo

        #region BindingList
        internal IBindingList BindingList
        {
            get 
			{ 
				return _bindingList; 
			}
		} 
        #endregion

        #region CanGetPropertiesFromDataSourceWithoutItems

        /// <summary>
        /// Indicates whether the property information can be obtained from the data source
        /// without any data items, e.g. because the source is strongly typed or implements ITypedList.
        /// </summary>
        internal bool CanGetPropertiesFromDataSourceWithoutItems
        {
            get { return _canGetPropertiesFromDataSourceWithoutItems; }
        }

        #endregion //CanGetPropertiesFromDataSourceWithoutItems

        #region CurrentAddRecordInternal

        internal DataRecord CurrentAddRecordInternal
        {
            get { return _currentAddRecord; }
        }

        #endregion //CurrentAddRecordInternal

        #region CurrentInternal

        internal RecordCollectionBase CurrentInternal
        {
            get
            {
                // Same choice as Current, but it reads the fields directly so the root manager
                // does not try to fetch its data source.
                if ( this.HasGroups )
                    return this.GroupsInternal;
                else
                    return this.SortedInternal;
            }
        }

        #endregion //CurrentInternal

        #region DataSource

		internal IEnumerable DataSource
		{
			get
			{
				return _sourceItems;
			}
			set
			{
				// An assignment counts as a change when either the object or the item source
				// behind it differs. The first assignment posts a delayed reset; later ones
				// rebuild the records synchronously.
				if ( value != _sourceItems
                     || Infragistics.Windows.Internal.DataBindingUtilities.GetUnderlyingItemSource(value) != _underlyingSourceItems )
					this.SetDataSource( value, false == _hasSourceBeenSetAtLeastOnce );
			}
		} 

        /// <summary>
        /// Order matters here: currency events leave the old view before the fields change, the
        /// list is resolved only after the new view is known, and the reset runs last, against the
        /// new list.
        /// </summary>
        private void SetDataSource(IEnumerable currentValue, bool postReset)
        {
            IEnumerable oldSourceItems = _sourceItems;

            // A child manager receiving its first source is flagged, so the VerifySort that
            // follows does not bump the layout's sort operation version.
            if (oldSourceItems == null && currentValue != null && _parentRecord != null)
                _isInitializingDataSource = true;

            // Only the root manager listens to currency events, so only it has to unsubscribe.
            if (_collectionView != null && _parentRecord == null)
                this.UnwireCollectionViewEvents();

            // The add record belongs to the old source and is dropped before anything is rebound.
            this.ClearAddRecordOnDataSourceChange();

            // Reset notifications from the new source are deferred until the reset triggered below
            // has run.
            _firstResetProcessed = false;
            _sourceItems = currentValue;

            if (_sourceItems is IListSource)
                _sourceItems = ((IListSource)_sourceItems).GetList();

            // Taken from the value as assigned rather than from the list extracted from an
            // IListSource.
            _underlyingSourceItems = Infragistics.Windows.Internal.DataBindingUtilities.GetUnderlyingItemSource(currentValue);
            _hasSourceBeenSetAtLeastOnce = true;

            // A factory source is replaced by its default view from CollectionViewSource, the view
            // shared by every binding to that collection.
            if (currentValue is ICollectionViewFactory)
                _collectionView = CollectionViewSource.GetDefaultView(currentValue);
            else
                _collectionView = currentValue as ICollectionView;

            if (_collectionView != null && _parentRecord == null)
                this.WireCollectionViewEvents();

            // Picks the list, binding list, editable view, wrapper and notification source and
            // rehooks events; it relies on _collectionView and _underlyingSourceItems being set
            // above.
            this.VerifyListSourceToUse();

            // Special records, such as the add record and fixed records, must be recomputed for
            // the new source.
            if (this.ViewableRecords != null)
                this.ViewableRecords.DirtySpecialRecords(false);

            if (postReset)
                this.PostDelayedReset();
            else
                this.OnSourceCollectionReset();

            // Only the root manager scrolls back to the top, and only when it replaced an earlier
            // non-null source.
            if (oldSourceItems != null && oldSourceItems != _sourceItems && _parentRecord == null)
                ((IViewPanelInfo)_dataPresenter).OverallScrollPosition = 0;
        }
        #endregion

        #region DataSourceRaisesCellValueChangeEvents

        internal bool DataSourceRaisesCellValueChangeEvents
        {
            get { return _dataSourceRaisesCellValueChangeEvents; }
        }

        #endregion //DataSourceRaisesCellValueChangeEvents

        #region EditableCollectionView

        internal EditableCollectionViewProxy EditableCollectionView
        {
            get { return _editableCollectionView; }
        }

        #endregion //EditableCollectionView

        #region FieldLayout

        internal FieldLayout FieldLayout
        {
            get { return _fieldLayout; }
        }

        #endregion //FieldLayout

        #region GetEditableCollectionViewProxy

        /// <summary>
        /// Returns an editable proxy only when the source is a CollectionView whose runtime type
        /// implements the editable view interface; any other source yields null.
        /// </summary>
        internal static EditableCollectionViewProxy GetEditableCollectionViewProxy(object source, EditableCollectionViewProxy existingProxy)
        {
            CollectionView view = source as CollectionView;

            if (view == null)
                return null;

            // The interface type is looked up at run time; a null type means the editable view
            // interface is not available, so no proxy is made.
            if (EditableCollectionViewProxy.IEditableCollectionViewType == null)
                return null;

            if (!EditableCollectionViewProxy.IEditableCollectionViewType.IsAssignableFrom(source.GetType()))
                return null;

            // The existing proxy is reused when it already wraps this view, so
            // VerifyListSourceToUse can detect "nothing changed" by reference comparison.
            if (existingProxy != null && existingProxy.View == view)
                return existingProxy;

            return new EditableCollectionViewProxy(view);
        }

        #endregion //GetEditableCollectionViewProxy

        #region GroupsInternal

        internal GroupByRecordCollection GroupsInternal
        {
            get { return _groups; }
        }

        #endregion //GroupsInternal

        #region IsAddRecordOnTop

        internal bool IsAddRecordOnTop
        {
            get
            {
                // Both on-top locations count, fixed or not; any other location, including
                // Default, gives false.
                switch (this.AddNewRecordLocation)
                {
                    case AddNewRecordLocation.OnTop:
                    case AddNewRecordLocation.OnTopFixed:
                        return true;
                }

                return false;
            }
        }

        #endregion // IsAddRecordOnTop

        #region IsInActiveRecordChain

        internal bool IsInActiveRecordChain
        {
            get
            {
                // A non-data active record, such as a group-by record, is replaced by the data
                // record it belongs to before the walk up starts.
                Record active = this.DataPresenter.ActiveRecord;
                DataRecord dr = null != active ? (active.RecordType == RecordType.DataRecord ? active as DataRecord : active.ParentDataRecord) : null;

                // Walks from the active data record up through its ancestors and returns true as
                // soon as one of them belongs to this manager; false when none does or nothing is
                // active.
                while (null != dr)
                {
                    if (dr.RecordManager == this)
                        return true;

                    dr = dr.ParentDataRecord;
                }

                return false;
            }
        }

        #endregion // IsInActiveRecordChain

        #region IsInReset

        /// <summary>
        /// Indicates whether a reset of the records is being processed.
        /// </summary>
        internal bool IsInReset
        {
            get
            {
                return _isInReset;
            }
        }

        #endregion //IsInReset

        #region IsCurrentAddRecordAllocated

        internal bool IsCurrentAddRecordAllocated
        {
            get { return null != _currentAddRecord; }
        }

        #endregion //IsCurrentAddRecordAllocated

        #region IsCollectionView

        internal bool IsCollectionView
        {
            get { return _collectionView != null; }
        }

        #endregion //IsCollectionView

        #region IsInVerifySort

        internal bool IsInVerifySort
        {
            // Guards VerifySort against reentry: a nested call made while sorting returns false at
            // once.
            get;
            private set;
        }

        #endregion //IsInVerifySort

        #region IsObservable

        internal bool IsObservable
        {
            // True when either collection change or binding list change notifications are hooked,
            // so the records can follow the source without a manual refresh.
            get { return _notifyCollectionChangedHooked != null || _bindingList != null; }
        }

        #endregion //IsObservable

        #region IsRootManager
		internal bool IsRootManager
		{
			get { return null == _parentRecord; }
		} 
        #endregion

        #region IsUpdating

        internal bool IsUpdating
        {
            // BeginUpdateInfo exists only between the outer BeginUpdate and its EndUpdate.
            get { return BeginUpdateInfo != null; }
        }

        #endregion //IsUpdating

        #region List
        internal IList List
        {
            get 
			{ 
				return _list; 
			}
        } 
        #endregion

        #region NestingDepth

        internal int NestingDepth
        {
            get { return _nestingDepth; }
        }

        #endregion //NestingDepth

        #region RecordFiltersResolved

        /// <summary>
        /// Used internally for resolving the filters.
        /// </summary>
        internal ResolvedRecordFilterCollection RecordFiltersResolved
        {
            get
            {
                // Created on first use; InitializeFieldLayout informs an existing instance
                // whenever a new layout is assigned.
                if (_recordFiltersResolved == null)
                    _recordFiltersResolved = new ResolvedRecordFilterCollection(this);

                return _recordFiltersResolved;
            }
        }

        internal ResolvedRecordFilterCollection RecordFiltersResolvedIfAllocated
        {
            get { return _recordFiltersResolved; }
        }

        #endregion //RecordFiltersResolved

        #region ScrollCountVersion

        internal int ScrollCountVersion
        {
            get 
            {
                DataPresenterBase dp = this.DataPresenter;

                // Adding both counters makes the value change when either side bumps. Example: an
                // own counter of 3 and a presenter counter of 5 give 8; a bump on either side
                // gives 9.
                return _scrollCountVersion + (dp != null ? dp._cachedScrollCountRecalcVersion : 0);
            }
        }

        #endregion //ScrollCountVersion

        #region SortedInternal

        internal DataRecordCollection SortedInternal
        {
            get { return _sortedRecords; }
        }

        #endregion //SortedInternal

        #region UnderlyingDataVersion

        internal int UnderlyingDataVersion
        {
            get { return _underlyingDataVersion; }
        }

        #endregion //UnderlyingDataVersion

        #region UnsortedInternalVerify
        internal DataRecordCollection UnsortedInternalVerify
        {
            get
            {
                // Unlike SortedInternal, this runs the root data source check before returning the
                // unsorted records.
                this.VerifyRootDataSource();
                return _unsortedRecords;
            }
        } 
        #endregion

        #region ViewableRecords
        internal ViewableRecordCollection ViewableRecords
        {
            get
            {
                // Follows grouping: the group collection's viewable records when groups exist,
                // else the sorted records' own. Going through the Groups getter may fetch the root
                // data source.
                return this.HasGroups ? this.Groups.ViewableRecords : _sortedRecords.ViewableRecords;
            }
        }
        #endregion // ViewableRecords

        #endregion // Internal Properties

        #region Private Properties

        #region ActiveDataRecordUnsortedIndex

        private int ActiveDataRecordUnsortedIndex
        {
            get
            {
                // For the root manager the active record's top-level data record is looked up
                // directly.
                if (this._parentRecord == null)
                    return this.RootActiveDataRecordUnsortedIndex;

                Record active = _dataPresenter.ActiveRecord;
                // A non-data active record is replaced by its parent data record, as in
                // IsInActiveRecordChain.
                DataRecord dr = null != active ? (active.RecordType == RecordType.DataRecord ? active as DataRecord : active.ParentDataRecord) : null;

                // Climbs until reaching the data record whose parent is this manager's parent
                // record, which is this level's record in the active chain.
                while (null != dr && dr.ParentRecord != this._parentRecord)
                {
                    dr = dr.ParentDataRecord;
                }

                // The active record is not below this manager's parent record, so it has no
                // position here.
                if (dr == null)
                    return -1;

                // The unsorted records aren't rebuilt until the pending reset is processed.
                if (_resetOperationPending != null)
                    this.OnSourceCollectionReset();

                // IndexOf on the unsorted records gives the position in data source order, which
                // is what the view's CurrentPosition is compared with.
                return _unsortedRecords.IndexOf(dr);
            }
        }

        #endregion //ActiveDataRecordUnsortedIndex

        #region CollectionViewCurrentPosition

        private int CollectionViewCurrentPosition
        {
            get
            {
                // The wrapper is preferred so the position comes from the same object that moves
                // the current item.
                if (_collectionViewWrapper != null)
                    return _collectionViewWrapper.CurrentPosition;

                // -1 means there is no view, which callers treat like a view with no current item.
                return _collectionView != null ? _collectionView.CurrentPosition : -1;
            }
        }

        #endregion //CollectionViewCurrentPosition

        #region IsInSyncWithCurrentPosition

        /// <summary>
        /// Answers whether the view's current position and the active record already agree. It is
        /// false whenever synchronization is off or impossible, and a pending reset is processed
        /// first so the positions are compared against rebuilt records.
        /// </summary>
        private bool IsInSyncWithCurrentPosition
        {
            get
            {
                if (this._dataPresenter == null ||
                    null == _collectionView ||
                    false == ((FrameworkElement)this._dataPresenter).IsInitialized ||
					!this._dataPresenter.IsSynchronizedWithCurrentItem)
                    return false;

                if (_resetOperationPending != null)
                    this.OnSourceCollectionReset();

                // Despite its name, this holds the active record's index in the unsorted records,
                // or -1.
                int indexInSortedOrder = this.ActiveDataRecordUnsortedIndex;
                int collectionViewIndex = this.CollectionViewCurrentPosition;

                // A position before the first item or one past the last counts as no current item.
                // Example: with 5 records, positions -1 and 5 both count as none, while 4 is the
                // last record.
                bool currentIsNull = collectionViewIndex < 0 || collectionViewIndex == _unsortedRecords.Count;
                
                // With no active record here, the two agree only when the view has no current item
                // either.
                if (indexInSortedOrder < 0)
                    return currentIsNull;

                // With an active record, a missing current item still counts as in sync when an
                // add record is allocated and reports IsAddRecord; otherwise both positions must
                // be equal.
                return currentIsNull
                    ? indexInSortedOrder < 0 || _currentAddRecord != null && _currentAddRecord.IsAddRecord
                    : collectionViewIndex == indexInSortedOrder
                    ;
            }
        } 

        #endregion //IsInSyncWithCurrentPosition

        #region IsResetPending

        internal bool IsResetPending
        {
            get { return null != _resetOperationPending; }
        }

        #endregion // IsResetPending

        #region RecordsInsertedAtTop

        private List<DataRecord> RecordsInsertedAtTop
        {
            get
            {
                // The records the viewable collection tracks as inserted at the top; AddNew and
                // the move handler read this list.
                return this.ViewableRecords.RecordsInsertedAtTop;
            }
        }

        #endregion //RecordsInsertedAtTop

        #region RootActiveDataRecordUnsortedIndex

        private int RootActiveDataRecordUnsortedIndex
        {
            get
            {
                Record curr = _dataPresenter.ActiveRecord;
                // The top-level data record, so an active child or group-by record still maps to
                // the root-level record that contains it.
                DataRecord dr = null != curr ? curr.TopLevelDataRecord : null;

                // The unsorted records aren't rebuilt until the pending reset is processed.
                if (_resetOperationPending != null)
                    this.OnSourceCollectionReset();

                // Checked after the pending reset, so the reset runs even when nothing is active.
                if (null == dr)
                    return -1;

                return _unsortedRecords.IndexOf(dr);
            }
        } 

        #endregion //RootActiveDataRecordUnsortedIndex

        #region TreatUpdatesAsResets

        private bool TreatUpdatesAsResets
        {
            get 
			{
				// A view without an indexable list cannot map notification indexes to records, so
				// add, remove, move and replace notifications lead to a full reset instead.
				if (_collectionView != null && _list == null)
					return true;

                return false;
            }
        } 
        #endregion

        #endregion // Private Properties
        
        #region Public Methods
		
		#region CommitAddRecord

		/// <summary>
		/// Applies the record to the underlying data source.
		/// </summary>
        /// <seealso cref="CurrentAddRecord"/>
		public void CommitAddRecord()
		{
            // Reading CurrentAddRecord may create the template; it is null when adding is not
            // possible, and then nothing happens.
            DataRecord record = this.CurrentAddRecord;

            if (null != record)
            {
                // Only the add record template can have pending edited values.
                if (record.IsAddRecordTemplate)
                    record.OnEditValueChanged(true);

                // Update hands the record to the record's own commit logic, which writes it to the
                // data source.
                record.Update();
            }
		}

		#endregion CommitAddRecord	
            
		#region GetFilteredInDataRecords

		/// <summary>
		/// Gets the data records which are filtered in.
		/// </summary>
		/// <returns>Collection of DataRecords.</returns>
		public IEnumerable<DataRecord> GetFilteredInDataRecords( )
		{
			// A record must be visible and also pass the record filters. The criteria are applied
			// to the sorted records, so the result follows display order.
			GridUtilities.IMeetsCriteria meetsCriteria = new GridUtilities.MeetsCriteriaChain(
				new GridUtilities.MeetsCriteria_RecordVisible( ),
				new GridUtilities.MeetsCriteria_FilteredInRecords( ), false );

			return GridUtilities.Filter<DataRecord>( (IEnumerable<DataRecord>)this.Sorted, meetsCriteria );						
		}

		#endregion // GetFilteredInDataRecords

		#region GetFilteredOutDataRecords

		/// <summary>
		/// Gets the data records which are filtered out.
		/// </summary>
		/// <returns>Collection of DataRecords.</returns>
		public IEnumerable<DataRecord> GetFilteredOutDataRecords( )
		{
			// Only the filter criterion is inverted; visibility is not checked, so hidden records
			// that fail the filters are returned too.
			GridUtilities.IMeetsCriteria meetsCriteria = new GridUtilities.MeetsCriteria_FilteredInRecords( );
			meetsCriteria = new GridUtilities.MeetsCriteriaComplement( meetsCriteria );

			return GridUtilities.Filter<DataRecord>( (IEnumerable<DataRecord>)this.Sorted, meetsCriteria );						
		}

		#endregion // GetFilteredOutDataRecords	
    
		#region ResetDataValueHistory

		/// <summary>
		/// Resets the data value history of the records managed by this record manager.
		/// </summary>
		/// <param name="recursive">Indicates whether to reset history for all sub levels or just the current level which this record manager represents.</param>
		public void ResetDataValueHistory( bool recursive )
		{
			// Only records that have been created are reset; slots never materialized have no
			// history.
			foreach ( DataRecord dr in _unsortedRecords.SparseArray.NonNullItems )
			{
				dr.ResetDataValueHistory( recursive );
			}
		}
		#endregion
        
        #endregion // Public Methods

        #region Internal Methods

        #region AccessAllRecords
        internal void AccessAllRecords( bool recursive )
        {
            // A pending reset is processed first so the loop walks the current source items rather
            // than records of an older state.
            if ( this.IsResetPending )
                this.OnSourceCollectionReset( );

            // Goes through the Unsorted property so the root manager fetches its data source if
            // needed.
            int unsortedCount = this.Unsorted.Count;

            for ( int i = 0; i < unsortedCount; i++ )
            {
                DataRecord dataRecord = _unsortedRecords[ i ];

                // Slots that still hold no record are skipped.
                if ( dataRecord == null )
                    continue;

                // Descends only when the layout has expandable fields that are not collapsed, so
                // leaf levels are not expanded for nothing.
                if ( recursive &&
                     dataRecord.FieldLayout.Fields.NotCollapsedExpandableFieldsCount > 0 )
                {
                    ExpandableFieldRecordCollection children = dataRecord.ChildRecords;

                    if ( null != children )
                    {
                        int count = children.Count;

                        for ( int j = 0; j < count; j++ )
                        {
                            ExpandableFieldRecord efr = children[ j ];

                            if ( null != efr )
                            {
                                // ChildRecordManagerIfNeeded can return null, and such children
                                // are skipped.
                                RecordManager rm = efr.ChildRecordManagerIfNeeded;

                                if ( null != rm )
                                    rm.AccessAllRecords( true );
                            }
                        }
                    }
                }
            }
        }
        #endregion // AccessAllRecords

		#region AddNew

		internal object AddNew()
        {
			// An offset of 0 appends the new record after the other records inserted at the top.
			return this.AddNew( 0 );
		}

        /// <summary>
        /// Adds an item through the editable view, the binding list or a plain list, in that
        /// priority, and returns the new data item or null. The add record reaches the notification
        /// handlers through _inAddNew and _newRecordOnTopOffset, which the finally block resets.
        /// </summary>
        internal object AddNew(int recordOnTopOffset)
        {
            IBindingList bindingList = this.BindingList;

            // With an editable view nothing is checked here; the view's own AddNew decides.
            if (_editableCollectionView == null)
            {
                if (bindingList != null)
                {
                    // A binding list is checked only through AllowNew, so an empty list whose item
                    // type cannot be resolved still goes ahead here.
                    if (bindingList.AllowNew == false)
                        return null;
                }
                else
                {
                    if (!this.DataSourceAllowsAddNew)
                        return null;
                }
            }

            // Notifications raised synchronously by the source during the add see this flag and
            // reuse the current add record for the new item.
            _inAddNew = true;

            try
            {
                // Fetching the add record first makes sure the template exists before the source
                // raises its Add notification.
                DataRecord record = this.CurrentAddRecord;

                bool isAddOnTop = this.IsAddRecordOnTop;
                int offset = 0;
                List<DataRecord> insertedOnTopRecords = null;

                if (isAddOnTop)
                {
                    insertedOnTopRecords = this.RecordsInsertedAtTop;
                    // The offset is clamped to the number of records already inserted at the top.
                    // Example: with 3 such records an offset of 5 becomes 3 and an offset of -2
                    // becomes 0.
                    offset = Math.Max(0, Math.Min(insertedOnTopRecords.Count, recordOnTopOffset));
                }

                // Kept in a field because OnSourceCollectionAddOrRemove, reached from the source's
                // notification, is what inserts the record into the sorted order.
                _newRecordOnTopOffset = offset;

                object value;

                if (_editableCollectionView != null)
                {
                    value =_editableCollectionView.AddNew();
                }
                else if (bindingList != null)
                {
                    value = bindingList.AddNew();
                }
                else
                {
                    try
                    {
                        // Plain list path: the item is created through the public parameterless
                        // constructor that VerifyListSourceToUse found for the item type.
                        value = Activator.CreateInstance(_typeWithPublicCtor);
                    }
                    catch (Exception ex)
                    {
                        this._dataPresenter.RaiseDataError((DataRecord)null, this._parentRecord != null ? this._parentRecord.Field : null, ex, DataErrorOperation.RecordAdd, DataPresenterBase.GetString("DataErrorUnableToCreateInstance", _typeWithPublicCtor, ex.InnerException));
                        // The failure is reported as a data error and null is returned; the
                        // finally block still clears the add state.
                        return null;
                    }

                    // IList.Add returns the index the item was placed at, which the synthesized
                    // notification below uses.
                    int index = _list.Add(value);

                    // When the list did not notify, the unsorted records lag one behind and an Add
                    // notification is synthesized. Example: 4 records and a list now holding 5
                    // lead to an Add at the returned index; if the list already notified, both
                    // counts are 5 and nothing is done.
                    if (_list.Count > _unsortedRecords.Count)
                    {
                        this.OnSourceCollectionAddOrRemove(
                            new NotifyCollectionChangedEventArgs(
                                NotifyCollectionChangedAction.Add,
                                (IList)new List<object>() { value },
                                index));
                    }
                }

                // if the add was placed at top, keep track of it with the other records inserted at the top.
                if (this.IsAddRecordOnTop)
                {
                    insertedOnTopRecords = this.RecordsInsertedAtTop;

                    // An offset of 0 appends to the on-top list; otherwise the offset counts back
                    // from its end.
                    if (recordOnTopOffset == 0)
                        insertedOnTopRecords.Add(record);
                    else
                    {
                        // Example: with 4 records on top, an offset of 1 gives index 3, just
                        // before the last one; an offset of 10 gives max(0, min(4, -6)) = 0. This
                        // uses the argument, not the clamped offset.
                        int insertIndex = Math.Max(0, Math.Min(insertedOnTopRecords.Count, insertedOnTopRecords.Count - recordOnTopOffset));
                        insertedOnTopRecords.Insert(insertIndex, record);
                    }
                }
                
                return value;
            }
            finally
            {
                // Cleared even when the add throws, so later notifications are not treated as part
                // of an add.
                _newRecordOnTopOffset = 0;
                _inAddNew = false;
            }
        } 

		#endregion //AddNew
	
		#region AddNewRecordLocation
        
        internal AddNewRecordLocation AddNewRecordLocation
        {
            get
            {
                // Each check below returns Default as soon as adding cannot apply, so callers only
                // need to compare with Default.
                if ( false == this.DataSourceAllowsAddNew )
                    return AddNewRecordLocation.Default;

                var dp = this.DataPresenter;

                if ( null == dp )
                    return AddNewRecordLocation.Default;

                var view = dp.CurrentViewInternal;

                if ( null == view || false == view.IsAddNewRecordSupported )
                    return AddNewRecordLocation.Default;

                // disable add records if there are groups.
                if ( this.HasGroups )
                    return AddNewRecordLocation.Default;

                // Sorting by group-by fields disables the add record even before any group record
                // exists.
                if ( null != _fieldLayout && _fieldLayout.HasGroupBySortFields )
                    return AddNewRecordLocation.Default;

                // make sure the field layout information has been initialized
                if ( null == _fieldLayout )
                {
                    // Without a layout yet, the default layout for the source items is assigned
                    // and its fields initialized, so the layout's add settings can be read on an
                    // empty source.
                    RecordCollectionBase parentRecords = null != _parentRecord ? _parentRecord.ChildRecords : null;
                    this.InitializeFieldLayout( dp.FieldLayouts.GetDefaultLayoutForItem( null, _sourceItems, parentRecords ) );

                    if ( null != _fieldLayout && false == _fieldLayout.AreFieldsInitialized )
                        _fieldLayout.InitializeFields( null, _sourceItems, parentRecords );
                }

                if ( null != _fieldLayout && _fieldLayout.AllowAddNewResolved )
                {
                    var location = _fieldLayout.AddNewRecordLocationResolved;

                    // Views without fixed record support get the non-fixed location on the same
                    // side. Example: OnTopFixed becomes OnTop and OnBottomFixed becomes OnBottom.
                    if ( false == view.IsFixedRecordsSupported )
                    {
                        if ( location == AddNewRecordLocation.OnTopFixed )
                            location = AddNewRecordLocation.OnTop;
                        else if ( location == AddNewRecordLocation.OnBottomFixed )
                            location = AddNewRecordLocation.OnBottom;
                    }

                    return location;
                }

                return AddNewRecordLocation.Default;
            }
        }
        #endregion

        #region BeginUpdate

        internal void BeginUpdate()
        {
            // The outermost call creates the information object; nested calls only raise the
            // count, so EndUpdate must be called once for every BeginUpdate.
            if (_beginUpdateInfo == null)
                _beginUpdateInfo = new BeginUpdateInformation(this);

            _beginUpdateInfo._beginUpdateCount++;
        }

        #endregion //BeginUpdate

        #region Clear

        internal void Clear()
        {
            // The public form raises change events and also clears the groups.
            this.Clear( true, true );
        }

        /// <summary>
        /// With notifyListeners false the sparse arrays are emptied directly, so no collection or
        /// property events fire; the reset uses that form and raises its events once at the end.
        /// With clearGroups false the groups stay for VerifySort to rebuild or drop.
        /// </summary>
        private void Clear( bool notifyListeners, bool clearGroups )
        {
            // On-top and fixed record caches refer to records being removed, so they are cleared
            // first.
            this.ClearCachedRecordsOnTop();
            this.ViewableRecords.ClearFixedRecords();

            // Empty collections are skipped so that no event is raised for a clear that changes
            // nothing.
            if ( _unsortedRecords.Count > 0 )
            {
                if ( notifyListeners )
                {
                    _unsortedRecords.Clear();
                    this.RaisePropertyChangedEvent( "Unsorted" );
                }
                else
                    _unsortedRecords.SparseArray.Clear();
            }

            if ( _sortedRecords != null && _sortedRecords.Count > 0 )
            {
                if ( notifyListeners )
                {
                    _sortedRecords.Clear();
                    this.RaisePropertyChangedEvent( "Sorted" );
                }
                else
                    _sortedRecords.SparseArray.Clear();
            }

            if ( clearGroups && null != _groups && _groups.Count > 0 )
            {
                if ( notifyListeners )
                {
                    _groups.Clear();
                    this.RaisePropertyChangedEvent( "Groups" );
                }
                else
                    _groups.SparseArray.Clear();
            }
        }

        #endregion //Clear

        #region CommitRecord

        internal bool CommitRecord(DataRecord record)
        {
            // Reset before the attempt, so it only becomes true again if the data changes after
            // this commit attempt.
            record.IsDataChangedSinceLastCommitAttempt = false;

            // Published for the duration of the commit so that a Move notification raised by the
            // source leaves this add record in its sorted place.
            _recordBeingCommitted = record;

            bool rcdIsAddRecord = record.IsAddRecord;

            try
            {
                if ( this._editableCollectionView != null )
                {
                    // The view is only asked to commit when its current add item or edit item is
                    // this record's data item; otherwise the view is left alone.
                    if ( _editableCollectionView.IsAddingNew
                        && GridUtilities.AreEqual( this.EditableCollectionView.CurrentAddItem, record.DataItem ) )
                    {
                        _editableCollectionView.CommitNew();
                    }
                    else if ( _editableCollectionView.IsEditingItem
                             && GridUtilities.AreEqual( _editableCollectionView.CurrentEditItem, record.DataItem ) )
                    {
                        _editableCollectionView.CommitEdit();
                    }
                }
                else
                {
                    IEditableObject editableObject = record.DataItem as IEditableObject;

                    if ( editableObject != null )
                    {
                        // EndEdit is called for an add record or after BeginEdit was called on the
                        // item, and not for an item that was not being edited.
                        if ( rcdIsAddRecord || record.WasBeginEditCalled )
                            editableObject.EndEdit();
                    }

                    // Let a list that implements ICancelAddNew know that the new item was committed.
                    if ( rcdIsAddRecord )
                    {
                        IList list = this.List;
                        ICancelAddNew cancel = list as ICancelAddNew;

                        if ( null != cancel )
                        {
                            int index = record.DataItemIndex;

                            // The index is checked against the list before EndNew, so a stale
                            // DataItemIndex is ignored.
                            if ( index >= 0 && index < list.Count )
                                cancel.EndNew( index );
                        }
                    }
                }

                // Returns true whenever no exception was thrown; exceptions from the source
                // propagate to the caller after _recordBeingCommitted is cleared.
                return true;
            }
            finally
            {
                _recordBeingCommitted = null;
            }
        }

        #endregion //CommitRecord

        #region ContainsFieldLayout

        internal bool ContainsFieldLayout(FieldLayout fl)
        {
            // Besides the current layout, any layout with a sort and group-by tracker counts,
            // which covers sources whose records use several layouts.
            if (_fieldLayout == fl)
                return true;

            return _sortGroupByVersionTrackers != null && _sortGroupByVersionTrackers.ContainsKey(fl);
        }

        #endregion //ContainsFieldLayout		
		
        #region DeleteRecord

        internal void DeleteRecord( DataRecord record )
        {
            // Nothing happens without a presenter or when the source refuses deletion.
            if ( null == this.DataPresenter || false == this.DataSourceAllowsDelete )
                return;

			// Make sure the record belongs to this record manager.
			if (record.ParentCollection.ParentRecordManager != this)
				return;

            // Exit edit mode before the record gets removed.
            Cell activeCell = DataPresenter.ActiveCell;
            // The active cell of this record leaves edit mode first, with both flags true, so no
            // editor stays open on a removed record.
            if ( null != activeCell && activeCell.Record == record && activeCell.IsInEditMode )
                activeCell.EndEditMode( true, true );

            try 
            {
                // Published so RemoveRecordHelper skips choosing a new active record; the finally
                // block clears it.
                _recordBeingDeleted = record;

                // Pending edits are canceled before the item is removed from the source.
                if ( record.IsDataChanged )
                    record.CancelUpdate( );

                // For an add record we just need to cancel the update.
                if ( record.IsAddRecord )
                    return;

                // Fast path: the record's stored index still points at its item, so it is removed
                // by index. Otherwise the item is searched with IndexOf, and -1 means it is no
                // longer in the list.
                int rcdDataItemIndex = record.DataItemIndex;
                if ( rcdDataItemIndex >= 0 && rcdDataItemIndex < _list.Count && GridUtilities.AreEqual( _list[rcdDataItemIndex], record.DataItem ) )
                    _list.RemoveAt( rcdDataItemIndex );
                else
                {
                    rcdDataItemIndex = -1;
                    if ( null != record.DataItem )
                    {
                        rcdDataItemIndex = _list.IndexOf( record.DataItem );
                        if ( rcdDataItemIndex >= 0 )
                            _list.RemoveAt( rcdDataItemIndex );
                    }
                }

                // If the list raised a Remove notification, the record was already removed and
                // marked deleted; otherwise it is removed here from the records.
                if ( rcdDataItemIndex >= 0 && false == record.IsDeleted )
                {
                    int unsortedIndex = _unsortedRecords.IndexOf( record );

                    if ( unsortedIndex >= 0 )
                        this.RemoveRecordHelper(unsortedIndex);
                }
            }
            catch ( Exception e )
            {
                // Any exception from the source is reported as a delete data error instead of
                // being rethrown.
                DataPresenter.RaiseDataError( record, (Field)null, e, DataErrorOperation.RecordDelete, 
                    DataPresenterBase.GetString( "DataErrorDeleteRecordUnableToDelete", e.Message ) );
            }
            finally
            {
                _recordBeingDeleted = null;
            }
        }

        #endregion //DeleteRecord

        #region DirtySummaryResults

        /// <summary>
        /// Marks summaries stale after a data change. With a record or collection, every summary
        /// collection from that collection up through its ancestors is dirtied asynchronously; with
        /// neither, the data version of the resolved layout's summary definitions is bumped
        /// instead.
        /// </summary>
        internal static void DirtySummaryResults(Record recordContext, Field fieldContext, RecordCollectionBase recordsContext, RecordManager recordManagerContext)
        {
            // A record alone is enough: its parent collection becomes the starting collection.
            if ( recordContext != null && recordsContext == null )
                recordsContext = recordContext.ParentCollection;

            // Dirty the summaries of the collection and all of its ancestor collections.
            if ( recordsContext != null )
            {
                RecordCollectionBase ancestorCollection = recordsContext;
                while ( ancestorCollection != null )
                {
                    SummaryResultCollection collection = ancestorCollection.SummaryResultsIfAllocated;
                    if ( collection != null )
						collection.DirtyAffectedSummariesAsync( fieldContext, recordsContext.FieldLayout );

                    Record parentRecord = ancestorCollection.ParentRecord;
                    // Moves up to the collection holding the parent record; the top collection has
                    // no parent record, which ends the loop.
                    ancestorCollection = parentRecord != null ? parentRecord.ParentCollection : null;
                }

                return;
            }

            // Only reached when no collection could be determined; the layout is then resolved
            // from whatever context was given.
            FieldLayout fieldLayout = GridUtilities.GetFieldLayout( recordContext, fieldContext, recordsContext, recordManagerContext );
            SummaryDefinitionCollection summaryDefinitions = fieldLayout != null ? fieldLayout.SummaryDefinitionsIfAllocated : null;
            if ( summaryDefinitions != null )
				summaryDefinitions.BumpDataVersion();
       }

        #endregion //DirtySummaryResults	
            
		#region DoesBindingListSupportAddNew

		// Evaluates both the AllowNew property of the binding list and whether
		// the item type can be obtained without any items.
		internal static bool DoesBindingListSupportAddNew(IBindingList bindingList, bool canGetPropertiesFromDataSourceWithoutItems)
		{
			if (bindingList != null)
			{
				// first check the binding list's AllowNew property
				if (bindingList.AllowNew == false)
					return false;

				// Example: a binding list with AllowNew true, no items and no way to read the item
				// type gives false; the same list with one item gives true.
				if (canGetPropertiesFromDataSourceWithoutItems)
					return true;

				// finally check to see if the binding list has any items
				return bindingList.Count > 0 ? true : false;
			}

			return false;
		}

		#endregion //DoesBindingListSupportAddNew

		#region EndUpdate

		internal void EndUpdate( bool dirtyScrollCount )
        {
            BeginUpdateInformation bui = _beginUpdateInfo;

            if (bui != null)
            {
                // A dirty request from any nested call is kept until the outermost EndUpdate.
                if ( dirtyScrollCount )
                    bui._dirtyScrollCount = true;

                bui._beginUpdateCount--;

                // Only the outermost call flushes; inner calls just decrement the count.
                if (0 == bui._beginUpdateCount)
                {
                    if (bui._dirtyScrollCount)
                    {
                        // Bumping the counter changes ScrollCountVersion, so cached scroll counts
                        // compare as stale.
                        _scrollCountVersion++;

                        // make sure we clear the cached scroll counts
                        ViewableRecordCollection vrc = this.ViewableRecords;
                        MainRecordSparseArray msa = vrc != null ? vrc.RecordCollectionSparseArray : null;

                        if (msa != null)
                            msa.DirtyScrollCount();
                    }

                    // Cleared before processing, so IsUpdating is already false while the deferred
                    // notifications are raised.
                    _beginUpdateInfo = null;
                    bui.ProcessPendingNotifications();
                }
            }
        }

        #endregion //EndUpdate

        #region GetAddRecordCellData

        internal object GetAddRecordCellData(Field field)
        {
            // Returns null when nothing was cached for the field, the same result as a cached null
            // value.
            if (_addRecordCellDataDictionary != null && _addRecordCellDataDictionary.Count > 0 && _addRecordCellDataDictionary.Contains(field))
                return _addRecordCellDataDictionary[field];

            return null;
        }

        #endregion //GetAddRecordCellData

        #region GetAssociatedRecordInternal

        /// <summary>
        /// For export controls, returns the source presenter's record that corresponds to the given
        /// record, or null. The map is built on first use by pairing unsorted records by position
        /// and then matching group-by records by value.
        /// </summary>
        internal Record GetAssociatedRecordInternal(Record record)
        {
            DataPresenterExportControlBase dp = this._dataPresenter as DataPresenterExportControlBase;

            if (dp == null)
                return null;

            // A new report version drops the map; _reportVersion itself is updated by the
            // AssociatedRecordManager getter called below.
            if (dp.ReportVersion != _reportVersion)
            {
                _associatedRecordMap = null;
            }

            if (_associatedRecordMap == null)
            {
                // Capacity is one and a half times the record count, leaving room for group-by
                // entries. Example: 100 records give 150.
                _associatedRecordMap = new Dictionary<Record, Record>((int)(_unsortedRecords.Count * 1.5));

                RecordManager associatedRecordManager = this.AssociatedRecordManager;

                // The empty map stays in place here, so later lookups find nothing until the
                // report version changes.
                if (associatedRecordManager == null)
                    return null;

                int count = _unsortedRecords.Count;

                // The partner's data source is refreshed first if it differs from what its
                // presenter holds.
                if (associatedRecordManager.DataSource != associatedRecordManager.DataPresenter.DataSourceInternal)
                    associatedRecordManager.DataPresenter.VerifyRecordManagerDataSource();

                if (associatedRecordManager.IsResetPending)
                    associatedRecordManager.OnSourceCollectionReset();

                // Records are paired by position only when both sides hold the same non-zero
                // count; otherwise the map stays empty.
                if (associatedRecordManager._unsortedRecords.Count == 0)
                    return null;

                if (count != associatedRecordManager._unsortedRecords.Count)
                    return null;

                for (int i = 0; i < count; i++)
                {
                    // Position i here is paired with position i there, which relies on both
                    // sources listing the same items in the same order.
                    _associatedRecordMap[_unsortedRecords[i]] = associatedRecordManager._unsortedRecords[i];
                }

                // Make sure both record managers are sorted so the group-by records can be matched.
                this.VerifySort();
                associatedRecordManager.VerifySort();

                // Group-by records are matched only when both sides are grouped.
                if (this.HasGroups && associatedRecordManager.HasGroups)
                    MapAssociatedGroupByRecords(this.Groups, associatedRecordManager.Groups);
            }

            Record ret;
            // A record not in the map yields null.
            _associatedRecordMap.TryGetValue(record, out ret);
            return ret;
        }

        #endregion //GetAssociatedRecordInternal
    
        #region InitializeAddRecordCellValuesFromCache

        internal void InitializeAddRecordCellValuesFromCache(DataRecord addRecord)
        {
            // Only the current add record receives cached values, and only when any were cached.
            if (_currentAddRecord == addRecord && _addRecordCellDataDictionary != null && _addRecordCellDataDictionary.Count > 0)
            {
                // Copy the entries since the dictionary may be modified below.
                List<DictionaryEntry> keyValueEntries = new List<DictionaryEntry>(_addRecordCellDataDictionary.Count);
                foreach (DictionaryEntry dictionaryEntry in _addRecordCellDataDictionary)
                {
                    keyValueEntries.Add(dictionaryEntry);
                }

                // Values are applied only to fields of the add record's own layout.
                FieldLayout addRecordFieldLayout = addRecord.FieldLayout;

                foreach (DictionaryEntry dictionaryEntry in keyValueEntries)
                {
                    Field field = dictionaryEntry.Key as Field;
                    FieldLayout fl = field != null ? field.Owner : null;

                    // Entries for another layout are skipped; they are dropped from the cache when
                    // the key is not a Field or its layout no longer belongs to the presenter.
                    if (fl == null || fl != addRecordFieldLayout)
                    {
                        if (fl == null || !this._dataPresenter.FieldLayouts.Contains(fl))
                            _addRecordCellDataDictionary.Remove(field);

                        continue;
                    }

                    // Each cached value is set on the add record with false as the last argument.
                    addRecord.SetCellValue(field, dictionaryEntry.Value, false);
                }
            }
        }

        #endregion //InitializeAddRecordCellValuesFromCache

		#region InsertRecord

		/// <summary>
		/// Inserts one record at its unsorted and sorted positions. With notifyListeners the
		/// collections raise their own events and Unsorted is announced; otherwise only the sparse
		/// arrays change.
		/// </summary>
		private void InsertRecord( int index, int sortedIndex, DataRecord record, bool notifyListeners )
		{
			if ( notifyListeners )
			{
				_unsortedRecords.InsertRecord( index, record );
				_sortedRecords.InsertRecord( sortedIndex, record );
				this.RaisePropertyChangedEvent( "Unsorted" );
			}
			else
			{
				_unsortedRecords.SparseArray.Insert( index, record );
				_sortedRecords.SparseArray.Insert( sortedIndex, record );
			}

			// When grouped, the record is also placed into the group it belongs to.
			if (null != _groups && _groups.Count > 0)
			{
				_groups.ViewableRecords.InsertDataRecordInGroupBySlot(record);
			}
		}

		#endregion // InsertRecord

        #region IsFixedRecord

        internal bool IsFixedRecord(Record record)
        {
            AddNewRecordLocation addLocation = this.AddNewRecordLocation;

            switch (addLocation)
            {
                case AddNewRecordLocation.OnTopFixed:
                case AddNewRecordLocation.OnBottomFixed:
                    // Only the add record can be fixed here, and only when the add location is one
                    // of the fixed ones.
                    return _currentAddRecord == record;
            }

            return false;
        }

        #endregion //IsFixedRecord

        #region OnCellValueChangeNotification

        internal void OnCellValueChangeNotification(DataRecord record, PropertyChangedEventArgs e)
        {
            // Treated as a non-reset notification, so one raised off the presenter's thread is
            // queued rather than processed at once.
            this.OnChangeNotification(record, e, false);
        }

        #endregion //OnCellValueChangeNotification	
    
        #region OnDataChanged

        /// <summary>
        /// Runs the follow-up work of a data change in order: summaries, filters, then field
        /// auto-sizing. Nothing happens when no layout can be resolved from the context.
        /// </summary>
        internal void OnDataChanged(DataChangeType dataChangeType, DataRecord recordContext, Field fieldContext)
        {
            FieldLayout fl = GridUtilities.GetFieldLayout(recordContext, fieldContext, (RecordCollectionBase)null, this);

            if (fl == null)
                return;

			DirtySummaryResults(recordContext, fieldContext, null, this);

            OnDataChanged_DirtyFiltersHelper(dataChangeType, fl, recordContext, fieldContext);

            fl.AutoSizeInfo.OnDataChanged(dataChangeType, recordContext, fieldContext, this);
        }

        internal void OnDataChanged_DirtyFiltersHelper(DataChangeType dataChangeType, FieldLayout fl, DataRecord recordContext, Field fieldContext)
        {
            // Works only when the resolved filters exist; without them there is no filter state to
            // dirty.
            ResolvedRecordFilterCollection filters = _recordFiltersResolved;

            if (filters != null)
            {
                bool dirtyFilters = false;

                if (dataChangeType == DataChangeType.Reset)
                {        
                    // A reset always invalidates every record's filter state.
                    dirtyFilters = true;                    
                }
                else if (fl.ReevaluateFiltersOnDataChangeResolved)
                {
                    if (dataChangeType == DataChangeType.CellDataChange ||
                        dataChangeType == DataChangeType.RecordDataChange)
                    {
                        DataPresenterBase dp = this.DataPresenter;
                        Record active = dp != null ? dp.ActiveRecordInternal : null;

                        // For the active record re-evaluation is postponed: the presenter
                        // remembers it as pending, and a different record that was pending before
                        // is dirtied now.
                        if (recordContext != null && active == recordContext)
                        {
                            // dirty the filter state of a previously pending record
                            Record pending = dp._activeRecordWithPendingDirtyFilterState;

                            if (pending != null && pending != active)
                                pending.DirtyFilterState();

                            // the active record's filter state is dirtied later
                            dp._activeRecordWithPendingDirtyFilterState = recordContext;
                        }
                        else
                        {
                            // Criteria that depend on values across records need a full
                            // re-evaluation; otherwise only the changed record's filter state is
                            // dirtied.
                            if (filters.DoesFilterCriteriaUseAllValues(fieldContext, recordContext))
                                dirtyFilters = true;

                            if (!dirtyFilters && recordContext != null)
                                recordContext.DirtyFilterState();
                        }
                    }
                    else if (DataChangeType.AddRecord == dataChangeType ||
                             DataChangeType.RemoveRecord == dataChangeType)
                    {
                        // Adding or removing a record only matters for criteria that depend on
                        // values across records.
                        if (filters.DoesFilterCriteriaUseAllValues(fieldContext, recordContext))
                            dirtyFilters = true;
                    }
                }

                // Bumping the version makes the filter state of all records stale at once.
                if (dirtyFilters)
                    filters.BumpVersion();
            }
        }

        #endregion //OnDataChanged

        #region OnDataItemRemoved

        /// <summary>
        /// Reconciles the records when a data item disappears from the list without a notification;
        /// when the list and the unsorted records hold the same count there is nothing to do.
        /// </summary>
        internal void OnDataItemRemoved(DataRecord rcd, object dataItem)
        {
            // If the data item was removed from the list without us being notified
            // then remove the record from the unsorted records as well.
            if (_list.Count != _unsortedRecords.Count)
            {
                int index = _unsortedRecords.SparseArray.IndexOf(rcd);

                // A record no longer among the unsorted records, index -1, is left alone.
                if (index >= 0)
                    this.RemoveAt(index);
            }
        } 

        #endregion //OnDataItemRemoved

        #region OnIsNestedDataDisplayEnabledChanged

        internal void OnIsNestedDataDisplayEnabledChanged()
        {
            // The add record is not part of the unsorted records, so it is notified separately.
            if (_currentAddRecord != null)
                _currentAddRecord.OnIsNestedDataDisplayEnabledChanged();

            if (_unsortedRecords.Count == 0)
                return;

            foreach (DataRecord record in _unsortedRecords.SparseArray.NonNullItems)
            {
                record.OnIsNestedDataDisplayEnabledChanged();
            }
        }

        #endregion //OnIsNestedDataDisplayEnabledChanged

        #region OnDelayedReset

        internal void OnDelayedReset()
        {
            // The dispatcher callback of PostDelayedReset. If a synchronous reset already ran, the
            // pending handle is clear and nothing happens.
            if (this.IsResetPending)
                this.OnSourceCollectionReset();
        }

        #endregion //OnDelayedReset

        #region OnSourceCollectionReset

        /// <summary>
        /// Rebuilds the unsorted and sorted records from the source, reusing records for items
        /// still present, then sorts, raises change events and resynchronizes the active record. It
        /// runs under the queue's lock, drops queued notifications and the pending reset, and
        /// batches viewable record notifications between BeginUpdate and EndUpdate.
        /// </summary>
        internal void OnSourceCollectionReset()
        {
            bool sortVerified = false;

            // Holding the queue's lock keeps other threads from queuing notifications against
            // records that are being rebuilt.
            lock (_asyncChangeList.SyncRoot)
            {
                _isInReset = true;
                DataPresenterBase dp = this.DataPresenter;

                try
                {
                    // Queued changes and a pending delayed reset are obsolete once the records are
                    // rebuilt; clearing the handle also makes IsResetPending false so reentrant
                    // callers do not start another reset.
                    _asyncChangePending = null;
                    _asyncChangeList.Clear();
                    _resetOperationPending = null;

                    // Without a source everything is cleared. The return skips the events after
                    // the lock, while the finally block still resets _isInReset.
                    if (_sourceItems == null)
                    {
                        this.Clear();
                        this.ClearCachedRecordsOnTop();
                        this.OnDataChanged(DataChangeType.Reset, null, null);
                        return;
                    }

                    this.BumpUnderlyingDataVersion();
                    // The layout is dropped here and reassigned below, from the first record
                    // placed or from the source's default layout.
                    this.InitializeFieldLayout(null);

                    bool recordsMatch = false;

                    // Items come from the list when there is one, else from the view, else from
                    // the raw source.
                    IEnumerable items = _list;
                    if (items == null)
                        items = _collectionView != null ? (IEnumerable)_collectionView : _sourceItems;

                    int count = 0;

                    // With a list the count is its Count; otherwise the items are enumerated and
                    // XML comment nodes are not counted, matching how they are skipped below.
                    if (_list != null)
                        count = _list.Count;
                    else
                    {
                        try
                        {
                            foreach (object item in items)
                            {
                                if (!(item is System.Xml.XmlComment))
                                    count++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An enumeration failure is reported as a data error and the source is
                            // then treated as empty.
                            dp.RaiseDataError((DataRecord)null, _parentRecord != null ? _parentRecord.Field : null, ex, DataErrorOperation.RecordDelete, (string)null, true);
                            count = 0;
                            items = new GridUtilities.EmptyEnumerable<object>();
                        }
                    }

                    // A refresh list is needed only when both old records and new items exist; its
                    // capacity is capped at 100. Example: 40 old records give 40, 5000 give 100.
                    List<DataRecord> recordsToRefresh = count > 0 && _unsortedRecords.Count > 0
                        ? new List<DataRecord>(Math.Min(100, _unsortedRecords.Count))
                        : null;

                    _firstResetProcessed = true;

                    // Without a presenter, records are reused by enumeration.
                    DataSourceResetBehavior resetBehavior = dp != null ? dp.DataSourceResetBehavior : DataSourceResetBehavior.ReuseRecordsViaEnumerator;

                    // See if the existing records still represent the same items in the same order.
                    if (resetBehavior == DataSourceResetBehavior.ReuseRecordsViaEnumerator && items != null && _unsortedRecords.Count == count)
                    {
                        // Same count and every allocated record still equal to the item at its
                        // position means the records can stay. Example: 3 items, records at
                        // positions 0 and 2 and an empty slot at 1 match when both records equal
                        // their items.
                        recordsMatch = true;
                        int i = 0;

                        foreach (object item in items)
                        {
                            if (item is System.Xml.XmlComment)
                                continue;

                            // GetItem with false returns null for a slot never created, and such a
                            // slot is not a mismatch.
                            DataRecord existing = (DataRecord)_unsortedRecords.SparseArray.GetItem(i, false);

                            if (existing != null && !existing.IsDataItemEqual(item))
                            {
                                recordsMatch = false;
                                break;
                            }

                            i++;
                        }
                    }

                    // Notifications from the viewable collections during the rebuild are deferred
                    // until the EndUpdate below.
                    this.BeginUpdate();

                    if (!recordsMatch)
                    {
                        RecordSparseArrayBase unsortedArray = _unsortedRecords.SparseArray;
                        RecordSparseArrayBase sortedArray = _sortedRecords.SparseArray;
                        Record activeRecord = dp.ActiveRecordInternal;
                        // Remembered so the active record can be cleared if the rebuild drops it.
                        bool activeWasInUnsorted = activeRecord != null ? unsortedArray.Contains(activeRecord) : false;
                        int reusedCount = 0;
                        // All records are created up front when preloading or when there is no
                        // indexable list, since without a list a record can only be created while
                        // enumerating.
                        bool createAllRecords = dp.RecordLoadMode == RecordLoadMode.PreloadRecords || null == _list;
                        ICollection<DataRecord> discardedRecords;
                        bool discardedRecordsComplete;

                        // Index-based path: with a list, IndexOf reuse or a full discard fills the
                        // new arrays slot by slot.
                        if (_list != null &&
                            (resetBehavior == DataSourceResetBehavior.ReuseRecordsViaIndexOf || resetBehavior == DataSourceResetBehavior.DiscardExistingRecords))
                        {
                            IList list = _list;
                            // The old records are copied out before the silent clear so they can
                            // be reused or reported as discarded.
                            List<DataRecord> oldRecords = GridUtilities.ToList<DataRecord>(_unsortedRecords.SparseArray.NonNullItems, false);

                            // A silent clear that keeps the groups; VerifySort later rebuilds or
                            // drops them.
                            this.Clear(false, false);
                            // Both arrays grow to the new count with empty slots, so records can
                            // be placed at any index.
                            unsortedArray.Expand(count);
                            sortedArray.Expand(count);

                            // With IndexOf reuse each old record moves to its item's new position.
                            // Example: records for A, B and C with a new list C, A put C at 0 and
                            // A at 1, while B stays in the old list as discarded.
                            if (resetBehavior != DataSourceResetBehavior.DiscardExistingRecords)
                            {
                                for (int i = 0, oldCount = oldRecords.Count; i < oldCount; i++)
                                {
                                    DataRecord oldRecord = oldRecords[i];
                                    object dataItem = oldRecord != null ? oldRecord.DataItemInternal : null;
                                    int newIndex = dataItem != null ? list.IndexOf(dataItem) : -1;

                                    if (newIndex >= 0)
                                    {
                                        unsortedArray[newIndex] = oldRecord;
                                        sortedArray[newIndex] = oldRecord;
                                        oldRecord.InitializeDataItem(dataItem, newIndex);
                                        // A null entry marks the record as reused.
                                        oldRecords[i] = null;
                                        reusedCount++;

                                        // Reused records already shown by a presenter get their
                                        // cells refreshed after the update ends.
                                        if (recordsToRefresh != null && oldRecord.AssociatedRecordPresenter != null)
                                            recordsToRefresh.Add(oldRecord);
                                    }
                                }
                            }

                            // During AddNew the add record takes the last slot if no old record
                            // filled it.
                            if (_inAddNew && _currentAddRecord != null && count > 0 && _unsortedRecords[count - 1] == null)
                                _unsortedRecords[count - 1] = _currentAddRecord;

                            // Reused entries are removed, leaving only discarded records.
                            if (reusedCount > 0)
                                Infragistics.CoreUtilities.RemoveAll<DataRecord>(oldRecords, null);

                            discardedRecords = oldRecords;
                            // Every old record was listed, so the discarded list is complete.
                            discardedRecordsComplete = true;

                            // Remaining slots get new records only when all records are created up
                            // front; otherwise they stay empty until a record is requested.
                            if (createAllRecords)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    if (unsortedArray[i] == null)
                                    {
                                        object dataItem = list[i];
                                        DataRecord newRecord = DataRecord.Create(_sortedRecords, dataItem, false, i);
                                        unsortedArray[i] = newRecord;
                                        sortedArray[i] = newRecord;
                                        // Only newly created records raise initialization.
                                        newRecord.FireInitializeRecord();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Enumeration-based path: old records are found through a hash table
                            // keyed by their data items' comparison objects.
                            Hashtable oldRecordTable = null;
                            int oldRecordCount = 0;
                            int uniqueRecordCount = 0;

                            if (_unsortedRecords.Count > 0)
                            {
                                // Capacity equals the old record count, with a load factor of 0.9.
                                oldRecordTable = new Hashtable(_unsortedRecords.Count, 0.9f);

                                foreach (DataRecord oldRecord in _unsortedRecords.SparseArray.NonNullItems)
                                {
                                    oldRecordCount++;
                                    DataRecordHolder oldHolder = new DataRecordHolder(oldRecord, oldRecord.DataItemForComparison);
                                    // Records whose comparison objects match collapse onto one
                                    // key. Example: 3 old records, two for the same item, give a
                                    // table of 2 entries.
                                    oldRecordTable[oldHolder] = oldHolder;
                                }

                                uniqueRecordCount = oldRecordTable.Count;
                            }

                            this.Clear(false, false);

                            int index = 0;
                            unsortedArray.Expand(count);
                            sortedArray.Expand(count);

                            // The loop runs when preloading, when old records can be reused or
                            // during AddNew; otherwise every slot stays empty.
                            if (createAllRecords || oldRecordTable != null || _inAddNew)
                            {
                                bool addRecordUsed = false;

                                foreach (object item in items)
                                {
                                    if (item is System.Xml.XmlComment)
                                        continue;

                                    if (item != null)
                                    {
                                        DataRecordHolder holder = null;

                                        // With DiscardExistingRecords nothing is looked up, so
                                        // each item gets a new record.
                                        if (oldRecordTable != null && oldRecordTable.Count > 0 && resetBehavior != DataSourceResetBehavior.DiscardExistingRecords)
                                        {
                                            holder = (DataRecordHolder)oldRecordTable[new DataRecordHolder(DataRecord.GetObjectForRecordComparision(item))];

                                            // A matched holder is removed so it is reused once;
                                            // whatever remains in the table at the end is
                                            // discarded.
                                            if (holder != null)
                                                oldRecordTable.Remove(holder);
                                        }

                                        DataRecord record = null;

                                        if (holder == null)
                                        {
                                            // During AddNew the last item without an old record
                                            // becomes the add record.
                                            if (index + 1 == count && _inAddNew && !addRecordUsed && _currentAddRecord != null)
                                            {
                                                record = _currentAddRecord;
                                                addRecordUsed = true;
                                            }
                                            else if (!createAllRecords)
                                            {
                                                // Without preloading, an unmatched item keeps an
                                                // empty slot; once every old record has been reused,
                                                // enumeration stops and the rest stays empty.
                                                if (oldRecordTable != null && oldRecordTable.Count == 0)
                                                    break;

                                                index++;
                                                continue;
                                            }
                                        }

                                        if (holder != null)
                                        {
                                            record = holder.record;
                                            // The reused record is rebound to the item and its new
                                            // index.
                                            record.InitializeDataItem(item, index);
                                            reusedCount++;

                                            if (recordsToRefresh != null && record.AssociatedRecordPresenter != null)
                                                recordsToRefresh.Add(record);
                                        }
                                        else if (record == null)
                                        {
                                            record = DataRecord.Create(_sortedRecords, item, false, index);
                                        }

                                        // The first record placed supplies the manager's layout.
                                        if (_fieldLayout == null)
                                            this.InitializeFieldLayout(record.FieldLayout);

                                        unsortedArray[index] = record;
                                        sortedArray[index] = record;

                                        // Only records not taken from the old table raise
                                        // initialization, which includes the add record.
                                        if (holder == null)
                                            record.FireInitializeRecord();
                                    }

                                    index++;
                                }
                            }

                            // Complete only if no old records collapsed onto a shared key, since
                            // such records are absent from the table.
                            discardedRecordsComplete = uniqueRecordCount == oldRecordCount;

                            if (oldRecordTable == null)
                                discardedRecords = new GridUtilities.EnumeratorCollection<DataRecord>(new GridUtilities.EmptyEnumerable<DataRecord>(), 0);
                            else
                                discardedRecords = GridUtilities.GetConvertedCollection<DataRecordHolder, DataRecord>(oldRecordTable.Values, oldRecordTable.Count,
                                    new Converter<DataRecordHolder, DataRecord>(drh => drh.record));
                        }

                        // The active record was in this manager but did not survive the rebuild,
                        // so it is cleared.
                        if (activeRecord != null && activeWasInUnsorted && !unsortedArray.Contains(activeRecord))
                            dp.ClearActiveRecord(true);

                        if (dp != null)
                        {
                            // For the root manager with nothing reused, the selection is cleared
                            // entirely. Otherwise it is pruned, with null passed when the
                            // discarded list is incomplete.
                            if (reusedCount == 0 && _dataPresenter.RecordManager == this)
                                _dataPresenter.SelectedItems.InternalClearSelection(true, true, false);
                            else
                                UpdateSelectedItems(_dataPresenter, discardedRecordsComplete ? discardedRecords : null);
                        }
                    }
                    else if (recordsToRefresh != null)
                    {
                        // The records matched, so every shown record is refreshed, since its item
                        // may have changed internally.
                        foreach (DataRecord record in _unsortedRecords.SparseArray.NonNullItems)
                        {
                            if (record != null && record.AssociatedRecordPresenter != null)
                                recordsToRefresh.Add(record);
                        }
                    }

                    // Makes VerifySort below rebuild the sorted order even if no sort version
                    // changed.
                    _unsortedRecordsDirty = true;

                    // Without records, initialize the default field layout for the source.
                    if (_unsortedRecords.Count == 0)
                    {
                        // An empty source still gets the default layout, so the fields show
                        // without any records.
                        RecordCollectionBase parentRecords = _parentRecord != null ? _parentRecord.ChildRecords : null;
                        FieldLayout defaultLayout = _dataPresenter.FieldLayouts.GetDefaultLayoutForItem(null, _underlyingSourceItems, parentRecords);

                        if (defaultLayout != null)
                        {
                            if (!defaultLayout.AreFieldsInitialized)
                                defaultLayout.InitializeFields(null, _underlyingSourceItems, parentRecords);

                            this.InitializeFieldLayout(defaultLayout);
                        }
                    }

                    // Tracker cleanup is posted to the dispatcher for non-synchronous controls, at
                    // most one at a time, and runs directly otherwise.
                    if (_dataPresenter != null && !_dataPresenter.IsSynchronousControl)
                    {
                        if (_cleanupTrackersOperationPending == null)
                            _cleanupTrackersOperationPending = _dataPresenter.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                                new GridUtilities.MethodDelegate(this.CleanupUnusedSortGroupByVersionTrackers));
                    }
                    else
                    {
                        this.CleanupUnusedSortGroupByVersionTrackers();
                    }

                    // True when VerifySort rebuilt the sorted records, in which case it has
                    // already raised their change events.
                    sortVerified = this.VerifySort();

                    this.OnDataChanged(DataChangeType.Reset, null, null);

                    // Scroll counts are dirtied only if records were rebuilt.
                    this.EndUpdate(!recordsMatch);

                    if (recordsToRefresh != null)
                    {
                        for (int i = 0, refreshCount = recordsToRefresh.Count; i < refreshCount; i++)
                        {
                            DataRecord record = recordsToRefresh[i];

                            // Records whose presenter went away during the update are not
                            // refreshed.
                            if (record.AssociatedRecordPresenter != null)
                                record.RefreshCellValues(false, false, true, true);
                        }
                    }
                }
                finally
                {
                    _isInReset = false;
                }
            }

            // Raised after the lock is released, so handlers run without holding it.
            this.RaisePropertyChangedEvent("Unsorted");
            this.RaisePropertyChangedEvent("Sorted");
            this.RaisePropertyChangedEvent("Groups");
            this.RaisePropertyChangedEvent("Current");

            _unsortedRecords.RaiseChangeEvents(true);

            // Skipped when VerifySort already raised the sorted records' events.
            if (!sortVerified)
                _sortedRecords.RaiseChangeEvents(true);

            // Raised again after the events so filters and summaries see the final records.
            this.OnDataChanged(DataChangeType.Reset, null, null);

            // Moves the active record to the view's current item now that the records exist.
            this.SetActiveRecordFromCurrentItem();
        }

        #endregion //OnSourceCollectionReset

        #region PrepareForNewCurrentAddRecord

        internal void PrepareForNewCurrentAddRecord()
        {
            // Dropping the template lets CurrentAddRecord create a fresh one on next access.
            _currentAddRecord = null;

            // Cached cell values belonged to the previous add record.
            if (_addRecordCellDataDictionary != null)
                _addRecordCellDataDictionary.Clear();

            this.BumpUnderlyingDataVersion();

            // Dirtied with true so the special records, including the add record, are recomputed.
            if (_sortedRecords != null)
                _sortedRecords.ViewableRecords.DirtySpecialRecords(true);
        }

        #endregion //PrepareForNewCurrentAddRecord

        #region ProcessQueuedChangeNotifications

        internal void ProcessQueuedChangeNotifications()
        {
            // Throws when called off the presenter's thread, since the handlers touch UI state.
            this._dataPresenter.VerifyAccess();

            lock (_asyncChangeList.SyncRoot)
            {
                _asyncChangePending = null;

                // Count is read on every pass; a reset triggered by one entry clears the list and
                // so ends the loop, since the reset rebuilt everything anyway.
                for (int i = 0; i < _asyncChangeList.Count; i++)
                {
                    ChangeNotification cn = _asyncChangeList[i] as ChangeNotification;
                    this.ProcessChangeNotification(cn.Sender, cn.EventArgs);
                }

                // Processed entries are discarded together.
                _asyncChangeList.Clear();
            }
        }

        #endregion //ProcessQueuedChangeNotifications

        #region RemoveAt

        internal void RemoveAt( int index )
        {
            this.RemoveAt( index, true );
        }

        /// <summary>
        /// Removes the record at an unsorted index from the unsorted records, the sorted viewable
        /// records and its group. It neither marks the record deleted nor touches the source;
        /// RemoveRecordHelper does that.
        /// </summary>
        private void RemoveAt( int index, bool notifyListeners )
        {
            // Null when the slot was never materialized; removal then goes by index instead of by
            // record.
            DataRecord dr = _unsortedRecords.SparseArray.GetItem( index, false ) as DataRecord;

            if ( _unsortedRecords.Count > 0 )
            {
                if ( notifyListeners )
                {
                    if (null != dr)
                        _unsortedRecords.RemoveRecord(dr);
                    else
                        _unsortedRecords.RemoveAt( index );

                    this.RaisePropertyChangedEvent( "Unsorted" );
                }
                else
                    _unsortedRecords.SparseArray.RemoveAt( index );
            }

            if ( _sortedRecords != null && _sortedRecords.Count > 0 )
            {
                // With a record, removal is by identity; without one, the viewable records map the
                // unsorted index themselves.
                if (null != dr)
                    _sortedRecords.ViewableRecords.RemoveRecord(dr, notifyListeners);
                else
                    _sortedRecords.ViewableRecords.RemoveRecordAtUnsortedIndex(index, notifyListeners);
            }

            // A grouped record also sits in its group's child records, which are updated too.
            if ( this.HasGroups && null != dr )
            {
                GroupByRecord parent = dr.ParentRecord as GroupByRecord;
                if ( null != parent )
                {
                    parent.ChildRecords.ViewableRecords.RemoveRecord( dr, notifyListeners );
                }
            }
        } 
        #endregion

        #region ReselectRecordAtSortedIndex

        /// <summary>
        /// Picks a new active record after the active one was removed. The order: the record now at
        /// the same sorted index or the last one, then the last activatable viewable record, and
        /// finally a record near the scroll position of that record or of the parent record.
        /// </summary>
        internal void ReselectRecordAtSortedIndex( int index )
        {
            DataPresenterBase dp = this.DataPresenter;

            int sortedCount = _sortedRecords.Count;
            Record record = null;

            // Example: with sortIndex 5 and 5 remaining records the index is out of range, so the
            // last record, at index 4, is tried.
            if ( index >= 0 && index < sortedCount )
                record = _sortedRecords[ index ];
            else if ( sortedCount > 0 )
                record = _sortedRecords[ sortedCount - 1 ];

            if ( null != record && record.IsActivatable )
            {
                dp.ActiveRecord = record;
                return;
            }

            // If there is no record at the sorted index, find an activatable record
            // among the viewable records starting from the end.
            if ( null == record )
            {
                ViewableRecordCollection viewableRecords = _sortedRecords.ViewableRecords;
                int i, vrcCount = viewableRecords.Count;
                // Searched from the end, so the record closest to a removed bottom record is
                // chosen.
                for ( i = vrcCount - 1; i >= 0; i-- )
                {
                    record = viewableRecords[ i ];
                    if ( record.IsActivatable )
                    {
                        dp.ActiveRecord = record;
                        return;
                    }
                }

                record = null;
            }

			// Falls back to the parent record to find a nearby scroll position.
			if ( null == record )
				record = _parentRecord;

			if ( null != record )
			{
				bool isScrollCountApproximate = false;
				int scrollPosition = record.GetOverallScrollPosition( true, ref isScrollCountApproximate );

				// Data records near the position are tried first, then any activatable record.
				record = GetActivatableRecordFromScrollPos( dp, scrollPosition, true );
				
				if ( null != record && record.IsActivatable )
				{
					dp.ActiveRecord = record;
					return;
				}

				record = GetActivatableRecordFromScrollPos( dp, scrollPosition, false );
				
				if ( null != record && record.IsActivatable )
					dp.ActiveRecord = record;
			}
        }

        #endregion //ReselectRecordAtSortedIndex	
            
		#region SetAddRecordCellData

		internal void SetAddRecordCellData( Field field, object newValue )
        {
            // Created on first use; a value set before for the same field is overwritten.
            if (_addRecordCellDataDictionary == null)
                _addRecordCellDataDictionary = new HybridDictionary();

            if (_addRecordCellDataDictionary.Contains(field))
                _addRecordCellDataDictionary[field] = newValue;
            else
                _addRecordCellDataDictionary.Add(field, newValue);
        }

		#endregion //SetAddRecordCellData

        #region SetActiveRecordFromCurrentItem

        internal void SetActiveRecordFromCurrentItem()
        {
            // Passes false, so a child manager ignores this call.
            this.SetActiveRecordFromCurrentItem(false);
        }

        /// <summary>
        /// Sets the <see cref="DataPresenterBase.ActiveRecord"/> based on the CurrentItem of the collection view.
        /// </summary>
        private void SetActiveRecordFromCurrentItem(bool calledFromCurrentItemChanged)
        {
            // If we don't have a data presenter, a collection view or we aren't initialized then just exit
            if (null == _dataPresenter ||
                null == _collectionView ||
                false == ((FrameworkElement)this._dataPresenter).IsInitialized ||
				!this._dataPresenter.IsSynchronizedWithCurrentItem)
                return;

            // Child managers follow the view only from CurrentChanged and only when the active
            // record runs through them.
            if ( null != _parentRecord )
            {
                if (false == calledFromCurrentItemChanged || false == this.IsInActiveRecordChain)
                    return;	
            }

            // Stops the move made by SetCurrentItemFromActiveRecord from echoing back here.
            if ( _isSynchronizingWithCurrentItem )
                return;

            _isSynchronizingWithCurrentItem = true;

            DataRecord targetRecord = null;

            try
            {
                // If there is a pending reset, resolve it now.
                if (_resetOperationPending != null)
                    this.OnSourceCollectionReset();

                // False means there was nothing to change.
                if (!this.SetActiveRecordFromCurrentItemHelper(out targetRecord))
                    return;
            }
            finally
            {
                _isSynchronizingWithCurrentItem = false;
            }

            // If the target record is the active record or an ancestor of it then just bring it into view.
            if (targetRecord == _dataPresenter.ActiveRecord ||
                (targetRecord != null && _dataPresenter.ActiveRecord != null && targetRecord.IsAncestorOf(_dataPresenter.ActiveRecord)))
            {
                // The active record already corresponds to the view's current item, so it is only
                // scrolled into view.
                if (targetRecord != null)
                    _dataPresenter.BringRecordIntoView(targetRecord);
            }
            else
            {
                // When called from the CurrentChanged event, update the current item asynchronously.
                if (calledFromCurrentItemChanged)
                    this._dataPresenter.Dispatcher.BeginInvoke(DispatcherPriority.Send, 
                        new BoolReturnMethodDelegate(this.SetCurrentItemFromActiveRecord));
                else
                    this.SetCurrentItemFromActiveRecord();
            }			
		}

        private bool SetActiveRecordFromCurrentItemHelper(out DataRecord dr)
        {
            dr = null;

            // Get the current position
            int collectionViewIndex = this.CollectionViewCurrentPosition;

            // If the collection view's current position is not set or is past the end
            // then clear the active record unless it is an add record.
            if (collectionViewIndex < 0 || collectionViewIndex >= _unsortedRecords.Count)
            {
                // An active add record stays active even when the view has no current item.
                DataRecord activeDataRecord = this._dataPresenter.ActiveRecord as DataRecord;

                if (null != activeDataRecord && false == activeDataRecord.IsAddRecord)
                {
                    // Make the parent record active in a child record manager.
                    this._dataPresenter.ActiveRecord = null != this._parentRecord ? _parentRecord.ParentDataRecord : null;
                    // In a child manager the parent data record becomes active; in the root the
                    // active record is cleared.
                    return true;
                }

                // Nothing needed changing.
                return false;
            }

            // Otherwise get the record at that position
            dr = _unsortedRecords[collectionViewIndex];

            // and make it the active record if the active record is not currently
            // the same or nested within the record.
            Record active = _dataPresenter.ActiveRecord;
            // The record becomes active unless it is already active or contains the active record.
            if (null == active || dr != active && false == dr.IsAncestorOf(active))
                this._dataPresenter.ActiveRecord = dr;

            return true;
        }

        /// <summary>
        /// Moves the view's current item to the active record's unsorted index. Returns false when
        /// the view refused the move and the active record was realigned to the view, and true
        /// otherwise, including when synchronization is off.
        /// </summary>
        internal bool SetCurrentItemFromActiveRecord()
        {
            // If we don't have a data presenter, a collection view or we aren't initialized then just exit
            if (null == _dataPresenter ||
                null == _collectionView ||
                false == ((FrameworkElement)this._dataPresenter).IsInitialized ||
				!this._dataPresenter.IsSynchronizedWithCurrentItem)
                return true;

            // If we're in the process of setting it then we don't have to do it now
            if (_isSynchronizingWithCurrentItem)
                return true;

            _isSynchronizingWithCurrentItem = true;

            try
            {
                // -1 when nothing here is active, which moves the view's current item before the
                // first item.
                int unsortedIndex = this.ActiveDataRecordUnsortedIndex;

                if (_collectionViewWrapper != null)
                    _collectionViewWrapper.MoveCurrentToPosition(unsortedIndex);
                else
                    _collectionView.MoveCurrentToPosition(unsortedIndex);

                // If the current position couldn't be moved then align the active record
                // to the current position.
                if (!this.IsInSyncWithCurrentPosition)
                {
                    DataRecord targetRecord;
                    this.SetActiveRecordFromCurrentItemHelper(out targetRecord);

                    // Tells the caller that the active record was changed to follow the view.
                    return false;
                }

                return true;
            }
            finally
            {
                _isSynchronizingWithCurrentItem = false;
            }
        }

        #endregion //SetActiveRecordFromCurrentItem

        #region TrackSortGroupVersionNumberChanges

        /// <summary>
        /// Returns the tracker for a layout, creating and registering one when it is new. A new
        /// tracker for a layout with sorted fields posts one VerifySort so that layout's records
        /// get sorted. A new tracker's stored versions start at 0.
        /// </summary>
        internal SortGroupVersionTracker TrackSortGroupVersionNumberChanges(FieldLayout fl)
        {
            SortGroupVersionTracker tracker;
            if (_sortGroupByVersionTrackers.TryGetValue(fl, out tracker))
                return tracker;

            tracker = new SortGroupVersionTracker( this, fl );
            _sortGroupByVersionTrackers.Add(fl, tracker);

            // Only one call is posted at a time, and a layout without sorted fields needs none.
            if (_trackSortGroupOperationPending == null && this._dataPresenter != null && fl.HasSortedFields)
            {
                _trackSortGroupOperationPending = this._dataPresenter.Dispatcher.BeginInvoke(
                    DispatcherPriority.Send, 
                    new GridUtilities.MethodDelegate(this.OnSortGroupByVersionChanged));
            }

            return tracker;
        }
        #endregion // TrackSortGroupVersionNumberChanges

        #region UnwireCollectionViewEvents

        internal void UnwireCollectionViewEvents()
        {
            if ( _collectionView != null )
            {
                // Both currency events are removed; WireCollectionViewEvents adds the same two.
                CurrentChangingEventManager.RemoveListener( _collectionView, this );
                CurrentChangedEventManager.RemoveListener( _collectionView, this );
            }
        }

        #endregion //UnwireCollectionViewEvents		
    
        #region UpdateRecordsWithPendingChanges

        /// <summary>
        /// Commits or discards pending edits on the add record and on every allocated sorted
        /// record.
        /// </summary>
        internal void UpdateRecordsWithPendingChanges(bool discardChanges, bool recursive)
        {
            // update the add record if we have one and the data was set
            if (_currentAddRecord != null && _currentAddRecord.DataItem != null)
                _currentAddRecord.ProcessPendingChanges(discardChanges, false);

            // Goes through Sorted so the root manager fetches its data source; only allocated
            // records are visited.
            foreach (DataRecord dr in this.Sorted.SparseArray.NonNullItems)
            {
                dr.ProcessPendingChanges(discardChanges, recursive);
            }
        }

        #endregion //UpdateRecordsWithPendingChanges	

        #region VerifySort

        /// <summary>
        /// Creates the <see cref="Sorted"/> and <see cref="Groups"/> records.
        /// </summary>
        /// <seealso cref="IsSorted"/>
        /// <seealso cref="HasGroups"/>
        internal bool VerifySort( )
        {
            // A reentrant call returns false without doing anything.
            if ( this.IsInVerifySort )
                return false;

            // Child managers of non-expandable fields do not sort.
            if (_field != null && _field.IsExpandableByDefault == false)
                return false;

            bool groupsVerified = false;
            bool isGroupBySupported = false;

            if ( this.DataPresenter != null )
            {
                // Queued notifications are applied first so the sort sees current data.
                this.ProcessQueuedChangeNotifications();

                ViewBase view = this.DataPresenter.CurrentViewInternal;
                isGroupBySupported = view != null && view.IsGroupBySupported;
            }

            // Check for changes to whether groupby is supported
            if (this._isGroupBySupported != isGroupBySupported)
            {
                // Losing group-by support forces a rebuild only if groups exist; gaining it always
                // does.
                if (isGroupBySupported == false)
                {
                    if (this.HasGroups)
                        _unsortedRecordsDirty = true;
                }
                else
                {
                    _unsortedRecordsDirty = true;
                }

                this._isGroupBySupported = isGroupBySupported;
            }

            SortGroupVersionStatus sortGroupByStatus = this.GetSortGroupByVersionStatus( );

            if ( _unsortedRecordsDirty )
            {
                // The flag is consumed here and a full rebuild follows.
                _unsortedRecordsDirty = false;
            }
            else if ( _fieldLayout != null )
            {
                // Nothing changed for any tracked layout, so the current order stands. Without a
                // layout this shortcut does not apply.
                if ( !sortGroupByStatus.IsSortVersionChanged && !sortGroupByStatus.IsGroupByVersionChanged )
                    return false;

                // Only the sort criteria changed so the existing groups can be re-sorted.
                if ( this.HasGroups && !sortGroupByStatus.IsGroupByVersionChanged )
                {
                    this.SyncSortGroupByVersions( );
                    // The group order is re-sorted only for the root or an expanded parent; a
                    // collapsed level is still marked as synced.
                    if ( this._parentRecord == null || this._parentRecord.IsExpanded )
                        this.Groups.VerifySortOrder( true );

                    groupsVerified = true;
                }
            }

            // Recomputed by the sort below; it stays false when nothing is sorted.
            _hasMultipleFieldLayouts = false;

            bool sortedRecordsWereSorted = _isSorted;

            this.IsInVerifySort = true;

            bool clearGroups = true;

            if ( _sortedRecords.Count > 0 )
            {
                // The first unsorted record's layout becomes the manager's layout.
                FieldLayout flSample = _unsortedRecords[0].FieldLayout;

                // Fetched again, since reading the first record may have registered a tracker for
                // its layout.
                sortGroupByStatus = this.GetSortGroupByVersionStatus();

                _isSorted = false;

                this.InitializeFieldLayout(flSample);

                // Records are sorted whenever sorting by data type is on or any tracked layout has
                // sort fields.
                bool shouldSort = this.DataPresenter.SortRecordsByDataType || sortGroupByStatus.HasSortFields;
                if ( shouldSort )
                {
                    _isSorted = true;

                    _sortedRecords.BeginUpdate();

                    bool hasMultipleFLayouts;

                    try
                    {
                        // A copy of the unsorted records is sorted and then replaces the sorted
                        // contents, leaving the unsorted order untouched.
                        Record [] records = _unsortedRecords.SparseArray.ToArray( true );
                        this.SortHelper(records, sortGroupByStatus.HasGroupByFields, out hasMultipleFLayouts, true);
                        _sortedRecords.SparseArray.Clear();
                        _sortedRecords.SparseArray.AddRange( records );

                        // Fixed record lists are checked only when not grouping, since grouping
                        // sets its own order.
                        if (!sortGroupByStatus.HasGroupByFields)
							_sortedRecords.ViewableRecords.VerifyFixedRecordLists();
                    }
                    finally
                    {
                        // Ends the batch without raising events; VerifySort raises them once at
                        // its end.
                        this._sortedRecords.EndUpdate(false);
                    }

                    _hasMultipleFieldLayouts = hasMultipleFLayouts;

                    // The sorting may have initialized the field layouts of the records so get the status again.
                    sortGroupByStatus = this.GetSortGroupByVersionStatus( );
                }
                else
                {
					// Restore the original order if the records were previously sorted.
					if ( sortedRecordsWereSorted && _sortedRecords.SparseArray.Count > 1 )
					{
                        _sortedRecords.BeginUpdate();

                        try
						{
							// RecordsSortComparer with true orders by fixed location and then by
							// data item index, which restores source order.
							_sortedRecords.SparseArray.Sort( new RecordsSortComparer( true ) );
						}
                        finally
                        {
                            // The fixed record order is dirtied whether or not the sort completed.
                            _sortedRecords.ViewableRecords.DirtyFixedRecordOrder();
                            _sortedRecords.EndUpdate(false);
                        }
					}

                    _isSorted = false;
                }

                if ( groupsVerified )
                {
                    // The groups were re-sorted in place above, so they are kept.
                    clearGroups = false;
                }
                else if ( this._isGroupBySupported &&
                    ( this._hasMultipleFieldLayouts && this.DataPresenter.SortRecordsByDataType ||
                      sortGroupByStatus.HasGroupByFields ) )
                {
                    // Groups are built when the view supports them and either group-by fields
                    // exist or records of several layouts are sorted by data type.
                    GroupByRecordCollection gbrc = this.Groups;
                    // Built from the sorted records, so each group's children keep the sorted
                    // order.
                    gbrc.CreateGroupByRecordsHelper( _sortedRecords.SparseArray.ToArray( typeof( DataRecord ) ) as DataRecord[] );
                    gbrc.RaiseChangeEvents( true );

                    clearGroups = false;
                }
            }
            else
            {
                // With no records there is nothing to sort.
                _isSorted = false;
            }

            // Trackers take their layouts' current versions so the next call sees no change.
            this.SyncSortGroupByVersions();			

            if ( clearGroups && null != _groups && _groups.Count > 0 )
            {
                // Set the parent collection on sorted records to be sorted records so all the records
                // are properly initialized.
                foreach ( Record childRecord in _sortedRecords )
                {
                    // Each record's parent collection points back at the sorted records before the
                    // groups that held them are cleared.
                    childRecord.InitializeParentCollection( _sortedRecords );
                }

                // Clear the group by records as they are no longer valid.
                _groups.Clear();
                _groups.RaiseChangeEvents( true );
            }

            // Cleared before the events below, so a VerifySort started from a handler is no longer
            // refused as reentrant.
            this.IsInVerifySort = false;

            ViewableRecordCollection vrc = this.ViewableRecords;
            // The special records are recomputed for the new order.
            if ( null != vrc )
                vrc.DirtySpecialRecords( false );

            // The summary results should be refreshed after the sort.
            SummaryResultCollection sortedSummaries = null != _sortedRecords ? _sortedRecords.SummaryResultsIfAllocated : null;
            // Summaries that depend on the order are refreshed after sorting.
            if ( null != sortedSummaries )
                sortedSummaries.RefreshSummariesAffectedBySort( );

            this.RaisePropertyChangedEvent( "Current" );
            this.RaisePropertyChangedEvent( "Sorted" );

            // The parent record learns that its viewable children changed.
            if ( null != _parentRecord )
                _parentRecord.OnViewableChildRecordsChanged();

            if ( _sortedRecords != null )
                _sortedRecords.RaiseChangeEvents( true );

            // The first sort after a child source is assigned does not bump the layout's sort
            // operation version; later sorts do.
            if (_isInitializingDataSource)
                _isInitializingDataSource = false;
            else if ( this.FieldLayout != null )
                this.FieldLayout.BumpSortOperationVersion( );

            // True means the sorted records were rebuilt and their events raised.
            return true;
        }

        #endregion // VerifySort

        #region WireCollectionViewEvents

        internal void WireCollectionViewEvents()
        {
            if ( _collectionView != null )
            {
                // Weak listeners let the view be collected without holding this manager; events
                // arrive through ReceiveWeakEvent.
                CurrentChangingEventManager.AddListener( _collectionView, this );
                CurrentChangedEventManager.AddListener( _collectionView, this );
            }
        }

        #endregion //WireCollectionViewEvents		
    
        #endregion //Internal Methods

        #region Private Methods

        #region BumpUnderlyingDataVersion

        private void BumpUnderlyingDataVersion()
        {
            _underlyingDataVersion++;

            // Listeners are told of the new version.
            this.RaisePropertyChangedEvent("UnderlyingDataVersion");
        }
        #endregion //BumpUnderlyingDataVersion

        #region CleanupUnusedSortGroupByVersionTrackers

        // Removes the trackers for field layouts which are no longer used by the records.
        private void CleanupUnusedSortGroupByVersionTrackers()
        {
            // Cleared first so a later reset can post another cleanup.
            this._cleanupTrackersOperationPending = null;

            // if we are completely empty then clear the trackers
            if (this._unsortedRecords.Count == 0)
            {
                // Without records no layout is in use, so every tracker is dropped.
                _sortGroupByVersionTrackers.Clear();
                return; 
            }

            SortGroupVersionStatus currentSortGroupByStatus = this.GetSortGroupByVersionStatus();

            // Read before the scan for the single-tracker shortcut below.
            int trackerCount = _sortGroupByVersionTrackers.Count;

            Dictionary<FieldLayout, FieldLayout> dictionary = new Dictionary<FieldLayout, FieldLayout>();

            // build a dictionary of unique field layouts used by the unsorted records
            FieldLayout lastFieldLayout = null;

            foreach (Record rcd in this._unsortedRecords.SparseArray.NonNullItems)
            {
                FieldLayout fl = rcd.FieldLayout;

                // Consecutive records sharing a layout are checked once.
                if (lastFieldLayout != fl)
                {
                    // With exactly one tracker and its layout in use, no tracker can be unused, so
                    // the method returns early.
                    if (trackerCount == 1 && _sortGroupByVersionTrackers.ContainsKey(fl))
                        return;

                    lastFieldLayout = fl;

                    if (!dictionary.ContainsKey(fl))
                        dictionary.Add(fl, fl);
                }
            }

            // If the list of field layouts changes, the groups need to be rebuilt.
            List<FieldLayout> trackedFieldLayouts = new List<FieldLayout>(this._sortGroupByVersionTrackers.Keys);
            // The keys were copied into a list above so trackers can be removed while iterating.
            bool recreateGroups = false;
            foreach (FieldLayout trackedFieldLayout in trackedFieldLayouts)
            {
                if (!dictionary.ContainsKey(trackedFieldLayout))
                {
                    this._sortGroupByVersionTrackers.Remove(trackedFieldLayout);
                    // Removing any tracker means the set of layouts in use changed, which can
                    // change the grouping.
                    recreateGroups = true;
                }
            }

            // Only dirty the groups if we were already grouping
            if (recreateGroups && currentSortGroupByStatus.HasGroupByFields)
            {
                // Remaining trackers are made stale so VerifySort regroups instead of returning
                // early.
                if (_sortGroupByVersionTrackers.Count > 0)
                {
                    // Dirty all the tracker's numbers so they get regrouped in VerifySort.
                    foreach (SortGroupVersionTracker tracker in _sortGroupByVersionTrackers.Values)
                    {
                        // Decrementing makes each stored version differ from its layout's.
                        tracker.DirtyVersionNumbers();
                    }
                }
                this.VerifySort();
            }
        }
        #endregion // CleanupUnusedSortGroupByVersionTrackers

        #region ClearAddRecordOnDataSourceChange

		private void ClearAddRecordOnDataSourceChange()
		{
			// Only an existing add record needs clearing; the special records are then dirtied so
			// it disappears from view.
			if ( null != _currentAddRecord )
			{
                ViewableRecordCollection vrc = _sortedRecords.ViewableRecords;
				this._currentAddRecord = null;

				if ( null != vrc )
					vrc.DirtySpecialRecords( false );
			}						
		}

        #endregion //ClearAddRecordOnDataSourceChange

        #region ClearCachedRecordsOnTop

        private void ClearCachedRecordsOnTop()
        {
            // The sorted records' viewable collection holds the on-top cache even when grouping.
            ViewableRecordCollection vrc = _sortedRecords.ViewableRecords;

            if ( null != vrc )
                vrc.ClearCachedRecordsOnTop();
        }

        #endregion //ClearCachedRecordsOnTop	

        #region GetActivatableRecordFromScrollPos

        /// <summary>
        /// Scans overall scroll positions for an activatable record, first forward from scrollpos,
        /// then backward from the position before it. Example: scrollpos 7 of 10 checks 7, 8 and 9,
        /// then 6 down to 0. A negative scrollpos finds nothing.
        /// </summary>
        private static Record GetActivatableRecordFromScrollPos( DataPresenterBase dp, int scrollpos, bool dataRecordsOnly )
        {
            IViewPanelInfo dpInfo = (IViewPanelInfo)dp;

            Record r = null;

            if ( scrollpos >= 0)
                for ( int i = scrollpos; i < dpInfo.OverallScrollCount; i++ )
                {
                    r = dpInfo.GetRecordAtOverallScrollPosition(i);
                    // With dataRecordsOnly, records of other types are skipped.
                    if (null != r)
                        if (!dataRecordsOnly || r.RecordType == RecordType.DataRecord)
                        {
                            if ( r.IsActivatable )
                                return r;
                        }
                }

            scrollpos--;

            if ( scrollpos >= 0)
                for ( int i = scrollpos; i >= 0; i-- )
                {
                    r = dpInfo.GetRecordAtOverallScrollPosition(i);

                    if ( null != r )
                        if (!dataRecordsOnly || r.RecordType == RecordType.DataRecord)
                        {
                            if ( r.IsActivatable )
                                return r;
                        }
                }

            return null;
        }

        #endregion //GetActivatableRecordFromScrollPos	
    
        #region GetPropertyDescriptorProvider

        private FieldLayout.LayoutPropertyDescriptorProvider GetPropertyDescriptorProvider()
        {
            // The first allocated record's provider is used, since it reflects the actual items.
            if (null != this._unsortedRecords && this._unsortedRecords.Count > 0)
            {
                DataRecord dr = null;

                foreach (object obj in this._unsortedRecords.SparseArray.NonNullItems)
                {
                    dr = obj as DataRecord;
                    break;
                }

                if (null != dr)
                    return dr.PropertyDescriptorProvider;
            }

            // Falls back to the typed list provider, which is null for child managers.
            return _typedListDefaultProvider;
        }
        #endregion //GetPropertyDescriptorProvider

        #region GetSortGroupByVersionStatus

        // Checks the sort and group-by versions of all the field layouts that apply to the data in this record manager.
        private SortGroupVersionStatus GetSortGroupByVersionStatus()
        {
            bool isSortVersionChanged = false;
            bool isGroupByVersionChanged = false;
            bool hasSortFields = false;
            bool hasGroupByFields = false;

            // Each flag is true when any tracked layout has it; without trackers all four are
            // false.
            if (_sortGroupByVersionTrackers != null && _sortGroupByVersionTrackers.Count > 0)
            {
                foreach (SortGroupVersionTracker tracker in _sortGroupByVersionTrackers.Values)
                {
                    if (tracker != null)
                    {
                        FieldLayout fl = tracker.FieldLayout;

                        if (isSortVersionChanged == false && tracker.SortVersion != fl.SortVersion)
                            isSortVersionChanged = true;

                        if (isGroupByVersionChanged == false && tracker.GroupByVersion != fl.GroupByVersion)
                            isGroupByVersionChanged = true;

                        if (hasSortFields == false && fl.HasSortedFields)
                            hasSortFields = true;

                        if (hasGroupByFields == false && fl.HasGroupBySortFields)
                            hasGroupByFields = true;
                    }
                }
            }

            return new SortGroupVersionStatus(isSortVersionChanged, isGroupByVersionChanged, hasSortFields, hasGroupByFields);
        }

		/// <summary>
		/// Immutable snapshot of the four flags, so VerifySort can take it before and after sorting
		/// and compare.
		/// </summary>
		private struct SortGroupVersionStatus
		{
            private bool _isSortVersionChanged;
            private bool _isGroupByVersionChanged;
            private bool _hasSortFields;
            private bool _hasGroupByFields;

            internal SortGroupVersionStatus(bool isSortVersionChanged, bool isGroupByVersionChanged,
                bool hasSortFields, bool hasGroupByFields )
            {
                _hasGroupByFields = hasGroupByFields;
                _hasSortFields = hasSortFields;
                _isGroupByVersionChanged = isGroupByVersionChanged;
                _isSortVersionChanged = isSortVersionChanged;
            }

            internal bool HasSortFields
            {
                get
                {
                    return _hasSortFields;
                }
            }

            internal bool HasGroupByFields
            {
                get
                {
                    return _hasGroupByFields;
                }
            }

            internal bool IsSortVersionChanged
            {
                get
                {
                    return _isSortVersionChanged;
                }
            }

            internal bool IsGroupByVersionChanged
            {
                get
                {
                    return _isGroupByVersionChanged;
                }
            }
        }
        #endregion // GetSortGroupByVersionStatus	
    
        #region InitializeFieldLayout

        private void InitializeFieldLayout( FieldLayout fl )
        {
            // Nothing happens when the layout is unchanged.
            if ( fl != _fieldLayout )
            {
                // The property listener moves from the old layout to the new one; an empty
                // property name subscribes to every property.
                if (_fieldLayout != null)
                    PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)this.FieldLayout, this, string.Empty);

                _fieldLayout = fl;

                if (_fieldLayout != null)
                    PropertyChangedEventManager.AddListener((INotifyPropertyChanged)this.FieldLayout, this, string.Empty);

				// The collections need the layout to create and show records.
				_unsortedRecords.InitializeFieldLayout(_fieldLayout);
				_sortedRecords.InitializeFieldLayout(_fieldLayout);

				if (_groups != null)
					_groups.InitializeFieldLayout(_fieldLayout);

                ViewableRecordCollection vrc = this.ViewableRecords;
                if ( null != vrc )
                    vrc.DirtySpecialRecords( false );

				// Resolved filters are told of the newly assigned layout.
				if (_recordFiltersResolved != null && _fieldLayout != null)
					_recordFiltersResolved.OnFieldLayoutAdded(_fieldLayout);
            }
        }
        #endregion //InitializeFieldLayout

        #region MapAssociatedGroupByRecords

        /// <summary>
        /// Adds matching group-by records of two collections to the association map, recursively.
        /// Collections match only if both group by the same field (same name and cloned from each
        /// other) or both hold layout groups; groups are then matched by value key.
        /// </summary>
        private void MapAssociatedGroupByRecords(RecordCollectionBase collection, RecordCollectionBase associatedCollection)
        {
            if (collection == null || collection.Count == 0 ||
                associatedCollection == null || associatedCollection.Count == 0)
            {
                return;
            }

            DataPresenterExportControlBase dp = this.DataPresenter as DataPresenterExportControlBase;

            if (collection.GroupByField != null)
            {
                if (associatedCollection.GroupByField == null)
                    return;

                string groupByFieldName = collection.GroupByField.Name;
                if (groupByFieldName != associatedCollection.GroupByField.Name)
                    return;

                // The name alone is not enough: the associated field must be the original of this
                // collection's cloned field.
                if (dp != null && dp.GetClonedField(associatedCollection.GroupByField) != collection.GroupByField)
                    return;
            }
            else
            {
                if (associatedCollection.GroupByField != null)
                    return;

                // if the groupby field is null (like in the field layout case), the collection will 
                // contain the GroupByRecord(s).
                if (!(collection[0] is GroupByRecord) || !(associatedCollection[0] is GroupByRecord))
                    return;
            }

            Dictionary<object, GroupByRecord> collMap = new Dictionary<object, GroupByRecord>(collection.Count);

            foreach (Record item in collection)
            {
                GroupByRecord gbr = item as GroupByRecord;

                // Keys come from GetValueKey, so equal group values produce equal keys.
                if (gbr != null)
                    collMap[RecordCollectionBase.GetValueKey(gbr.Value)] = gbr;
            }

            Dictionary<GroupByRecord, GroupByRecord> matchedRecords = new Dictionary<GroupByRecord, GroupByRecord>(collection.Count + 10);

            foreach (Record item in associatedCollection)
            {
                GroupByRecord gbr = item as GroupByRecord;

                if (gbr != null)
                {
                    object key = RecordCollectionBase.GetValueKey(gbr.Value);

                    if (gbr.RecordType == RecordType.GroupByFieldLayout)
                    {
                        // Use the cloned field layout as the key so a match can be found.
                        FieldLayout fl = key as FieldLayout;

                        // A layout group's value is the associated layout, so it is replaced by
                        // its clone to match this side's key.
                        if (fl != null && dp != null)
                            key = dp.GetClonedFieldLayout(fl);
                    }

                    GroupByRecord matchedGbr;

                    // Groups without a counterpart are left unmapped.
                    if (collMap.TryGetValue(key, out matchedGbr))
                        matchedRecords.Add(matchedGbr, gbr);
                }
            }

            // Descends only when both collections have further group-by levels.
            bool checkChildCollections = RecordCollectionBase.HasAdditionalGroupByFields(collection.FieldLayout, collection.GroupByField) &&
                RecordCollectionBase.HasAdditionalGroupByFields(associatedCollection.FieldLayout, associatedCollection.GroupByField);

            foreach (var kvp in matchedRecords)
            {
                _associatedRecordMap.Add(kvp.Key, kvp.Value);

                if (checkChildCollections)
                    MapAssociatedGroupByRecords(kvp.Key.ChildRecords, kvp.Value.ChildRecords);
            }
        }

        #endregion //MapAssociatedGroupByRecords	

        #region OnBindingListChanged

        /// <summary>
        /// Translates a binding list ListChanged event into the matching incremental update, or
        /// into a reset when one is pending.
        /// </summary>
        private void OnBindingListChanged(object sender, ListChangedEventArgs e)
        {
            IList list = sender as IList;

            // Events from a list that is no longer the source or the binding list are ignored.
            if (list != _sourceItems && list != _bindingList)
                return;

            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // A pending reset covers the change, so it runs now instead of applying an
                    // incremental update to stale records.
                    if (this.IsResetPending)
                        this.OnSourceCollectionReset();
                    else
                        this.OnSourceCollectionAddOrRemove(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list[e.NewIndex], e.NewIndex));
                    break;

                // The list no longer holds the removed item, so the record in that slot stands in
                // for it; RemoveRecordHelper only uses the index.
                case ListChangedType.ItemDeleted:
                    if (this.IsResetPending)
                        this.OnSourceCollectionReset();
                    else
                        this.OnSourceCollectionAddOrRemove(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (object)_unsortedRecords.SparseArray.GetItem(e.NewIndex, false), e.NewIndex));
                    break;

                case ListChangedType.ItemChanged:
                    {
                        int index = e.NewIndex;
                        DataRecord record = null;

                        if (index >= 0 && index < _unsortedRecords.Count)
                            record = _unsortedRecords.SparseArray.GetItem(index, false) as DataRecord;

                        // A record never created has nothing to refresh.
                        if (record == null)
                            return;

                        // Without a property descriptor the whole item changed, so the record is
                        // rebound to the item at that index and all its cells are refreshed.
                        if (e.PropertyDescriptor == null)
                        {
                            if (list != null && list.Count > index)
                                record.InitializeDataItem(list[index], index);

                            record.RefreshCellValues(true, true);
                            this.OnDataChanged(DataChangeType.RecordDataChange, record, null);
                        }
                        else
                        {
                            // Otherwise only the named property's cell is refreshed.
                            record.RefreshCellValue(e.PropertyDescriptor.Name, true);
                        }
                        break;
                    }

                case ListChangedType.ItemMoved:
                    // A move goes to the move handler with the record at the old index.
                    if (this.IsResetPending)
                        this.OnSourceCollectionReset();
                    else
                        this.OnSourceCollectionItemMoved(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, (object)_unsortedRecords[e.OldIndex], e.NewIndex, e.OldIndex));
                    break;

                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                case ListChangedType.PropertyDescriptorChanged:
                    {
                        FieldLayout.LayoutPropertyDescriptorProvider provider = this.GetPropertyDescriptorProvider();

                        // Schema changes go to the presenter's field layouts, with the provider of
                        // the first record or of the typed list.
                        if (provider != null && provider.FieldLayout.DataPresenter != null)
                            provider.FieldLayout.DataPresenter.FieldLayouts.OnListMetaDataChanged(e, provider.Provider);
                        break;
                    }

                case ListChangedType.Reset:
                    // Before the first reset, a Reset is deferred to the dispatcher.
                    if (_firstResetProcessed)
                        this.OnSourceCollectionReset();
                    else
                        this.PostDelayedReset();
                    break;
            }
        }

        #endregion //OnBindingListChanged

        #region OnChangeNotification

        /// <summary>
        /// Entry point for every source notification; synchronous controls ignore them. On the
        /// presenter's thread, queued notifications are processed before this one to keep their
        /// order. From another thread only property changes and ItemChanged events are accepted;
        /// they are queued and processed by one posted callback.
        /// </summary>
        private void OnChangeNotification(object sender, object eventArgs, bool isReset)
        {
            if (_dataPresenter.IsSynchronousControl)
                return;

            if (isReset)
            {
                // A collection Reset from a source whose binding list raises its own notifications
                // takes the normal path; any other reset discards the queued changes it
                // supersedes.
                if (!(eventArgs is NotifyCollectionChangedEventArgs) || _bindingList == null || !_bindingList.SupportsChangeNotification)
                {
                    // A reset makes any queued notifications obsolete.
                    lock (_asyncChangeList.SyncRoot)
                    {
                        _asyncChangePending = null;
                        _asyncChangeList.Clear();

                        // On the presenter's thread the reset is processed at once, while still
                        // holding the lock.
                        if (_dataPresenter.CheckAccess())
                        {
                            this.ProcessChangeNotification(sender, eventArgs);
                            return;
                        }
                    }
                }
            }

            if (_dataPresenter.CheckAccess())
            {
                this.ProcessQueuedChangeNotifications();
                this.ProcessChangeNotification(sender, eventArgs);
                return;
            }

            // Only item changes can be processed when raised on another thread.
            if (!(eventArgs is PropertyChangedEventArgs))
            {
                ListChangedEventArgs listArgs = eventArgs as ListChangedEventArgs;

                // Other argument types from another thread throw NotSupportedException, including
                // a reset that was not processed above.
                if (listArgs == null || listArgs.ListChangedType != ListChangedType.ItemChanged)
                    throw new NotSupportedException(DataPresenterBase.GetString("LE_NotSupportedException_14"));
            }

            lock (_asyncChangeList.SyncRoot)
            {
                _asyncChangeList.Add(new ChangeNotification(sender, eventArgs));

                // The callback is posted at DataBind priority and only once until the queue is
                // drained.
                if (_asyncChangePending == null)
                    _asyncChangePending = _dataPresenter.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                        new GridUtilities.MethodDelegate(this.OnDelayedChange));
            }
        }

        #endregion //OnChangeNotification

        #region OnCollectionViewCurrentChanged

        private void OnCollectionViewCurrentChanged(object sender, EventArgs e)
        {
            this.SetActiveRecordFromCurrentItem(true);
        }

        #endregion //OnCollectionViewCurrentChanged

        #region OnCollectionViewCurrentChanging

        private void OnCollectionViewCurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            // The move comes from SetCurrentItemFromActiveRecord, so there is nothing to commit.
            if (_isSynchronizingWithCurrentItem)
                return;

            if (null == _dataPresenter ||
                null == _collectionView ||
                false == ((FrameworkElement)this._dataPresenter).IsInitialized ||
                !this._dataPresenter.IsSynchronizedWithCurrentItem)
                return;

            // Only when grid and view currently agree does a move mean leaving the active record.
            if (!this.IsInSyncWithCurrentPosition)
                return;

            // Commit the edit of the active cell before the current item changes.
            Cell activeCell = _dataPresenter.ActiveCell;

            if (activeCell != null && activeCell.IsInEditMode && !activeCell.Record.IsAddRecord)
            {
                // The second flag is true when the change cannot be canceled.
                activeCell.EndEditMode(true, !e.IsCancelable);

                // If the cell is still editing, for example because its value failed to commit, a
                // cancelable move is canceled.
                if (activeCell.IsInEditMode && e.IsCancelable)
                    e.Cancel = true;
            }
        }

        #endregion //OnCollectionViewCurrentChanging

        #region OnDelayedChange

        private void OnDelayedChange()
        {
            this.ProcessQueuedChangeNotifications();
        }

        #endregion //OnDelayedChange

        #region OnFieldLayoutPropertyChanged

        private void OnFieldLayoutPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GroupByVersion":
                case "SortVersion":
                    // Only child managers of non-synchronous controls react here, by posting
                    // VerifySort at Render priority; each change posts its own call.
                    if (_dataPresenter != null && _parentRecord != null && !_dataPresenter.IsSynchronousControl)
                        _dataPresenter.Dispatcher.BeginInvoke(DispatcherPriority.Render, new VerifySortDelegate(this.VerifySort));
                    break;
            }
        }

        #endregion //OnFieldLayoutPropertyChanged

        #region OnSortGroupByVersionChanged

        private void OnSortGroupByVersionChanged()
        {
            // Cleared first so a later tracker can post again.
            _trackSortGroupOperationPending = null;
            this.VerifySort();
        }

        #endregion //OnSortGroupByVersionChanged	

        #region OnSourceCollectionAddOrRemove

        /// <summary>
        /// Applies an Add or Remove notification. Removals repeat at the same index, since each
        /// removal shifts the next item into it. Additions are inserted one by one, with the add
        /// record and already-synced items handled specially, and the scroll position may be
        /// shifted to keep the view steady.
        /// </summary>
        private void OnSourceCollectionAddOrRemove(NotifyCollectionChangedEventArgs e)
        {
            if (_sourceItems == null)
                return;

            DataRecord record = null;
            IList items = null;
            int index = -1;

            // New items take precedence; a notification carrying neither list leaves index at -1.
            if (e.NewItems != null)
            {
                items = e.NewItems;
                index = e.NewStartingIndex;
            }
            else if (e.OldItems != null)
            {
                items = e.OldItems;
                index = e.OldStartingIndex;
            }

            // An unknown position cannot be mapped, so a delayed reset is requested.
            if (index < 0)
            {
                this.PostDelayedReset();
                return;
            }

            int sortedIndex = index;

            foreach (object item in items)
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // The index is not advanced: removing 3 items at index 4 removes slot 4 three
                    // times, that is old items 4, 5 and 6.
                    this.RemoveRecordHelper(index);
                    continue;
                }

                record = null;

                if (items.Count == 1)
                {
                    // During AddNew the add record is used for the new item; when adding on top,
                    // it goes to the stored offset.
                    if (_inAddNew)
                    {
                        record = this.CurrentAddRecord;

                        if (this.IsAddRecordOnTop)
                            sortedIndex = _newRecordOnTopOffset;
                    }
                    else
                    {
                        // Where the new record goes in the sorted records.
                        sortedIndex = _sortedRecords.ViewableRecords.GetSortedIndexFromUnsortedIndex(index);

                        // If the records are already in sync with the list then the add record was committed.
                        IList list = this.List;

                        // When the unsorted records already hold as many entries as the list, the
                        // item already has a record, normally the add record that was just
                        // committed.
                        if (list != null && _unsortedRecords.SparseArray.Count == list.Count)
                        {
                            record = this.CurrentAddRecord;

                            if (record != null)
                            {
                                // The add record is rebound only when its data item equals the
                                // reported item.
                                if (record.IsDataItemEqual(item))
                                    record.InitializeDataItem(item, index);

                                this.BumpUnderlyingDataVersion();
                                // The commit is complete, so the committed record is forgotten.
                                _recordBeingCommitted = null;
                                this.OnDataChanged(DataChangeType.AddRecord, record, null);
                            }
                            else if (index >= 0 && index < _unsortedRecords.Count)
                            {
                                record = _unsortedRecords[index];

                                // With no add record, the existing record at that index is
                                // refreshed if it is shown.
                                if (record != null && record.AssociatedRecordPresenter != null)
                                    record.RefreshCellValues(false, true);
                            }

                            // Nothing is inserted in this case.
                            return;
                        }

                        record = null;
                    }
                }

                // With no records yet, a full reset is used instead, which also assigns the
                // layout.
                if (_unsortedRecords.Count == 0)
                {
                    this.OnSourceCollectionReset();
                    return;
                }

                if (record == null)
                    record = DataRecord.Create(_sortedRecords, item, false, index);

                // FireInitializeRecord runs only after insertion, so handlers see the record in
                // its collections.
                this.InsertRecord(index, sortedIndex, record, true);
                record.DirtyScrollCount();
                this.BumpUnderlyingDataVersion();
                record.FireInitializeRecord();
                // The next item of the same notification goes after this one.
                index++;

                this.OnDataChanged(DataChangeType.AddRecord, record, null);

                // Keep the records in view from shifting when a record is inserted before them.
                if (_dataPresenter.ScrollBehaviorOnListChange == ScrollBehaviorOnListChange.PreserveRecordsInView && !record.IsFixed)
                {
                    System.Windows.Controls.Primitives.IScrollInfo scrollInfo = _dataPresenter.ScrollInfo;

                    if (scrollInfo != null)
                    {
                        ViewBase view = _dataPresenter.CurrentViewInternal;
                        bool isHorizontal = view.HasLogicalOrientation && view.LogicalOrientation == System.Windows.Controls.Orientation.Horizontal;

                        // Adjusts only when content can scroll in the view's orientation.
                        if (isHorizontal && scrollInfo.ExtentWidth > scrollInfo.ViewportWidth ||
                            !isHorizontal && scrollInfo.ExtentHeight > scrollInfo.ViewportHeight)
                        {
                            int scrollCount = record.ScrollCountInternal;
                            IViewPanelInfo panelInfo = (IViewPanelInfo)_dataPresenter;

                            // A record inserted at or before the current scroll position pushes it
                            // forward. Example: at position 20, a record with scroll count 1
                            // inserted at 5 moves it to 21.
                            if (scrollCount > 0 && record.OverallScrollPosition <= panelInfo.OverallScrollPosition)
                                panelInfo.OverallScrollPosition = panelInfo.OverallScrollPosition + scrollCount;
                        }
                    }
                }
            }
        }

        #endregion //OnSourceCollectionAddOrRemove

        #region OnSourceCollectionItemMoved

        /// <summary>
        /// Moves one record within the unsorted records and, where sorting does not decide its
        /// place, within the sorted records.
        /// </summary>
        private void OnSourceCollectionItemMoved(NotifyCollectionChangedEventArgs e)
        {
            int newIndex = e.NewStartingIndex;
            int oldIndex = e.OldStartingIndex;

            // Indexes outside the current records are ignored.
            if (newIndex < 0 || newIndex > _unsortedRecords.Count - 1)
                return;

            if (oldIndex < 0 || oldIndex > _unsortedRecords.Count - 1)
                return;

            // Both sorted indexes are computed before the unsorted records change.
            int oldSortedIndex = _sortedRecords.ViewableRecords.GetSortedIndexFromUnsortedIndex(oldIndex);
            int newSortedIndex = _sortedRecords.ViewableRecords.GetSortedIndexFromUnsortedIndex(newIndex);

            Record record = _unsortedRecords.SparseArray.GetItem(oldIndex, false);
            _unsortedRecords.SparseArray.RemoveAt(oldIndex);
            _unsortedRecords.SparseArray.Insert(newIndex, record);

            // Sorted records keep the place the sort gave them.
            bool moveSortedRecord = !_isSorted;
            DataRecord dataRecord = record as DataRecord;

            if (dataRecord != null)
            {
                // Don't move an add record being committed or a record inserted at the top.
                if (dataRecord == _recordBeingCommitted && dataRecord.IsAddRecord)
                    moveSortedRecord = false;
                else
                {
                    IList<DataRecord> recordsOnTop = this.RecordsInsertedAtTop;

                    // Records inserted at the top keep their place.
                    if (recordsOnTop != null && recordsOnTop.Contains(dataRecord))
                        moveSortedRecord = false;
                }
            }

            // Example: moving unsorted record 1 to 3 moves its sorted record only if the two
            // sorted positions differ.
            if (moveSortedRecord && newSortedIndex != oldSortedIndex)
                _sortedRecords.ViewableRecords.MoveRecord(record, newSortedIndex, oldSortedIndex);

            this.BumpUnderlyingDataVersion();

            // Raised with the record now at newIndex.
            _unsortedRecords.OnCollectionChanged(NotifyCollectionChangedAction.Move, _unsortedRecords[newIndex], newIndex, oldIndex);

            this.OnDataChanged(DataChangeType.ItemMoved, dataRecord, null);
        }

        #endregion //OnSourceCollectionItemMoved

        #region OnSourceCollectionChanged

        /// <summary>
        /// Handles INotifyCollectionChanged notifications. After the first reset, a Reset from a
        /// view can mean the source collection or the usable list changed, which leads to a full
        /// rebind; with a notifying binding list the events are then skipped.
        /// </summary>
        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_firstResetProcessed)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset && _collectionView != null)
                {
                    // A different collection behind the same view means a full rebind.
                    if (_collectionView.SourceCollection != _underlyingSourceItems)
                    {
                        this.SetDataSource(_collectionView, false);
                        return;
                    }

                    // VerifyListSourceToUse returns true when the list to use changed, for example
                    // when the view gained sorting, so the source is rebound.
                    if (this.VerifyListSourceToUse())
                    {
                        this.SetDataSource(_collectionView, false);
                        return;
                    }
                }

                // The binding list notifications are processed instead.
                if (_bindingList != null && _bindingList.SupportsChangeNotification)
                    return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Move:
                    // A pending reset or indexes that cannot be mapped trigger a full reset.
                    if (this.IsResetPending || this.TreatUpdatesAsResets)
                        this.OnSourceCollectionReset();
                    else
                        this.OnSourceCollectionItemMoved(e);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    {
                        // Without both item lists there is nothing to apply.
                        if (e.OldItems == null || e.NewItems == null)
                            break;

                        if (this.IsResetPending || this.TreatUpdatesAsResets)
                        {
                            this.OnSourceCollectionReset();
                            break;
                        }

                        int startIndex = e.OldStartingIndex;

                        // Same-sized replacements rebind the records in place; any other shape
                        // triggers a reset.
                        if (startIndex >= 0 && e.NewItems.Count == e.OldItems.Count)
                        {
                            for (int i = 0, count = e.OldItems.Count; i < count; i++)
                            {
                                DataRecord record = _unsortedRecords.SparseArray.GetItem(startIndex + i, false) as DataRecord;

                                if (record != null)
                                {
                                    record.InitializeDataItem(e.NewItems[i], startIndex + i);
                                    // Both flags true re-raise initialization for the rebound
                                    // record.
                                    record.FireInitializeRecord(true, true);
                                }
                            }
                        }
                        else
                        {
                            this.OnSourceCollectionReset();
                        }
                        break;
                    }

                case NotifyCollectionChangedAction.Reset:
                    // Before the first reset, the Reset is deferred.
                    if (_firstResetProcessed)
                        this.OnSourceCollectionReset();
                    else
                        this.PostDelayedReset();
                    break;

                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    if (this.IsResetPending || this.TreatUpdatesAsResets)
                        this.OnSourceCollectionReset();
                    else
                        this.OnSourceCollectionAddOrRemove(e);
                    break;
            }
        }

        #endregion //OnSourceCollectionChanged

        #region PostDelayedReset

        /// <summary>
        /// Requests a reset, doing it at once when it is cheap or cannot be posted. Example: with
        /// no records or no source it runs immediately; otherwise one callback is posted at
        /// DataBind priority.
        /// </summary>
        private void PostDelayedReset()
        {
            if (_unsortedRecords.Count == 0 || _sourceItems == null)
            {
                this.OnSourceCollectionReset();
                return;
            }

            // A reset is already queued.
            if (this.IsResetPending)
                return;

            if (_dataPresenter != null)
            {
                // Synchronous controls do not wait for the dispatcher.
                if (_dataPresenter.IsSynchronousControl)
                {
                    this.OnSourceCollectionReset();
                    return;
                }

                _resetOperationPending = _dataPresenter.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                    new GridUtilities.MethodDelegate(this.OnDelayedReset));
                return;
            }

            // Without a presenter there is no dispatcher to post to.
            this.OnSourceCollectionReset();
        }

        #endregion //PostDelayedReset

        #region ProcessChangeNotification

        /// <summary>
        /// Routes a notification by its argument type, whether it arrives directly or is replayed
        /// from the queue.
        /// </summary>
        private void ProcessChangeNotification(object sender, object eventArgs)
        {
            PropertyChangedEventArgs propertyArgs = eventArgs as PropertyChangedEventArgs;

            if (propertyArgs != null)
            {
                DataRecord record = sender as DataRecord;

                // Deleted records ignore late property changes.
                if (record != null && !record.IsDeleted)
                {
                    // An empty property name means all properties changed.
                    if (propertyArgs.PropertyName == string.Empty)
                    {
                        record.RefreshCellValues(true, true);
                        this.OnDataChanged(DataChangeType.RecordDataChange, record, null);
                    }
                    else
                    {
                        record.RefreshCellValue(propertyArgs.PropertyName, true);
                    }
                }

                return;
            }

            NotifyCollectionChangedEventArgs collectionArgs = eventArgs as NotifyCollectionChangedEventArgs;

            if (collectionArgs != null)
            {
                this.OnSourceCollectionChanged(sender, collectionArgs);
                return;
            }

            ListChangedEventArgs listArgs = eventArgs as ListChangedEventArgs;

            if (listArgs != null)
                this.OnBindingListChanged(sender, listArgs);
        }

        #endregion //ProcessChangeNotification

        #region RemoveRecordHelper

        /// <summary>
        /// Removes the record at an unsorted index with all side effects: ends the active cell's
        /// edit, keeps the scroll position steady, drops selections, marks the record deleted, and
        /// picks a new active record unless DeleteRecord is running.
        /// </summary>
        private void RemoveRecordHelper(int index)
        {
            bool reselectRecord = false;
            int sortIndex = -1;

            DataRecord record = _unsortedRecords.SparseArray.GetItem(index, false) as DataRecord;

            if (record != null && record.IsActive)
            {
                // The sort index is kept to pick a nearby record afterwards.
                sortIndex = record.SortIndex;

                Cell activeCell = _dataPresenter.ActiveCell;

                // The edit is canceled (false) rather than committed.
                if (activeCell != null && activeCell.IsInEditMode)
                    activeCell.EndEditMode(false, true);
            }

            if (record != null)
            {
                // Keep the records in view from shifting when a record before them is removed.
                if (_dataPresenter.ScrollBehaviorOnListChange == ScrollBehaviorOnListChange.PreserveRecordsInView && !record.IsFixed)
                {
                    int scrollCount = record.ScrollCountInternal;
                    IViewPanelInfo panelInfo = (IViewPanelInfo)_dataPresenter;

                    // A record removed at or before the scroll position pulls it back by its
                    // scroll count. Example: at position 20, removing a record with scroll count 2
                    // at position 10 gives 18.
                    if (scrollCount > 0 && record.OverallScrollPosition <= panelInfo.OverallScrollPosition)
                        panelInfo.OverallScrollPosition = panelInfo.OverallScrollPosition - scrollCount;
                }

                if (record.IsSelected)
                {
                    _dataPresenter.SelectedItems.Records.Remove(record);
                    // The change event is raised asynchronously.
                    _dataPresenter.RaiseSelectedItemsChangedAsync(typeof(Record));
                }
                else
                {
                    SelectedCellCollection selectedCells = _dataPresenter.SelectedItems.Cells;
                    bool cellsRemoved = false;

                    // Iterated backwards so removals do not shift entries not yet visited.
                    for (int i = selectedCells.Count - 1; i >= 0; i--)
                    {
                        Cell cell = selectedCells[i];

                        if (cell != null && cell.Record == record)
                        {
                            selectedCells.RemoveAt(i);
                            cellsRemoved = true;
                        }
                    }

                    if (cellsRemoved)
                        _dataPresenter.RaiseSelectedItemsChangedAsync(typeof(Cell));
                }
            }

            this.RemoveAt(index, true);

            if (record != null)
            {
                // Read after the removal; add records are not marked deleted and do not trigger
                // reselection.
                bool wasActive = record.IsActive;

                if (!record.IsAddRecord)
                {
                    record.InternalSetIsDeleted();
                    record.DirtyScrollCount();
                }

                if (wasActive && !record.IsAddRecord)
                {
                    reselectRecord = true;
                    // The active record is cleared now and replaced below.
                    _dataPresenter.ActiveRecord = null;
                }
            }

            this.BumpUnderlyingDataVersion();

            // With an editable view, a removed add record is reset to a blank template with no
            // data item, and a new add record is prepared.
            if (record != null && record.IsAddRecord && _editableCollectionView != null)
            {
                record.SetDataItemHelper(null);
                record.InternalSetDataChanged(false);
                this.PrepareForNewCurrentAddRecord();
            }

            this.OnDataChanged(DataChangeType.RemoveRecord, record, null);

            // Inside DeleteRecord the active record stays cleared.
            if (reselectRecord && _recordBeingDeleted == null)
                this.ReselectRecordAtSortedIndex(sortIndex);
        }

        #endregion //RemoveRecordHelper

        #region SortByFieldLayout

        /// <summary>
        /// Sorts the specified list of <see cref="Record"/> objects by their <see cref="FieldLayout"/>
        /// objects. Returns an array containing the array indexes in the sorted list where <see cref="FieldLayout"/>
        /// objects change.
        /// </summary>
        /// <param name="records">Array of <see cref="Record"/> objects to sort by <see cref="FieldLayout"/>.</param>
		/// <param name="segments">Returned array of the indexes where each segment of records with the same <see cref="FieldLayout"/> ends.</param>
		private void SortByFieldLayout( Record[] records, out int[] segments )
        {
            // Records with the same field layout as the record at 'layoutsStartRecordsAt' are moved
            // right after it, so that the end result is grouped by field layout.
            // Example, if you had the following records with their field layouts:
            // FL1, FL2, FL2, FL3, FL1
            // The sorted list would be:
            // FL1, FL1, FL2, FL2, FL3

            int layoutsStartRecordsAt = 0;
            // Holds the index where each layout's run ends. Example: FL1, FL2, FL2, FL3, FL1
            // becomes FL1, FL1, FL2, FL2, FL3 with ends 2, 4 and 5.
            List<int> segList = new List<int>( 4 );

            while ( layoutsStartRecordsAt < records.Length )
            {
                FieldLayout curFlayout = records[layoutsStartRecordsAt].FieldLayout;

                // Records after layoutsStartRecordsAt are scanned for the same layout.
                layoutsStartRecordsAt++;

                for ( int i = layoutsStartRecordsAt; i < records.Length; i++ )
                {
                    Record curRecord = records[i];
                    if ( curFlayout == curRecord.FieldLayout )
                    {
                        if ( i != layoutsStartRecordsAt )
                        {
                            // The swap can change the relative order of records of later layouts
                            // before their run is sorted.
                            records[i] = records[layoutsStartRecordsAt];
                            records[layoutsStartRecordsAt] = curRecord;
                        }

                        layoutsStartRecordsAt++;
                    }
                }
                // The end index of the run just finished.
                segList.Add( layoutsStartRecordsAt );
            }

            segments = segList.ToArray( );
        }

		#endregion //SortByFieldLayout

		#region SortHelper

		/// <summary>
		/// Sorts each layout run separately with a comparer for that layout, then moves fixed
		/// records into place unless grouping follows.
		/// </summary>
		private void SortHelper( Record[] records, bool hasGroupByFields, out bool hasMultipleFieldLayouts, bool areRecordsInUnsortedOrder )
		{
			int [] segments;
			this.SortByFieldLayout( records, out segments );

			// More than one run means several layouts.
			hasMultipleFieldLayouts = segments.Length > 1;

			Record [] tempRecords = new Record[ records.Length ];

			// After each pass the next run starts where the previous one ended. Example: ends 2, 4
			// and 5 give runs 0..1, 2..3 and 4..4.
			for ( int i = 0, currSegmentStartIndex = 0; i < segments.Length;
				++i,
				currSegmentStartIndex = i > 0 ? segments[i - 1] : 0  )
			{
				int segmentEndIndex = segments[i] - 1;

				FieldLayout flayout = records[currSegmentStartIndex].FieldLayout;
				// The run length sizes the comparer's cell info caches.
				SameFieldRecordsSortComparer comparer = new SameFieldRecordsSortComparer( flayout,
					segmentEndIndex + 1 - currSegmentStartIndex, areRecordsInUnsortedOrder );

				// tempRecords is scratch space for the merge sort.
				Infragistics.CoreUtilities.SortMergeGeneric<Record>( records, tempRecords, comparer, currSegmentStartIndex, segmentEndIndex );
			}

            // The fixed records are moved unless the records are about to be grouped.
            bool skipMoveFixedRecords = hasGroupByFields || (hasMultipleFieldLayouts && _dataPresenter.SortRecordsByDataType);

            // When grouping follows, fixed records are left to the groups.
            if (!skipMoveFixedRecords)
            {
                GridUtilities.MoveFixedRecords(records);

                // Fixed records are re-sorted among themselves when the layout asks for sorted
                // order.
                if (_fieldLayout != null && _fieldLayout.FixedRecordSortOrderResolved == FixedRecordSortOrder.Sorted)
                {
                	ViewableRecordCollection vrc = this.ViewableRecords;

                    if (vrc != null)
                        vrc.RefreshSortOrderOfFixedRecords();
                }
            }
        }
        #endregion

        #region SyncSortGroupByVersions

        private void SyncSortGroupByVersions()
        {
            if (_sortGroupByVersionTrackers != null && _sortGroupByVersionTrackers.Count > 0)
            {
                foreach (SortGroupVersionTracker tracker in _sortGroupByVersionTrackers.Values)
                {
                    // Copies each layout's current versions into its tracker.
                    if (tracker != null)
                        tracker.SyncVersionNumbers();
                }
            }
        }

        #endregion //SyncSortGroupByVersions

        #region UpdateSelectedItems

        /// <summary>
        /// Prunes the selection after a reset. Unselecting the discarded records is used when they
        /// are known and fewer than the selection; otherwise the selection is rebuilt from the
        /// items still valid.
        /// </summary>
        private static void UpdateSelectedItems(DataPresenterBase dp, ICollection<DataRecord> discardedRecords)
        {
            if ( null == dp )
                return;

            DataPresenterBase.SelectedItemHolder sd = dp.SelectedItems;
            bool hasRecords = sd.HasRecords;

            if ( false == hasRecords && false == sd.HasCells )
                return;

            int discardedRecordsCount = null != discardedRecords ? discardedRecords.Count : 0;
            // Cells are weighted five to one. Example: 10 discarded records with 51 selected
            // cells, or with 11 selected records, choose unselecting; 50 selected cells choose
            // rebuilding.
            int sizeTrigger = hasRecords ? discardedRecordsCount : discardedRecordsCount * 5;
            int selectedRecordsCount = hasRecords ? sd.Records.Count : sd.Cells.Count;

            // Unselect the discarded records if there are fewer of them than selected items.
            if (discardedRecords != null && selectedRecordsCount > sizeTrigger)
            {
                SelectedItemCollectionBase selected = hasRecords 
                    ? (SelectedItemCollectionBase)sd.Records 
                    : (SelectedItemCollectionBase)sd.Cells;

                // Batched so one change is raised.
                selected.BeginUpdate();

                try
                {
                    foreach(DataRecord rcd in discardedRecords)
                    {
                        UnselectItems( !hasRecords, rcd, sd );
                    }
                }
                finally
                {
                    selected.EndUpdate();
                }
            }
            else
            {
                if (hasRecords)
                {
                    List<Record> cachedSelectedRecords = new List<Record>();

                    foreach (Record rcd in sd.Records)
                    {
                        // Records still valid stay selected.
                        if (rcd.IsStillValid)
                            cachedSelectedRecords.Add(rcd);
                    }

                    // An empty result clears the selection.
                    if (cachedSelectedRecords.Count == 0)
                        dp.SelectedItems.InternalClearSelection(true, true, false);
                    else
                        dp.SelectedItems.Records.InternalAddRange(cachedSelectedRecords, true);
                }
                else
                {
                    List<Cell> cachedSelectedCells = new List<Cell>( );
                    DataRecord lastRecord = null;
                    bool lastRecordIsStillValid = false;

                    foreach ( Cell cell in sd.Cells )
                    {
                        // Call IsStillValid on the record only when the record changes.
                        DataRecord record = cell.Record;
                        if ( record != lastRecord )
                        {
                            lastRecord = record;
                            // Consecutive cells usually share a record, so validity is computed
                            // once per record.
                            lastRecordIsStillValid = record.IsStillValid;
                        }

                        if ( lastRecordIsStillValid )
                            cachedSelectedCells.Add( cell );
                    }

                    if ( cachedSelectedCells.Count == 0 )
                        dp.SelectedItems.InternalClearSelection( true, true, false );
                    else
                        dp.SelectedItems.Cells.InternalAddRange( cachedSelectedCells, true );
                }
            }
        }

        #endregion //UpdateSelectedItems

        #region UnselectItems

        /// <summary>
        /// Removes selection from a record, or from its allocated cells, and recursively from its
        /// allocated child records.
        /// </summary>
        private static void UnselectItems( bool cells, Record record, DataPresenterBase.SelectedItemHolder selected )
        {
            if ( cells )
            {
                DataRecord dr = record as DataRecord;

                if ( null != dr )
                {
                    FieldCollection fc = dr.FieldLayout.Fields;
                    int count = fc.Count;

                    for ( int i = 0; i < count; i++ )
                    {
                        // Only allocated cells can be selected.
                        Cell cell = dr.GetCellIfAllocated( fc[i] );

                        if ( null != cell && cell.IsSelected )
                        {
                            selected.Cells.InternalRemove( cell );
                        }
                    }
                }
            }
            else if ( record.IsSelected )
            {
                selected.Records.InternalRemove( record );
            }

            if ( record.HasChildrenInternal )
            {
                foreach ( Record r in record.ChildRecordsInternal.SparseArray.NonNullItems )
                {
                    UnselectItems( cells, r, selected );
                }
            }
        }
        #endregion // UnselectItems

        #region VerifyListSourceToUse

        /// <summary>
        /// Derives which list, binding list, editable view, wrapper and notification source to use
        /// for the current view and source, rewiring events when they change. Returns false when
        /// nothing changed and true otherwise.
        /// </summary>
        private bool VerifyListSourceToUse()
        {
            IList list = null;
            IBindingList bindingList = null;

            CollectionViewWrapper collViewWrapper = null;
            // An editable view takes priority over the list behind it.
            EditableCollectionViewProxy editableCollectionView = GetEditableCollectionViewProxy(_collectionView, _editableCollectionView);

            bool useCollectionView = editableCollectionView != null;

			CollectionView collView = _collectionView as CollectionView;

			if (useCollectionView == false)
            {
				// The underlying list can't be used if the collection view sorts or filters
				// or if the source is a CompositeCollection.
				if (_collectionView != null && (_collectionView.CanFilter && _collectionView.Filter != null || _collectionView.CanSort && _collectionView.SortDescriptions.Count > 0)
					|| _underlyingSourceItems is System.Windows.Data.CompositeCollection)
                {
                    // Sorting or filtering makes the view's order differ from the list, so no list
                    // is used and records follow enumeration.
                    list = null;
                }
                else
                { 
                    list = _underlyingSourceItems as IList;
                    bindingList = _underlyingSourceItems as IBindingList;

                    // A view that is itself a list serves as the list when the source is not one.
                    if (null == list)
                        list = _collectionView as IList;
                }
            }

            if (useCollectionView)
            {
				// The wrapper is reused when it wraps the same view and proxy, which keeps the
				// unchanged check below working by reference.
				if (this._collectionViewWrapper != null && this._collectionViewWrapper.View == collView
					&& this._collectionViewWrapper.EditableCollectionViewProxy == editableCollectionView)
                    collViewWrapper = this._collectionViewWrapper;
                else
					collViewWrapper = new CollectionViewWrapper(collView, editableCollectionView);

                list = collViewWrapper;
            }

			// Notifications come from the wrapper when one is used, else from the source items.
			INotifyCollectionChanged notifyCollectionChanged = collViewWrapper != null ?
				(INotifyCollectionChanged)collViewWrapper : _sourceItems as INotifyCollectionChanged;

            if (list == _list && bindingList == this._bindingList
                && editableCollectionView == this._editableCollectionView
				&& collViewWrapper == this._collectionViewWrapper
				&& notifyCollectionChanged == _notifyCollectionChangedHooked)
            {
                // Even when nothing changed, an add record that is no longer allowed is removed.
                if (!this.DataSourceAllowsAddNew)
                    this.ClearAddRecordOnDataSourceChange();

                return false;
            }

            // Recomputed below; cleared so a stale item type is not used.
            _typeWithPublicCtor = null;
            _list = list;
            _editableCollectionView = editableCollectionView;
            _collectionViewWrapper = collViewWrapper;

            _dataSourceRaisesCellValueChangeEvents = false;

            if (bindingList != this._bindingList)
            {
				// Listening moves from the old binding list to the new one.
				if (_bindingList != null)
					BindingListChangedEventManager.RemoveListener(_bindingList, this); 
            
                _bindingList = bindingList;

                if (null != _bindingList)
                {
                    IRaiseItemChangedEvents raiseChangedEvents = _underlyingSourceItems as IRaiseItemChangedEvents;

                    // The item changed events of the list are not honored when working off a CollectionView.
                    if (collView == null)
                        _dataSourceRaisesCellValueChangeEvents = 
                            raiseChangedEvents == null || raiseChangedEvents.RaisesItemChangedEvents;

                    BindingListChangedEventManager.AddListener(this._bindingList, this);
                }
            }

            // Stop listening to the previous source and hook up to the new one.
            if (notifyCollectionChanged != _notifyCollectionChangedHooked)
            {
                if (_notifyCollectionChangedHooked != null)
                    CollectionChangedEventManager.RemoveListener(_notifyCollectionChangedHooked, this);

                if (notifyCollectionChanged != null)
                    CollectionChangedEventManager.AddListener(notifyCollectionChanged, this);

                _notifyCollectionChangedHooked = notifyCollectionChanged;
            }

            ITypedList typedList = null;

            if (_underlyingSourceItems == null)
            {
                // Without a source nothing can be inferred.
                _canGetPropertiesFromDataSourceWithoutItems = false;
            }
            else
            {
                Type itemType;
                // Gets the typed list and the item type from the containing list.
                typedList = Infragistics.Windows.Internal.PropertyDescriptorProvider.GetTypedListFromContainingList(_underlyingSourceItems, out itemType);

                _canGetPropertiesFromDataSourceWithoutItems = typedList != null || itemType != null;

                // Remember the item type if new items can be created with its public ctor.
                if (itemType != null && !itemType.IsAbstract)
                {
                    // Primitive types are accepted without a constructor check; others need a
                    // public parameterless constructor.
                    if (itemType.IsPrimitive ||
                        itemType.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.CreateInstance,
                            null, Type.EmptyTypes, null) != null)
                        _typeWithPublicCtor = itemType;
                }
            }

            // Only the root manager builds layouts from the typed list.
            if (_parentRecord == null && _dataPresenter != null)
                _typedListDefaultProvider = _dataPresenter.FieldLayouts.InitializeFieldLayoutStructureFromTypedList(typedList);
            else
                _typedListDefaultProvider = null;

            if (!this.DataSourceAllowsAddNew)
                this.ClearAddRecordOnDataSourceChange();

			return true;
        }
        #endregion // VerifyListSourceToUse

        #region VerifyRootDataSource

        private void VerifyRootDataSource()
        {
            // Child managers get their source from the parent record instead.
            if (null != this._parentRecord)
                return;

            // The root asks the presenter to assign a source it has not pushed yet.
            if (this._dataPresenter != null && null == this.DataSource)
                this._dataPresenter.VerifyRecordManagerDataSource();
        }

        #endregion //VerifyRootDataSource	
    
        #endregion Private Methods

        #region IWeakEventListener Members

        /// <summary>
        /// Dispatches weak events by manager type and argument type; unmatched events return false.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CurrentChangedEventManager ))
            {
                this.OnCollectionViewCurrentChanged(sender, e);
                return true;
            }
            else if (managerType == typeof(CurrentChangingEventManager) && e is CurrentChangingEventArgs )
            {
                this.OnCollectionViewCurrentChanging(sender, (CurrentChangingEventArgs)e);
                return true;
            }
            else if (managerType == typeof(CollectionChangedEventManager) && e is NotifyCollectionChangedEventArgs)
            {
                // A collection Reset is flagged so OnChangeNotification can treat it specially.
                this.OnChangeNotification(sender, e, ((NotifyCollectionChangedEventArgs)e).Action == NotifyCollectionChangedAction.Reset);
                return true;
            }
            else if (managerType == typeof(BindingListChangedEventManager) && e is ListChangedEventArgs)
            {
                this.OnChangeNotification(sender, e, ((ListChangedEventArgs)e).ListChangedType == ListChangedType.Reset);
                return true;
            }
            else if (managerType == typeof(PropertyChangedEventManager) && e is PropertyChangedEventArgs)
            {
                // Field layout property changes arrive here through InitializeFieldLayout's
                // listener.
                this.OnFieldLayoutPropertyChanged(sender, e as PropertyChangedEventArgs);
                return true;
            }

            return false;
        }

        #endregion

        #region BeginUpdateInformation Class

        /// <summary>
        /// State for a BeginUpdate batch: the nesting count, deferred viewable record notifications
        /// and which collections should get a reset instead.
        /// </summary>
        internal class BeginUpdateInformation
        {
            private RecordManager _recordManager;
            internal int _beginUpdateCount;
            private Infragistics.Windows.Helpers.HashSet _pendingResetVRCs;
            private List<PendingNotificationInfo> _pendingNotificationList;
            /// <summary>
            /// Set through EndUpdate's argument; the outermost EndUpdate bumps the scroll count
            /// version when it is set.
            /// </summary>
            internal bool _dirtyScrollCount;
            /// <summary>
            /// Read at the end of processing to notify the root collection of dirtied scroll
            /// counts.
            /// </summary>
            internal bool _scrollCountDirtied;

            internal BeginUpdateInformation(RecordManager recordManager)
            {
                _recordManager = recordManager;
            }

            private List<PendingNotificationInfo> PendingNotificationList
            {
                get
                {
                    if (_pendingNotificationList == null)
                        _pendingNotificationList = new List<PendingNotificationInfo>();

                    return _pendingNotificationList;
                }
            }

            private Infragistics.Windows.Helpers.HashSet PendingResetVRCs
            {
                get
                {
                    if (_pendingResetVRCs == null)
                        _pendingResetVRCs = new Infragistics.Windows.Helpers.HashSet();

                    return _pendingResetVRCs;
                }
            }

            internal void EnqueNotification(ViewableRecordCollection vrc, EventArgs eventArgs)
            {
                // A reset marks the collection for a single reset; the event is still listed.
                if (eventArgs is NotifyCollectionChangedEventArgs &&
                    NotifyCollectionChangedAction.Reset == ((NotifyCollectionChangedEventArgs)eventArgs).Action)
                    this.PendingResetVRCs.Add(vrc);

                this.PendingNotificationList.Add(new PendingNotificationInfo(vrc, eventArgs));
            }

            internal bool HasPendingResetNotification(ViewableRecordCollection vrc)
            {
                return _pendingResetVRCs != null && _pendingResetVRCs.Exists(vrc);
            }

            /// <summary>
            /// Flushes the batch. A collection with two or more notifications gets one reset; the
            /// others raise their single notification. Example: if A had one Add and B had an Add
            /// and a Remove, A's Add is raised and B is reset.
            /// </summary>
            internal void ProcessPendingNotifications()
            {
                ViewableRecordCollection rootVrc = _recordManager.ViewableRecords;
                bool rootScrollCountDirtied = false;
                List<PendingNotificationInfo> notifications = _pendingNotificationList;

                if (notifications != null && notifications.Count > 0)
                {
                    // A collection with more than one notification gets a reset instead.
                    Infragistics.Windows.Helpers.HashSet notifiedVrcs = new Infragistics.Windows.Helpers.HashSet();

                    for (int i = 0, count = notifications.Count; i < count; i++)
                    {
                        PendingNotificationInfo info = notifications[i];

                        // The second notification for a collection marks it for reset.
                        if (notifiedVrcs.Exists(info._vrc))
                            this.PendingResetVRCs.Add(info._vrc);
                        else
                            notifiedVrcs.Add(info._vrc);
                    }

                    for (int i = 0, count = notifications.Count; i < count; i++)
                    {
                        PendingNotificationInfo info = notifications[i];

                        if (_pendingResetVRCs == null || !_pendingResetVRCs.Exists(info._vrc))
                        {
                            // Unknown argument types also lead to a reset.
                            if (info._eventArgs is NotifyCollectionChangedEventArgs)
                                info._vrc.RaiseCollectionChanged((NotifyCollectionChangedEventArgs)info._eventArgs);
                            else if (info._eventArgs is PropertyChangedEventArgs)
                                info._vrc.RaisePropertyChangedEvent(((PropertyChangedEventArgs)info._eventArgs).PropertyName);
                            else
                                this.PendingResetVRCs.Add(info._vrc);
                        }
                    }

                    if (_pendingResetVRCs != null)
                    {
                        foreach (ViewableRecordCollection vrc in _pendingResetVRCs)
                        {
                            MainRecordSparseArray sparseArray = vrc.RecordCollectionSparseArray;

                            if (sparseArray != null)
                            {
                                // Reset collections also dirty their scroll counts.
                                sparseArray.DirtyScrollCount();

                                if (vrc == rootVrc)
                                    rootScrollCountDirtied = true;
                            }

                            vrc.RaiseChangeEvents(true);
                        }
                    }
                }

                // If scroll counts were dirtied but the root collection was not reset, it is told
                // separately.
                if (rootVrc != null && _scrollCountDirtied && !rootScrollCountDirtied)
                    rootVrc.OnScrollCountDirtiedHelper();
            }

            private class PendingNotificationInfo
            {
                internal ViewableRecordCollection _vrc;
                internal EventArgs _eventArgs;

                internal PendingNotificationInfo(ViewableRecordCollection vrc, EventArgs eventArgs)
                {
                    _vrc = vrc;
                    _eventArgs = eventArgs;
                }
            }
        }

        #endregion //BeginUpdateInformation Class

		#region RecordsSortComparer

        /// <summary>
        /// Compares records by their fixed location, their field layout and their sorted field values.
        /// </summary>
        internal class RecordsSortComparer : IComparer, IComparer<Record>
        {
            /// <summary>
            /// Compares records by fixed location first, then by layout index and sorted field
            /// values, and by data item index on ties. With originalUnsortedOrder true, the field
            /// comparison is skipped.
            /// </summary>
            private bool _originalUnsortedOrder;

            /// <summary>
            /// Cache of group-by evaluators per field, created on first lookup.
            /// </summary>
            private Dictionary<Field, IGroupByEvaluator> _groupByEvaluators;

            private Dictionary<Field, CellTextConverterInfo> _cellTextConverters = new Dictionary<Field, CellTextConverterInfo>( );
            private Dictionary<FieldLayout, SameFieldRecordsSortComparer> _sameFieldRecordComparers
                = new Dictionary<FieldLayout, SameFieldRecordsSortComparer>( );

            internal RecordsSortComparer( bool originalUnsortedOrder )
            {
                _originalUnsortedOrder = originalUnsortedOrder;
            }

            /// <summary>
            /// Returns the field's evaluator and caches non-null results.
            /// </summary>
            private IGroupByEvaluator GetGroupByEvaluator( Field field )
            {
                IGroupByEvaluator ret = null;

                if ( null == _groupByEvaluators )
                {
                    _groupByEvaluators = new Dictionary<Field, IGroupByEvaluator>( );
                }
                else
                {
                    _groupByEvaluators.TryGetValue( field, out ret );
                    if ( null != ret )
                        return ret;
                }

                ret = field.GroupByEvaluatorResolved;

                if ( null != ret )
                    _groupByEvaluators.Add( field, ret );

                return ret;
            }

			internal static int DefaultCompare( object x, object y, Field field )
			{
				return DefaultCompare( x, y, true, field );
			}

			internal static int DefaultCompare( object x, object y, bool duringSort, Field field )
			{
				return DefaultCompare( x, y, duringSort, null != field && FieldSortComparisonType.CaseInsensitive == field.SortComparisonTypeResolved );
			}

			internal static int DefaultCompare( object x, object y, bool duringSort, bool caseInSensitive )
			{
				// Delegates to SameFieldRecordsSortComparer.
				return RecordManager.SameFieldRecordsSortComparer.DefaultCompare( x, y, duringSort, caseInSensitive );
			}

            int IComparer.Compare( object x, object y )
            {
                DataRecord xRecord = x as DataRecord;
                DataRecord yRecord = y as DataRecord;

                if ( xRecord == yRecord )
                    return 0;

                // Records fixed to the top come first and records fixed to the bottom come last.
                FixedRecordLocation xLocation = xRecord != null ? xRecord.FixedLocation : FixedRecordLocation.Scrollable;
                FixedRecordLocation yLocation = yRecord != null ? yRecord.FixedLocation : FixedRecordLocation.Scrollable;

                // Records fixed to the top sort first and records fixed to the bottom sort last,
                // whatever their values.
                if ( xLocation != FixedRecordLocation.Scrollable || yLocation != FixedRecordLocation.Scrollable )
                {
                    if ( xLocation != yLocation )
                    {
                        if ( xLocation == FixedRecordLocation.FixedToTop )
                            return -1;

                        if ( xLocation == FixedRecordLocation.FixedToBottom )
                            return 1;

                        if ( yLocation == FixedRecordLocation.FixedToTop )
                            return 1;

                        return -1;
                    }
                }

                FieldLayout xLayout, yLayout;

                // Non-DataRecord values go after data records, or before them when the data
                // record's first sort field is descending.
                if ( xRecord == null || yRecord == null )
                {
                    if ( xRecord != null )
                    {
                        xLayout = xRecord.FieldLayout;

                        if ( xLayout.HasSortedFields && xLayout.SortedFields[0].Direction == ListSortDirection.Descending )
                            return 1;

                        return -1;
                    }

                    if ( yRecord != null )
                    {
                        yLayout = yRecord.FieldLayout;

                        if ( yLayout.HasSortedFields && yLayout.SortedFields[0].Direction == ListSortDirection.Descending )
                            return -1;

                        return 1;
                    }
                }

                int ret = 0;

                if ( !_originalUnsortedOrder )
                {
                    xLayout = xRecord.FieldLayout;
                    yLayout = yRecord.FieldLayout;

                    // Records of different layouts sort by layout index.
                    if ( xLayout != yLayout )
                        return xLayout.Index >= yLayout.Index ? 1 : -1;

                    SameFieldRecordsSortComparer comparer;
                    if ( !_sameFieldRecordComparers.TryGetValue( xLayout, out comparer ) )
                    {
                        // Cached per layout; a count of 0 gives the default cache size.
                        comparer = new SameFieldRecordsSortComparer( xLayout, 0, true );
                        _sameFieldRecordComparers[xLayout] = comparer;
                    }

                    if ( comparer != null )
                        ret = comparer.Compare( xRecord, yRecord );
                }

                // Keep the original order of the records when the comparison is 0.
                if ( ret == 0 )
                    ret = xRecord.DataItemIndex < yRecord.DataItemIndex ? -1 : 1;

                // Distinct data records do not compare equal here.
                return ret;
            }

            public int Compare( Record x, Record y )
            {
                return ((IComparer)this).Compare( x, y );
            }
        }

		#endregion //RecordsSortComparer

		#region SameFieldRecordsSortComparer

        /// <summary>
        /// Compares the values of the sorted fields of records which share the same field layout.
        /// </summary>
		internal class SameFieldRecordsSortComparer : IComparer, IComparer<Record>
		{
            /// <summary>
            /// Number of records being sorted, used to size the cell info caches.
            /// </summary>
            private int _recordsBeingSortedCount;
			private FieldLayout _fieldLayout;
			private FieldSortInfo [] _sortedFields;
			private bool _areRecordsInUnsortedOrder;
			/// <summary>
			/// Type ranking table, built lazily on first use.
			/// </summary>
			private static Dictionary<Type, int> g_typeOrderTable;
			/// <summary>
			/// Range of sorted field positions with a group-by sort comparer; -1 when there are
			/// none.
			/// </summary>
			private int _firstGroupByFieldWithGroupBySortComparer = -1;
			private int _lastGroupByFieldWithGroupBySortComparer = -1;

			#region Constructor

			internal SameFieldRecordsSortComparer( FieldLayout fieldLayout, int recordsBeingSortedCount, bool areRecordsInUnsortedOrder )
			{
				_fieldLayout = fieldLayout;
                _recordsBeingSortedCount = recordsBeingSortedCount;
				_areRecordsInUnsortedOrder = areRecordsInUnsortedOrder;

				FieldSortDescriptionCollection sortedFields = fieldLayout.SortedFields;

				_sortedFields = new FieldSortInfo[sortedFields.Count];

				int invalidSortFieldsCount = 0;

				for ( int i = 0; i < sortedFields.Count; i++ )
				{
					FieldSortDescription fieldSortDescription = sortedFields[i];
					Field fld = null != fieldSortDescription ? fieldSortDescription.Field : null;
					// Descriptions without a field, or with a field not in the layout (negative
					// index), are excluded.
					if ( null == fld || null == fieldSortDescription.Field || fieldSortDescription.Field.Index < 0 )
					{
						// If the field doesn't exist in the field layout, then exclude it.
						invalidSortFieldsCount++;
					}
					else
					{
						FieldSortInfo info = new FieldSortInfo( fieldSortDescription, this, fieldLayout );
						_sortedFields[i] = info;

						// Track the range of group-by fields that have a group-by sort comparer so they
						// can be compared first.
						if ( info._isGroupBy && null != info._groupByEvaluatorSortComparer )
						{
							if ( _firstGroupByFieldWithGroupBySortComparer < 0 )
								_firstGroupByFieldWithGroupBySortComparer = i - invalidSortFieldsCount;

							// Positions are shifted by earlier invalid entries so they index the
							// compacted array. Example: [invalid, G, F] with G a group-by field
							// with a comparer gives first = last = 0 in [G, F].
							_lastGroupByFieldWithGroupBySortComparer = i - invalidSortFieldsCount;
						}
					}
				}
				
				// Exclude the invalid sort fields from the sorted fields array.
				if ( invalidSortFieldsCount > 0 )
					_sortedFields = GridUtilities.RemoveAll<FieldSortInfo>( _sortedFields, null );
			}

			#endregion // Constructor

			#region DefaultCompare

			internal static int DefaultCompare( object x, object y, Field field )
			{
				return DefaultCompare( x, y, true, field );
			}

			internal static int DefaultCompare( object x, object y, bool duringSort, Field field )
			{
				return DefaultCompare( x, y, duringSort, 
					null != field && FieldSortComparisonType.CaseInsensitive == field.SortComparisonTypeResolved );
			}

			/// <summary>
			/// Ranks two types by their position in the table. Example: int (index 7) against
			/// double (index 13) returns -1 regardless of values. Returns -2 when either type is
			/// not in the table.
			/// </summary>
			private static int CompareTypeHelper( Type x, Type y )
			{
				Dictionary<Type, int> order = g_typeOrderTable;
				if ( null == order )
				{
					Type[] types = new Type[] {
						typeof( string ),
						typeof( char ),
						typeof( bool ),
						typeof( sbyte ),
						typeof( byte ),
						typeof( Int16 ),			
						typeof( UInt16 ),
						typeof( int ),
						typeof( UInt32 ),
						typeof( Int64 ),
						typeof( UInt64 ),
						typeof( decimal ),
						typeof( float ),
						typeof( double ),
						typeof( DayOfWeek ),
						typeof( DateTime ),			
						typeof( System.Drawing.Color ),
						typeof( System.Windows.Media.Color )
					};

					order = new Dictionary<Type, int>( types.Length );
					for ( int i = 0; i < types.Length; i++ )
						order.Add( types[i], i );

					g_typeOrderTable = order;
				}

				int xOrder, yOrder;

				if ( order.TryGetValue( x, out xOrder ) &&
					order.TryGetValue( y, out yOrder ) )
				{
					if ( xOrder < yOrder )
						return -1;
					else if ( xOrder > yOrder )
						return 1;
					else
						return 0;
				}

				return -2;
			}

			private static int CompareStringHelper( string xxStr, string yyStr, bool caseInSensitive )
			{
				// Case-insensitive compares use the current culture.
				if ( caseInSensitive )
					return string.Compare( xxStr, yyStr, caseInSensitive, System.Globalization.CultureInfo.CurrentCulture );

				return xxStr.CompareTo( yyStr );
			}

			/// <summary>
			/// Comparison rules in order: two strings; null or DBNull first; type rank for
			/// different types; IComparable; DayOfWeek and color by ARGB; then, outside a sort,
			/// equality (-2 when unequal); else the ToString text.
			/// </summary>
			internal static int DefaultCompare( object x, object y, bool duringSort, bool caseInSensitive )
			{
				if ( x is string && y is string )
					return CompareStringHelper( (string)x, (string)y, caseInSensitive );

				// Example: null against 3 returns -1.
				if ( null == x || System.DBNull.Value == x )
				{
					if ( null == y || System.DBNull.Value == y )
						return 0;

					return -1;
				}

				if ( null == y || System.DBNull.Value == y )
					return 1;

				Type xType = x.GetType( );
				Type yType = y.GetType( );

				if ( xType != yType )
				{
					// Example: "10" against 9 returns -1, because strings rank before int.
					int order = CompareTypeHelper( xType, yType );
					if ( -2 != order )
						return order;
				}

				if ( x is IComparable )
				{
					return ( (IComparable)x ).CompareTo( y );
				}

				if ( xType == yType )
				{
					int ret = 0;

					if ( xType == typeof( System.DayOfWeek ) )
					{
						if ( (System.DayOfWeek)x < (System.DayOfWeek)y )
							ret = -1;
						else if ( (System.DayOfWeek)x > (System.DayOfWeek)y )
							ret = 1;

						return ret;
					}
					else if ( xType == typeof( System.Drawing.Color ) )
					{
						System.Drawing.Color xClr = ( (System.Drawing.Color)x );
						int xArgb = xClr.ToArgb();
						int yArgb = ((System.Drawing.Color)y).ToArgb();
						if ( xArgb < yArgb )
							ret = -1;
						else if ( xArgb > yArgb )
							ret = 1;
						return ret;
					}				
				}

				// Outside a sort, unequal values return -2 rather than an order.
				if ( ! duringSort )
				{
					if ( ! x.Equals( y ) )
						return -2;
					else
						return 0;
				}

				return CompareStringHelper( x.ToString( ), y.ToString( ), caseInSensitive );
			}

			#endregion // DefaultCompare

			#region Compare

			int System.Collections.IComparer.Compare( object x, object y )
			{
				DataRecord r1 = x as DataRecord;
				DataRecord r2 = y as DataRecord;
				return this.CompareHelper( r1, r2 );
			}

			/// <summary>
			/// Compares two records of the same layout over the sorted fields, returning the first
			/// non-zero difference times that field's direction. Ties are broken by data item index
			/// unless records are in unsorted order.
			/// </summary>
			private int CompareHelper( DataRecord recordX, DataRecord recordY )
			{
				if ( recordX == recordY )
					return 0;

                var sortedFields = _sortedFields;

                if ( null == recordX || null == recordY )
                {
                    // A null record sorts before a non-null one, flipped for a descending first
                    // field.
                    var cmp = null != recordX ? 1 : -1;
                    if ( sortedFields.Length > 0 )
                        return cmp * sortedFields[0]._direction;
                }

                int ret = 0;

			    CellInfo cellInfo1 = null;
			    CellInfo cellInfo2 = null;

                // The group-by fields with a group-by sort comparer are compared first.
                bool groupByOnly = _lastGroupByFieldWithGroupBySortComparer >= 0;

				// In the first pass every field is compared, group-by fields with their group-by
				// comparer.
				for ( int iter = sortedFields.Length - 1, i = 0; i <= iter; i++ )
				{
					FieldSortInfo info = sortedFields[i];
					Field field = info._field;

                    IComparer groupByComparer = null;
                    if ( groupByOnly && info._isGroupBy )
                    {
                        groupByComparer = info._groupByEvaluatorSortComparer;

                        // Use the field's sort comparer instead of the cell text evaluator's comparer.
                        if ( null != info._comparer
                            && info._groupByEvaluator is GroupByEvaluatorFactory.CellTextEvaluator )
                        {
                            // The field's own comparer takes precedence over the cell text
                            // evaluator's.
                            groupByComparer = null;
                        }
                    }

                    cellInfo1 = info.GetCachedCellInfoX( recordX );
                    cellInfo2 = info.GetCachedCellInfoY( recordY );

                    if ( null != groupByComparer )
					{
                        // Comparers that work on cell infos get the cached infos; others get the
                        // cells.
                        var icomparerT = groupByComparer as IComparer<CellInfo>;

                        if ( null != icomparerT )
						{
							ret = icomparerT.Compare( cellInfo1, cellInfo2 );
						}
						else
						{
							ret = groupByComparer.Compare( recordX.Cells[field], recordY.Cells[field] );
						}
					}
					else
					{
                        var comparer = info._comparer;

						if ( null != comparer )
						{
							// The field's comparer gets the converted values.
							ret = comparer.Compare( cellInfo1._value, cellInfo2._value );
						}
						else
						{
                            // The compare value is either the value or the cell text, depending on
                            // the converter.
                            object xCellCompareValue = cellInfo1.GetCompareValue( );
                            object yCellCompareValue = cellInfo2.GetCompareValue( );

                            ret = DefaultCompare( xCellCompareValue, yCellCompareValue,
								true, FieldSortComparisonType.CaseInsensitive == info._comparisonType );
						}
					}

					// compare for descending
					if ( 0 != ret )
					{
						// A direction of -1 flips the result.
						ret *= info._direction;
						break;
					}

                    // After the group-by fields, compare all the fields.
                    if ( groupByOnly && i == iter )
                    {
                        groupByOnly = false;

                        // When every field tied in the first pass, the group-by range is compared
                        // again with regular comparers, so records in one group follow their
                        // actual values; i is set one before the first position because the loop
                        // increments it.
                        i = _firstGroupByFieldWithGroupBySortComparer - 1;
                        iter = _lastGroupByFieldWithGroupBySortComparer;
                    }
				}

				// We need to maintain the original order of records when comparison
				// is 0.
				if ( 0 == ret && ! _areRecordsInUnsortedOrder )
				{
					int xx = null != cellInfo1 ? cellInfo1.DataItemIndex : recordX.DataItemIndex;
					int yy = null != cellInfo2 ? cellInfo2.DataItemIndex : recordY.DataItemIndex;
					// Example: data item indexes 3 and 7 give -1.
					ret = xx < yy ? -1 : 1;
				}

				return ret;
			}

			public int Compare( Record x, Record y )
			{
				return this.CompareHelper( x as DataRecord, y as DataRecord );
			}

			#endregion // Compare

            #region Class CellInfo

            /// <summary>
            /// Per-record cached value, text and data item index for one sort field.
            /// </summary>
            internal class CellInfo
            {
                internal DataRecord _record;
                internal object _value;

                /// <summary>
                /// The cached value to use for comparison, either the value or the cell text.
                /// </summary>
                private object _cachedCompareValue;

                private FieldSortInfo _fieldSortInfo;

                private string _text;

                private int _dataItemIndex = -1;

                internal CellInfo( DataRecord record, FieldSortInfo info )
                {
                    _record = record;
                    _fieldSortInfo = info;

                    object val = record.GetCellValue( info._field, true );
                    // The value is converted to the edit type's underlying type when that differs;
                    // null and DBNull are kept.
                    if ( info._editAsTypeUnderlying != info._dataTypeUnderlying && null != val && ! ( val is DBNull ) )
                        _value = Infragistics.CoreUtilities.ConvertDataValue( val, info._editAsTypeUnderlying, info._converterCultureResolved, null );
                    else
                        _value = val;
                }

                internal int DataItemIndex
                {
                    get
                    {
                        // Only positive indexes are cached, so 0 is read from the record each
                        // time.
                        return _dataItemIndex > 0
                            ? _dataItemIndex : ( _dataItemIndex = _record.DataItemIndex );
                    }
                }

                internal string GetCellText( )
                {
                    if ( null == _text )
                        _text = _fieldSortInfo._cellTextConverter.ConvertCellValue( _value );
                        
                    return _text;
                }

                internal object GetCompareValue( )
                {
                    if ( null != _cachedCompareValue )
                        return _cachedCompareValue;

                    FieldSortInfo info = _fieldSortInfo;
                    // Values are cached directly; text is computed only when sorting by text.
                    bool cachable = ! info._cellTextConverter.SortByText;
                    if ( cachable )
                    {
                        _cachedCompareValue = _value;
                    }
                    else
                    {
                        _cachedCompareValue = GetCellText( );
                    }

                    return _cachedCompareValue;
                }
            }

            #endregion // Class CellInfo

			#region Class FieldSortInfo

			/// <summary>
			/// Pre-resolved sort settings for one field, plus a cache of cell infos per record.
			/// </summary>
			internal class FieldSortInfo
			{
				internal FieldSortDescription _fieldSortDescription;
				internal Field _field;
				internal IComparer _comparer;
				internal IGroupByEvaluator _groupByEvaluator;
				internal IComparer _groupByEvaluatorSortComparer;
				internal int _direction;
				internal FieldSortComparisonType _comparisonType;
				internal bool _isGroupBy;
				internal Dictionary<Record, CellInfo> _cellInfo;
				internal Type _dataTypeUnderlying;
				internal Type _editAsTypeUnderlying;
				internal System.Globalization.CultureInfo _converterCultureResolved;
				internal CellTextConverterInfo _cellTextConverter;

				// Last cell info caches for the X and Y records.
				private CellInfo _lastInfoX, _lastInfoY;

				internal FieldSortInfo( Field field )
				{
					// A default description with just the field, and no comparer info.
					FieldSortDescription fsd = new FieldSortDescription();
					fsd.Field = field;

					this.Initialize( fsd, null, field.Owner );
				}

				internal FieldSortInfo( FieldSortDescription fieldSortDescription, SameFieldRecordsSortComparer comparerInfo, FieldLayout fieldLayout )
				{
					this.Initialize( fieldSortDescription, comparerInfo, fieldLayout );
				}

				private void Initialize( FieldSortDescription fieldSortDescription, SameFieldRecordsSortComparer comparerInfo,
					FieldLayout fieldLayout )
				{
					Field field = fieldSortDescription.Field;

					// A null field throws ArgumentException.
					if ( field == null )
						throw new ArgumentException(DataPresenterBase.GetString("LE_NotSupportedException_8", fieldSortDescription.FieldName, fieldLayout.Description ), "FieldName" );
				
					_fieldSortDescription = fieldSortDescription;
					_field = field;
					
					_comparer = field.SortComparerResolved;

					_groupByEvaluator = field.GroupByEvaluatorResolved;
					_groupByEvaluatorSortComparer = null != _groupByEvaluator 
						? _groupByEvaluator.SortComparer : null;

					// Descending gives -1, anything else 1.
					_direction = ( ListSortDirection.Descending == fieldSortDescription.Direction ) ? -1 : 1;

					_comparisonType = field.SortComparisonTypeResolved;

					_isGroupBy = field.IsGroupBy;
					_dataTypeUnderlying = field.DataTypeUnderlying;
					_editAsTypeUnderlying = Infragistics.CoreUtilities.GetUnderlyingType( field.EditAsTypeResolved );
					_converterCultureResolved = field.ConverterCultureResolved;
					// Capacity is max(2, record count), or 10 without a count. Example: 1 gives 2
					// and 500 gives 500. Reference equality keys records by identity.
					_cellInfo = new Dictionary<Record, CellInfo>( Math.Max( 2, null != comparerInfo && comparerInfo._recordsBeingSortedCount > 0 
						? comparerInfo._recordsBeingSortedCount : 10 ), new ReferenceEqualityComparer<Record>( ) );
					_cellTextConverter = CellTextConverterInfo.GetCachedConverter( field );
                }

				internal CellInfo GetCellInfo( DataRecord record )
				{
					CellInfo cellInfo;
					if ( ! _cellInfo.TryGetValue( record, out cellInfo ) )
						_cellInfo[record] = cellInfo = new CellInfo( record, this );
					return cellInfo;
				}

                internal CellInfo GetCachedCellInfoX( DataRecord record )
                {
                    // One-entry caches per side skip the lookup when the same record is compared
                    // again.
                    CellInfo ret = _lastInfoX;
                    if ( null != ret && ret._record == record )
                        return ret;

                    ret = this.GetCellInfo( record );
                    _lastInfoX = ret;
                    return ret;
                }

                internal CellInfo GetCachedCellInfoY( DataRecord record )
                {
                    CellInfo ret = _lastInfoY;
                    if ( null != ret && ret._record == record )
                        return ret;

                    ret = this.GetCellInfo( record );
                    _lastInfoY = ret;
                    return ret;
                }

                /// <summary>
                /// Same conversion as CellInfo, without caching.
                /// </summary>
                internal object GetCellValueAsEditAsType( DataRecord record )
                {
                    object val = record.GetCellValue( _field, true );

                    if ( _editAsTypeUnderlying != _dataTypeUnderlying && null != val && ! ( val is DBNull ) )
                        val = Infragistics.CoreUtilities.ConvertDataValue( val, _editAsTypeUnderlying, _converterCultureResolved, null );

                    return val;
                }
			}
			#endregion // Class FieldSortInfo

            #region Class ReferenceEqualityComparer

            /// <summary>
            /// Compares by reference; hashing uses the object's GetHashCode.
            /// </summary>
            private class ReferenceEqualityComparer<T> : IEqualityComparer<T>
            {
                public ReferenceEqualityComparer()
                {
                }

                public bool Equals( T x, T y )
                {
                    return object.ReferenceEquals( x, y );
                }

                public int GetHashCode( T obj )
                {
                    return obj.GetHashCode( );
                }
            }

            #endregion // Class ReferenceEqualityComparer
		}
        #endregion // SameFieldRecordsSortComparer

        #region ChangeNotification Class

        /// <summary>
        /// A queued notification's sender and arguments, replayed on the presenter's thread.
        /// </summary>
        private class ChangeNotification
        {
            internal object Sender;
            internal object EventArgs;

            internal ChangeNotification(object sender, object eventArgs)
            {
                this.Sender = sender;
                this.EventArgs = eventArgs;
            }
        }

        #endregion //ChangeNotification Class

        #region DataRecordHolder

        /// <summary>
        /// Hash table key for record reuse during a reset, comparing by comparison object; the
        /// lookup form carries no record.
        /// </summary>
        private class DataRecordHolder
        {
            /// <summary>
            /// The object used to compare the data items.
            /// </summary>
            internal object comparisionListObject;

            /// <summary>
            /// The DataRecord associated with the data item.
            /// </summary>
            internal DataRecord record;

            internal DataRecordHolder(DataRecord record, object comparisionListObject) : this(comparisionListObject)
            {
                this.record = record;
            }

            internal DataRecordHolder(object comparisionListObject)
            {
                this.comparisionListObject = comparisionListObject;
            }

            /// <summary>
            /// Returns the hash code of the comparison object.
            /// </summary>
            /// <returns>The hash code.</returns>
            public override int GetHashCode()
            {
                return this.comparisionListObject != null ? this.comparisionListObject.GetHashCode() : 0;
            }

            /// <summary>
            /// Returns true if the other holder references the same comparison object.
            /// </summary>
            /// <param name="o">Another object.</param>
            /// <returns>True if the given <paramref name="o"/> is equal to this instance.</returns>
            public override bool Equals(object o)
            {
                DataRecordHolder drh = o as DataRecordHolder;

                // == on object compares references, so items match only when the comparison
                // objects are the same instance.
                return drh != null && drh.comparisionListObject == comparisionListObject;
            }
        }

        #endregion //DataRecordHolder

        #region SortGroupVersionTracker

        /// <summary>
        /// Tracks a layout's sort and group-by versions and calls back the manager when they
        /// change.
        /// </summary>
        internal class SortGroupVersionTracker
        {
            private PropertyValueTracker _sortVersionTracker;
            private PropertyValueTracker _groupByVersionTracker;
            private int _sortVersion;
            private int _groupByVersion;
            private FieldLayout _fl;

            internal SortGroupVersionTracker(RecordManager rm, FieldLayout fl)
            {
                _fl = fl;
                // Both trackers call OnSortGroupByVersionChanged, which runs VerifySort.
                _sortVersionTracker = new PropertyValueTracker(fl, "SortVersion", new PropertyValueTracker.PropertyValueChangedHandler(rm.OnSortGroupByVersionChanged), true);
                _groupByVersionTracker = new PropertyValueTracker(fl, "GroupByVersion", new PropertyValueTracker.PropertyValueChangedHandler(rm.OnSortGroupByVersionChanged), true);
            }

            internal FieldLayout FieldLayout
            {
                get { return _fl; }
            }

            internal int GroupByVersion
            {
                get { return _groupByVersion; }
            }

            internal int SortVersion
            {
                get { return _sortVersion; }
            }

            /// <summary>
            /// Decrementing makes the stored versions differ from the layout's, forcing a rebuild.
            /// </summary>
            internal void DirtyVersionNumbers()
            {
                _sortVersion--;
                _groupByVersion--;
            }

            internal void SyncVersionNumbers()
            {
                _sortVersion = _fl.SortVersion;
                _groupByVersion = _fl.GroupByVersion;
            }
        }

        #endregion //SortGroupVersionTracker	

        #region Delegates

        /// <summary>
        /// Return type of the posted SetCurrentItemFromActiveRecord call.
        /// </summary>
        private delegate bool BoolReturnMethodDelegate();

        /// <summary>
        /// Used to post VerifySort.
        /// </summary>
        internal delegate bool VerifySortDelegate();

        #endregion //Delegates
    }
}
