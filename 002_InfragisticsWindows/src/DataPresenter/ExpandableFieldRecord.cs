/*
 * Represents the row for a field whose cell value in a parent data record holds a nested child
 * collection, and decides whether that row is expanded, takes a scroll slot, shows its header or
 * is collapsed. Child records come from a RecordManager that VerifyChildRecordManager creates only
 * when needed; until then a ChildDataTrackingInfo holds the cell's enumerable and listens to its
 * change events. Weak event listeners feed field property changes and collection changes into
 * ReceiveWeakEvent. The IsExpanded and IsExpandedAlways getters compare their result with the last
 * value returned and, on a change, dirty the scroll count and raise a property change, so reading
 * them has side effects.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;

using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Licensing;
using System.Collections.Specialized;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Class representing an expandable field record whose expanded state can be controlled by the user.
	/// </summary>
	public class ExpandableFieldRecord : Record, System.Windows.IWeakEventListener
	{
		#region Member Variables

		/// <summary>
		/// The field whose cell value in the parent data record supplies the child data; it is kept
		/// even when no child record manager is ever created.
		/// </summary>
		private Field _field;
		/// <summary>
		/// Created lazily by VerifyChildRecordManager and stays null when the field is not
		/// expandable by default or the child data has not yet been judged worth creating.
		/// </summary>
		private RecordManager	_records;
		/// <summary>
		/// Set while the child data has been read but no record manager exists yet; it is cleared
		/// once _records is created or when the tracked collection changes.
		/// </summary>
		private ChildDataTrackingInfo	_trackingInfo;
		/// <summary>
		/// Last value the IsExpanded getter returned, used only to detect a change in the resolved
		/// state.
		/// </summary>
		private bool _isExpandedLastReturned;
        /// <summary>
        /// Last value the IsExpandedAlways getter returned, used the same way to detect a change in
        /// ExpansionIndicatorVisibility.
        /// </summary>
        private bool _isExpandedAlwaysLastReturned;

		#endregion // Member Variables

		#region Constructor

		internal ExpandableFieldRecord( RecordCollectionBase parentCollection, Field field ) : base( field.Owner, parentCollection )
		{
			if ( null == field )
				throw new System.ArgumentNullException( "field", DataPresenterBase.GetString( "LE_ArgumentNullException_4" ) );

			// always keep a reference to the field. In the case where we didn't create a child record manager,
			// we would try to get the information from the parent record by way of ParentDataRecord
			this._field = field;

			// Weak listeners let the field notify this record through ReceiveWeakEvent without the
			// field's event keeping the record alive.
			System.ComponentModel.PropertyChangedEventManager.AddListener(field, this, "VisibilityResolved");
			System.ComponentModel.PropertyChangedEventManager.AddListener(field, this, "PropertyDescriptorVersion");

		}


		#endregion //Constructor

		#region Base class overrides

		#region AssociatedField (internal)

		internal override Field AssociatedField
		{
			get { return this._field; }
		}

		#endregion //AssociatedField

		#region ChildRecordsIfNeeded

		/// <summary>
		/// Uses the non-forcing path, so a manager is created here only if
		/// VerifyChildRecordManager(false) finds the child data non-empty or able to add records.
		/// </summary>
		internal override RecordCollectionBase ChildRecordsIfNeeded
		{
			get { return this.GetChildRcdCollection(false); }
		}

		#endregion //ChildRecordsIfNeeded

		#region ChildRecordsInternal

		/// <summary>
		/// Goes through ChildRecords, which forces a manager whenever the cell value is enumerable.
		/// </summary>
		internal override RecordCollectionBase ChildRecordsInternal
		{
			get { return this.ChildRecords; }
		}

		#endregion //ChildRecordsInternal

		#region CloneAssociatedRecordSettings

		internal override void CloneAssociatedRecordSettings(Record associatedRecord, IExportOptions options)
		{
			base.CloneAssociatedRecordSettings(associatedRecord, options);

			// Copying both last-returned caches means the first read of IsExpanded or
			// IsExpandedAlways on this record compares against the same values the associated
			// record already reported.
			ExpandableFieldRecord er = associatedRecord as ExpandableFieldRecord;

			if (er != null)
			{
				_isExpandedAlwaysLastReturned = er._isExpandedAlwaysLastReturned;
				_isExpandedLastReturned = er._isExpandedLastReturned ;
			}
		} 
		#endregion //CloneAssociatedRecordSettings	
    
		#region CreateRecordPresenter

		internal override RecordPresenter CreateRecordPresenter()
		{
			return new ExpandableFieldRecordPresenter();
		}

		#endregion CreateRecordPresenter

		#region Description

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Description
		{
			get
			{
				// An explicitly set description always wins over any derived text.
				string desc = base.Description;
				if (desc != null && desc.Length > 0)
					return desc;

				Field field = this.AssociatedField;
				if (field != null)
				{
					DataRecord dr = this.ParentDataRecord;
					// fd stays null when there is no parent data record, which skips the column
					// caption and falls back to the field's label or name.
					FieldLayout.FieldDescriptor fd = dr == null ? null : dr.PropertyDescriptorProvider.GetFieldDescriptor(field);

					// Use the DataColumn's caption instead of the field label, because if part of a HierarchicalDataTemplateSet
					// the field label might be used to hold the child's name/label in the data
					if (fd != null && fd.DataColumn != null)
						return fd.DataColumn.Caption;

					// A non-string Label, such as a visual element, falls back to the field Name.
					return field.Label is string ? (string)field.Label : field.Name;
				}

				return String.Empty;
			}
			set { base.Description = value; }
		}

		#endregion //Description

		#region GetAssociatedRecord

        /// <summary>
		/// Returns the record associated with the current one in another DataPresenter.
		/// </summary>
		/// <remarks>If the current record is not associated with another DataPresenter, null is returned</remarks>
        public override Record GetAssociatedRecord()
        {
            // Finds the counterpart by taking the parent's associated data record and returning
            // the first of its viewable children whose field has the same name; null when the
            // parent has no associated data record or nothing matches.
            DataRecord parentRcd = this.ParentRecord.GetAssociatedRecord() as DataRecord;
            if (parentRcd == null)
                return null;

            foreach(ExpandableFieldRecord exRcd in parentRcd.ViewableChildRecords)
            {
                if (exRcd != null && exRcd.Field.Name == this.Field.Name)
                    return exRcd;
            }

            return null;
        }

        #endregion //GetAssociatedRecord	
    
		#region HasChildrenInternal

		internal override bool HasChildrenInternal
		{
			get
			{
				// if the field controls its own expandable visibility then there are no child records
				if (!this.Field.IsExpandableByDefault)
					return false;


				// Reading this may create the child record manager through
				// VerifyChildRecordManager(false).
				RecordCollectionBase childrenIfNeeded = this.ChildRecordsIfNeeded;
				if ( null == childrenIfNeeded )
					return false;

				// A non-empty current collection answers at once; otherwise the viewable
				// collection is checked as a second source.
				if ( childrenIfNeeded.Count > 0 )
					return true;

				ViewableRecordCollection viewableRecords = this.ViewableChildRecords;

				return null != viewableRecords && viewableRecords.Count > 0;
			}
		}

		#endregion //HasChildrenInternal

        #region HasChildData

        internal override bool HasChildData
        {
            get
            {
                // if this expandable field record is not expanded, we assume that it has child data
                // to avoid lazy loading when scrolling through the records.
                if (!IsExpanded)
                    return true;

                // Only an expanded record does the real check, which may read the cell value or
                // create the child record manager.
                return CheckHasChildData();
            }
        }

        #endregion //HasChildData

        #region HasVisibleChildren

        internal override bool HasVisibleChildren
        {
            get
            {
                if (base.HasVisibleChildren)
                    return true;

                // get the viewable child records without forcing its creation
                ViewableRecordCollection viewableRecords = this.ViewableChildRecordsIfNeeded;
                // Anything in the viewable collection counts, even when the base class found no
                // visible children.
                return null != viewableRecords && viewableRecords.Count > 0;
            }
        }

        #endregion // HasVisibleChildren

		#region IsExpanded

		/// <summary>
		/// Returns or sets whether the <see cref="Record"/> is expanded. 
		/// (read/write)
		/// </summary>
		public override bool IsExpanded
		{
			get
			{
				bool ret = false;

				// CanExpand false forces a collapsed result whatever the stored state or the
				// expansion mode.
				if (this.CanExpand)
				{
                    // In an always-expanded mode the stored user state is ignored; it is used only
                    // otherwise.
                    if (this.IsExpandedAlways)
                        ret = true;
                    else
                        ret = base.IsExpanded;
				}

				// Only dirty the scroll count and raise the change notification
				// when the resolved expanded state differs from the last one returned.
				if (ret != this._isExpandedLastReturned)
				{
					this._isExpandedLastReturned = ret;
                    // The expanded state changes how many scroll positions this record and its
                    // children take, so the cached count must be recomputed.
                    this.DirtyScrollCount();
					this.RaisePropertyChangedEvent("IsExpanded");
				}

				return ret;
			}
			set
			{
				// Only the stored user state changes; the getter can still report true when
				// IsExpandedAlways holds, or false when CanExpand is false.
				base.IsExpanded = value;
			}
		}

		#endregion //IsExpanded	
    
		#region OccupiesScrollPosition

		internal override bool OccupiesScrollPosition
		{
			get
			{
				// This reads the base visibility rather than this class's VisibilityResolved,
				// which itself calls OccupiesScrollPosition and would otherwise recurse.
				if (base.VisibilityResolved == Visibility.Collapsed)
					return false;

                DataPresenterBase dp = this.DataPresenter;
                bool isFlatView = dp != null && dp.IsFlatView;
                bool isExpanded = this.IsExpanded;

				// In a hierarchical view an expanded row gives up its own slot when it has
				// viewable children or no header to show. For example, expanded with three
				// viewable children returns false, while collapsed skips this block and returns
				// true under an ordinary parent.
				if (isExpanded && this.Field.IsExpandableByDefault && !isFlatView)
				{
                    ViewableRecordCollection vrs = this.ViewableChildRecordsIfNeeded;

                    if ((null != vrs && vrs.Count > 0) || !this.IsHeaderVisible)
					    return false;
				}

                // In a flat view an expanded row with no header and a collapsed expansion
                // indicator has nothing of its own to display.
                if ( isFlatView && isExpanded && ! IsHeaderVisible && Field.IsExpandableByDefault 
                    && Visibility.Collapsed == ExpansionIndicatorVisibility )
                    return false;


				Record parentRecord = this.ParentRecord;

				// Rows with no parent, or under a special record, never take a scroll position.
				if (null != parentRecord && !parentRecord.IsSpecialRecord)
					return true;

				return false;
			}
		}

		#endregion //OccupiesScrollPosition	
    
		#region RecordType

		/// <summary>
		/// Returns the value Infragistics.Windows.DataPresenter.RecordType.ExpandableFieldRecord.
		/// (read-only)
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override RecordType RecordType
		{
			get { return RecordType.ExpandableFieldRecord; }
		}

		#endregion //RecordType

		#region IsSelectable

		protected internal override bool IsSelectable
		{
			// This row exists to group child records, so it never takes part in selection.
			get { return false; }
		} 

		#endregion // IsSelectable

        #region SortChildren

        internal override void SortChildren()
        {
            // Uses the non-forcing accessor, so sorting does not build a manager unless the child
            // data warrants one.
            RecordManager rm = this.ChildRecordManagerIfNeeded;

            if (null != rm)
                rm.VerifySort();
        }

        #endregion //SortChildren	
    
		#region ToString

		public override string ToString()
		{
			Field field = this.Field;
			DataRecord parentRecord = this.ParentDataRecord;

			StringBuilder sb = new StringBuilder();

			sb.Append("ExpandableFieldRecord: ");

			if (field != null)
				sb.Append(field);

			if (parentRecord != null)
			{
				sb.Append(", ");
				sb.Append(parentRecord.ToString());
			}

			return sb.ToString();
		}

		#endregion //ToString

		#region VerifySortOrderOfChildren

		internal override void VerifySortOrderOfChildren()
		{
			// Returns early when no manager exists yet or it holds no records, which avoids
			// creating a manager just to sort nothing.
			if (this._records == null || this._records.Unsorted.Count < 1)
				return;

            this.SortChildren();
		}

		#endregion //VerifySortOrderOfChildren

		#region VisibilityResolved
		/// <summary>
		/// Returns the resovled visibility of the record based on the ParentRecord and the Field's Visibility.
		/// </summary>
		/// <seealso cref="Field.Visibility"/>
		/// <seealso cref="Record.Visibility"/>
		public override Visibility VisibilityResolved
		{
			get
			{
				Visibility visibility = base.VisibilityResolved;
				if (visibility == Visibility.Collapsed)
					return visibility;

				// A row is hidden only when it takes no scroll slot and has no child data. Since
				// HasChildData is true for a collapsed row, only expanded rows can be hidden here.
				if (!this.OccupiesScrollPosition && !this.HasChildData)
					return Visibility.Collapsed;

				return visibility;
			}
		}		
		#endregion // VisibilityResolved
		#endregion //Base class overrides

		#region Properties

		#region Public Properties

		#region ChildRecordManager

		/// <summary>
		/// Returns the associated RecordManager. 
		/// (read-only)
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordManager ChildRecordManager
		{
			get
			{
				// Forces creation whenever the cell value is enumerable, so the result is null
				// only for non-expandable fields or non-enumerable cell values.
				this.VerifyChildRecordManager(true);
				return this._records; 
			}
		}

		#endregion //ChildRecordManager

		#region ChildRecords

		/// <summary>
		/// Returns the currently displayed child <see cref="Record"/> collection.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// This <see cref="RecordCollectionBase"/> will be the one whose records
		/// are currently displayed in the <see cref="DataPresenterBase"/>. 
		/// </p>
		/// <p class="body">
		/// If the child fields are sorted, the records will be sorted.
		/// </p>
		/// <p class="note">
		/// <b>Note:</b> If <see cref="DataPresenterBase.DataSource"/> has not been
		/// set this property will return null.
		/// </p>
		/// </remarks>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordCollectionBase ChildRecords
		{
			get
			{
				return this.GetChildRcdCollection( true );
			}
		}

		#endregion // ChildRecords
    
		#region Field

		/// <summary>
		/// Returns the <see cref="Field"/>. 
		/// (read-only)
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Field Field
		{
			get { return this._field; }
		}

		#endregion //Field

		#endregion // Public Properties

		#region Internal Properties

		#region ChildRecordManagerIfAllocated

		internal RecordManager ChildRecordManagerIfAllocated
		{
			get
			{
				// Returns the manager without any attempt to create it.
				return this._records;
			} 
		}

		#endregion //ChildRecordManagerIfAllocated

		#region ChildRecordManagerIfNeeded

		internal RecordManager ChildRecordManagerIfNeeded
		{
			get 
			{
				// May create the manager if the child data is non-empty or records can be added to
				// it.
				this.VerifyChildRecordManager(false); 
				return this._records; 
			}
		}

		#endregion // ChildRecordManagerIfNeeded

        #region IsExpandedAlways

        internal bool IsExpandedAlways
        {
            get
            {
                bool ret = false;
                // Modes not listed below leave the result false, so the user's stored state
                // decides.
                switch (this.Field.ExpandableFieldRecordExpansionModeResolved)
                {
                    case ExpandableFieldRecordExpansionMode.ExpandAlways:
                        ret = true;
                        break;
                    case ExpandableFieldRecordExpansionMode.ShowExpansionIndicatorIfSiblingsExist:
                        // The sibling check counts the parent data record's child records; with
                        // one child collection the row is forced open, with two or more the user
                        // controls it.
                        if (this.ParentDataRecord.ChildRecords.Count < 2)
                        {
                            ret = true;
                        }
                        break;
                }

                // see comment in IsExpanded property.
                if (ret != this._isExpandedAlwaysLastReturned)
                {
                    this._isExpandedAlwaysLastReturned = ret;
                    this.DirtyScrollCount();
                    // The forced-open state decides whether an expansion indicator is shown, so
                    // that property is the one reported as changed.
                    this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
                }

                return ret;
            }
        }

        #endregion //IsExpandedAlways

		#region IsHeaderVisible

		internal bool IsHeaderVisible
		{
			get
			{
				bool isHeaderVisible = true;
				// Modes not listed below leave the header visible. The cases read IsExpanded,
				// which may itself raise a change notification.
				switch (this.Field.ExpandableFieldRecordHeaderDisplayModeResolved)
				{
					case ExpandableFieldRecordHeaderDisplayMode.DisplayHeaderOnlyWhenCollapsed:
						isHeaderVisible = !this.IsExpanded;
						break;
					case ExpandableFieldRecordHeaderDisplayMode.DisplayHeaderOnlyWhenExpanded:
						isHeaderVisible = this.IsExpanded;
						break;
					case ExpandableFieldRecordHeaderDisplayMode.NeverDisplayHeader:
						isHeaderVisible = false;
						break;
				}

				return isHeaderVisible;
			}
		} 
		#endregion //IsHeaderVisible	
    
		#endregion //Internal Properties

		#endregion //Properties

		#region Methods

        #region CheckHasChildData
        internal bool CheckHasChildData()
        {
            // if this field is not allowed to display its own expandable indicators
            // but rather relies on its child records existing
            if (!this.Field.IsExpandableByDefault)
            {
                 // if we handle our own expandability we need to see
                // if the field value is not null or DBNull
                //
                object o = this.ParentDataRecord.GetCellValue(this.Field, true);
                // Both null and DBNull mean no child data; any other value, including an empty
                // collection, counts as data.
                return (o != null && !(o is DBNull));
            }

            // if we have visible children we obviously have child data
            if (this.HasVisibleChildren)
                return true;

            // This may create the manager, so data that was only tracked becomes real child
            // records here.
            RecordManager rm = this.ChildRecordManagerIfNeeded;

            if ( null == rm )
                return false;

            // Actually sorting the child records only to see if there are any big performance hit, so instead
            // we're just going to check the unsorted count.
            //
            if ( rm.Unsorted.Count > 0 )
            {
                FieldLayout fl = rm.FieldLayout;

                // Records that exist but are not visible count only when the layout shows a
                // separate header with label-icon filtering; in every other case they are reported
                // as no child data.
                if ( fl.HasSeparateHeader && FilterUIType.LabelIcons == fl.FilterUITypeResolved )
                    return true;
            }

            return false;
        }

        #endregion // CheckHasChildData

		#region Initialize

		/// <summary>
		/// Visibility is copied from the field before the initialize event fires, so handlers see
		/// the resolved value.
		/// </summary>
		internal void Initialize()
		{
			// initialize the visibility which may not have been set if one of the parent records were still
			// initializing
			this.Visibility = this.Field.VisibilityResolved;

			this.FireInitializeRecord();
		} 
		#endregion //Initialize	
    
		#region OnDataChanged

		internal void OnDataChanged()
		{
			// Only acts while child data is tracked without a manager; once _records exists the
			// tracking info is cleared and this does nothing.
			if (this._trackingInfo != null)
			{
				// Dropping and unwiring the cache makes the next VerifyChildRecordManager read the
				// cell value again and reconsider creating the manager.
				this.ClearChildDataCache(true);

				if (this.IsExpanded)
				{
					ViewableRecordCollection viewableChildren = this.ViewableChildRecordsIfNeeded;

					if (null != viewableChildren)
					{
						// The scroll count is dirtied only when the row is expanded and viewable
						// children are available, since only then do the changed rows affect
						// scrolling.
						this.DirtyScrollCount(); 
					}  
				}
			}
		}

		#endregion // OnDataChanged

		#region ClearChildDataCache

		private void ClearChildDataCache(bool unwireEvents)
		{
			if (this._trackingInfo == null)
				return;

			// Callers pass false when the tracking info was never wired, so there is no listener
			// to remove.
			if (unwireEvents)
				this._trackingInfo.Unwire(this);

			this._trackingInfo = null;
		}

		#endregion // ClearChildDataCache

		#region GetChildRcdCollection

		private RecordCollectionBase GetChildRcdCollection( bool alwaysCreateifEnumerable )
		{
			RecordManager recordManager;

			if (alwaysCreateifEnumerable)
				recordManager = this.ChildRecordManager;
			else
				recordManager = this.ChildRecordManagerIfNeeded;

			// Null for non-expandable fields or when the manager was not created; the current
			// collection already reflects any sort.
			if (null == recordManager)
				return null;

			// If there are some sort comparers then this.ChildRecordManager.Current will have
			// the records sorted accordingly. Don't sort here.
			return recordManager.Current;
		}

		#endregion // GetChildRcdCollection

		#region OnPropertyDescriptorChanged

		private void OnPropertyDescriptorChanged()
		{
			// don't verify the _records member variable here since only want to call it if it
			// is already created. This is mostly for perf.
			if ( null == this._records )
				return;

			// Re-reads the cell value into the existing manager; a field no longer expandable by
			// default gets a null data source, and a non-enumerable value also becomes null.
			if (_field.IsExpandableByDefault)
				this._records.DataSource = ParentDataRecord.GetCellValue(_field, true) as IEnumerable;
			else
				this._records.DataSource = null;
		}

		#endregion // OnPropertyDescriptorChanged

		#region VerifyChildRecordManager

		private void VerifyChildRecordManager( bool alwaysCreateIfEnumerable )
		{
			// Once created the manager is kept, so this returns at once and never re-reads the
			// cell value.
			if ( null != this._records )
				return;

            //  only fields that are expandable by default get a child record manager
            if (this.Field.IsExpandableByDefault == false)
                return;

            // Cache a boolean value to keep track of whether we created the _trackingInfo variable
            // and wired the underlying collections to our listeners as necessary.
            //
            bool createdTrackingInfo = false;

			// Defaults to the caller's flag; when tracking info already exists from an earlier
			// call, that flag alone decides creation.
			bool create = alwaysCreateIfEnumerable;

            if ( null == _trackingInfo )
            {
                // A non-enumerable cell value yields null child data; the tracking info is still
                // stored, so later non-forcing calls do not re-read the cell, while a forcing call
                // creates a manager with a null data source.
                IEnumerable childData = this.ParentDataRecord.GetCellValue(this._field, true) as IEnumerable;
                _trackingInfo = new ChildDataTrackingInfo(childData);

                if (_trackingInfo._childData != null)
                {
                    createdTrackingInfo = true;
                    // Creation here depends on the data being non-empty or able to add records,
                    // unless the caller forces it.
                    create = _trackingInfo.Initialize(this.DataPresenter, alwaysCreateIfEnumerable);
                }
            }

			if ( create )
			{
				this._records = new RecordManager(this.DataPresenter, this, this._field);

				this._records.DataSource = _trackingInfo._childData;

				// A tracking info created in this call was never wired, so it is discarded without
				// unwiring; one kept from an earlier call was wired and must be unwired.
				ClearChildDataCache( !createdTrackingInfo );
			}
			else if ( createdTrackingInfo )
			{
				// Listening to the still-unused collection lets a later change reach
				// OnDataChanged, which clears the cache so the next check can create the manager.
				_trackingInfo.Wire( this );
			}
		}

		#endregion // VerifyChildRecordManager

		#endregion //Methods

		#region ChildDataTrackingInfo class

        // Tracks the child data of the record and wires its change notifications.
        //
        internal class ChildDataTrackingInfo
        {
            /// <summary>
            /// The enumerable taken from the parent's cell value; it becomes the manager's data
            /// source.
            /// </summary>
            internal IEnumerable _childData;
            /// <summary>
            /// The collection behind the child data as DataBindingUtilities resolves it; emptiness
            /// checks and event wiring use this rather than _childData.
            /// </summary>
            internal IEnumerable _underlyingData;
            /// <summary>
            /// Set only when the empty-collection check obtains an editable view proxy; Wire and
            /// Unwire then prefer its View.
            /// </summary>
            internal EditableCollectionViewProxy _proxy;

            internal ChildDataTrackingInfo(IEnumerable childData)
            {
                this._childData = childData;

                if (this._childData != null)
                    this._underlyingData = DataBindingUtilities.GetUnderlyingItemSource(this._childData, false);
            }

            internal bool Initialize(DataPresenterBase dp, bool bypassAddNewCheck)
            {
                // A forcing caller gets true without the collection being inspected.
                if (bypassAddNewCheck)
                    return true;

                if (this._underlyingData == null)
                    return false;

                bool isExpandable = false;

                // check the count of the underlying collection if available, otherwise
                // see if it is non-empty
                ICollection collection = this._underlyingData as ICollection;

                // ICollection gives a count cheaply; otherwise only the first element is fetched
                // to see whether any exists.
                if (collection != null)
                    isExpandable = collection.Count > 0;
                else
                    isExpandable = this._underlyingData.GetEnumerator().MoveNext();

                // if the child data is empty, we should check if we should provide an add row
                if (!isExpandable)
                {
                    bool canAddRecords = false;

                    // An empty collection can still be expandable when an add row could be shown
                    // for it.
                    this._proxy = RecordManager.GetEditableCollectionViewProxy(this._underlyingData, this._proxy);

                    if (this._proxy != null)
                    {
                        canAddRecords = this._proxy.CanAddNew;
                    }
                    else
                    {
                        IBindingList bindingList = this._underlyingData as IBindingList;

                        if (bindingList != null && bindingList.AllowNew)
                        {
                            Type itemType;
                            ITypedList typedList = PropertyDescriptorProvider.GetTypedListFromContainingList(this._underlyingData, out itemType);

                            // Adding needs a known item shape: either a typed list or an item type
                            // found from the containing list.
                            canAddRecords = typedList != null || itemType != null;
                        }
                    }
						

                    if (canAddRecords)
                    {
                        isExpandable = true;

                        // An explicit AllowAddNew setting on the DataPresenter overrides the
                        // result; for example, an empty but addable list with AllowAddNew false is
                        // reported as not expandable.
                        if (dp != null &&
                            dp.FieldLayoutSettingsIfAllocated != null)
                        {
                            bool? allowAdd = dp.FieldLayoutSettingsIfAllocated.AllowAddNew;

                            if (allowAdd != null)
                                isExpandable = allowAdd.Value;
                        }
                    }
                }

                return isExpandable;
            }

            internal void Unwire(IWeakEventListener listener)
            {
                // Removal follows the same priority as Wire, so it detaches from the same source
                // that was attached.
                if (this._proxy != null)
                {
                    CollectionChangedEventManager.RemoveListener(this._proxy.View, listener);
                    return;
                }
                // Favor using our helper which wraps the event usage so that its 
                // clear we can handle either INCC or IBL.
                IBindingList ibl = this._underlyingData as IBindingList;

                if (ibl != null)
                {
                    BindingListChangedEventManager.RemoveListener(ibl, listener);
                    return;
                }

                INotifyCollectionChanged incc = this._underlyingData as INotifyCollectionChanged;

                if (incc != null)
                    CollectionChangedEventManager.RemoveListener(incc, listener);
            }

            internal void Wire(IWeakEventListener listener)
            {
                // Only one source is wired: the proxy view first, then an IBindingList, then an
                // INotifyCollectionChanged; a collection offering none gets no listener.
                if (this._proxy != null)
                {
                    CollectionChangedEventManager.AddListener(this._proxy.View, listener);
                    return;
                }

                // Favor using our helper which wraps the event usage so that its 
                // clear we can handle either INCC or IBL.
                IBindingList ibl = this._underlyingData as IBindingList;

                if (ibl != null)
                {
                    BindingListChangedEventManager.AddListener(ibl, listener);
                    return;
                }

                INotifyCollectionChanged incc = this._underlyingData as INotifyCollectionChanged;

                if (incc != null)
                    CollectionChangedEventManager.AddListener(incc, listener);
            }



        }
		#endregion 

		#region IWeakEventListener Members

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Any property-changed event is reported as handled, even for names not listed here.
			if (managerType == typeof(PropertyChangedEventManager))
			{
				switch (((PropertyChangedEventArgs)e).PropertyName)
				{
					case "VisibilityResolved":
						this.Visibility = _field.VisibilityResolved;
						break;
					case "PropertyDescriptorVersion":
						this.OnPropertyDescriptorChanged();
						break;
				}

				return true;
			}
			else if (managerType == typeof(CollectionChangedEventManager) || managerType == typeof(BindingListChangedEventManager))
			{
				// Both collection and binding-list changes take the same path, which only matters
				// while tracking info exists.
				this.OnDataChanged();
				return true;
			}

			// Returning false tells the weak event system this record does not handle events from
			// that manager type.
			return false;
		}

		#endregion
	}
}
