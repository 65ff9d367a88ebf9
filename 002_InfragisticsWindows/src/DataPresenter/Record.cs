namespace Infragistics.Windows.DataPresenter
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Automation.Peers;
	using Infragistics.Shared;
	using Infragistics.Windows.Helpers;
	using Infragistics.Windows.DataPresenter.Events;
    using System.Windows.Automation;
    using Infragistics.Collections;
	using System.Collections.Generic;
	using Infragistics.Windows.Selection;
	using Infragistics.Windows.Internal;
	using System.Windows.Automation.Provider;
	using Infragistics.Windows.Automation.Peers.DataPresenter;
	using Infragistics.Controls.Layouts.Primitives;

	/// <summary>
	/// Base class for records that represent a logical grouping of data.
	/// </summary>
	/// <remarks>
	/// <p class="body">Each <see cref="RecordManager"/> (essentially each child <see cref="RecordCollectionBase"/> in the <see cref="DataPresenterBase.Records"/> collection) has its own collection of Records. This collection contains data structure information as opposed to just data. The Record objects in this collection include several types:
	/// <list type="bullet">
	/// <item><description>The <see cref="DataRecord"/> object represents a single row of data from the data source bound to the <see cref="DataPresenterBase"/>.</description></item>
	/// <item><description>The <see cref="GroupByRecord"/> object represents a group of records.</description></item>
	/// <item><description>The <see cref="FilterRecord"/> object is a non-data row that lets the user specify filter criteria.</description></item>
	/// <item><description>The <see cref="FieldLayoutTemplateRecord"/> object is a special record used for field layout templates.</description></item>
	/// <item><description><see cref="SummaryRecord"/> objects display summary results.</description></item>
	/// <item><description><see cref="ExpandableFieldRecord"/> objects represent expandable fields of a parent record.</description></item>
	/// </list>
	/// </p>
	/// </remarks>
	/// <seealso cref="DataRecord"/>
	/// <seealso cref="FilterRecord"/>
	/// <seealso cref="FieldLayoutTemplateRecord"/>
    /// <seealso cref="SummaryRecord"/>
	/// <seealso cref="GroupByRecord"/>
	/// <seealso cref="ExpandableFieldRecord"/>
	/// <seealso cref="RecordManager"/>
	/// <seealso cref="DataPresenterBase.Records"/>
	public abstract class Record : PropertyChangeNotifier, ISparseArrayMultiItem, ISparseArrayItem, ISelectableItem
	{
		#region Infrastructure


		private FieldLayout						_fieldLayout;
		private RecordCollectionBase			_parentCollection;
		private string							_description				= null;
		private bool							_isExpanded					= false;

		private bool							_isFixedLastReturned		= false;

		private bool							_selected					= false;

		private System.WeakReference			_associatedRecordPresenter  = null;

		private Visibility						_visibility					= Visibility.Visible;
		private Visibility?						_explicitExpansionIndicatorVisibility;

		internal object							_sparseArrayOwnerData_Sorted			= null;
		internal object							_sparseArrayOwnerData_Unsorted			= null;
		internal object							_sparseArrayOwnerData_Grouped			= null;

		private object							_tag;
		private System.WeakReference			_automationPeer				= null;

		private FixedRecordLocationInternal		_fixedRecordLocationOverride= FixedRecordLocationInternal.Default;
		private RecordSeparatorVisibility		_separatorVisibility;
		private FixedRecordLocation				_fixedLocation				= FixedRecordLocation.Scrollable;

		private FieldGridBagLayoutManager		_layoutManager				= null;

		private bool?							_isContainingCardCollapsed;
		private bool?							_shouldCollapseEmptyCells;

        private PropertyValueTracker            _parentCollectionVersionTracker = null;

		private bool							_enabled					= true;
		private Visibility						_expansionIndicatorVisibilityLastReturned = Visibility.Collapsed;
		private int								_index						= -1;
		internal Record.FilterState				_cachedFilterState			= Record.FilterState.NeedsToRefilter;


		/// <summary>
		/// Initializes a new instance of the <see cref="Record"/> class.
		/// </summary>
		/// <param name="layout">The associated field layout</param>
		/// <param name="parentCollection">The parent record collection.</param>
		protected Record( FieldLayout layout, RecordCollectionBase parentCollection )
		{
			if ( null == layout )
				throw new System.ArgumentNullException( "layout" );

			if ( null == parentCollection )
				throw new System.ArgumentNullException( "parentCollection" );

			_fieldLayout = layout;
			_parentCollection = parentCollection;

            if ( ! (this is TemplateDataRecord) )
                layout.MaxRecordManagerDepth = parentCollection.ParentRecordManager.NestingDepth;
        }

		/// <summary>
		/// Returns the type of the record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract RecordType RecordType
		{
			get;
		}

		/// <summary>
		/// Returns the child records of this record.
		/// </summary>
		internal abstract RecordCollectionBase ChildRecordsInternal
		{
			get;
		}

		/// <summary>
		/// Returns true if the record has child records.
		/// </summary>
		internal abstract bool HasChildrenInternal
		{
			get;
		}

		/// <summary>
		/// Creates the presenter that displays this record.
		/// </summary>
		internal abstract RecordPresenter CreateRecordPresenter();

		/// <summary>
		/// Returns the record associated with this record.
		/// </summary>
		public abstract Record GetAssociatedRecord();

		/// <summary>
		/// Sorts the child records.
		/// </summary>
		internal abstract void SortChildren();

        /// <summary>
        /// Called when the <see cref="PropertyChangeNotifier.HasListeners"/> property has changed.
        /// </summary>
        protected override void OnHasListenersChanged()
        {
            if ( this.HasListeners && -1 != _index && null == _parentCollectionVersionTracker )
            {
                _parentCollectionVersionTracker = new PropertyValueTracker( _parentCollection, "CollectionVersion", this.OnParentCollectionVersionChanged );
            }
            else
            {
                _parentCollectionVersionTracker = null;
            }

            base.OnHasListenersChanged();
        }

		/// <summary>
		/// Returns the instance of DataPresenterBase control that is parent of this Record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataPresenterBase DataPresenter
		{
			get { return _parentCollection.ParentRecordManager.DataPresenter; }
		}

		/// <summary>
		/// Arbitrary text associated with this Record that may be displayed in accessibility aids.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string	Description
		{
			get
			{
				return null != _description && _description.Length > 0 ? _description : string.Empty;
			}
			set
			{
				if ( _description != value )
				{
					_description = value;
					RaisePropertyChangedEvent( "Description" );
				}
			}
		}

		/// <summary>
		/// Gets/sets how the expansion indicator should be displayed.
		/// </summary>
		public Visibility ExpansionIndicatorVisibility
		{
            get
            {
                if (this.DataPresenter is DataPresenterReportControl)
                    return Visibility.Collapsed;

                Visibility? retVal = null;

                if (!this.CanExpand)
                {
                    retVal = Visibility.Collapsed;
                }
                else if (this is GroupByRecord)
                {
                    if (_explicitExpansionIndicatorVisibility.HasValue)
                    {
                        retVal = _explicitExpansionIndicatorVisibility.Value;
                    }
                    else
                    {
                        retVal = this.FieldLayout.GroupByExpansionIndicatorVisibilityResolved;

                        if (retVal == Visibility.Collapsed && ParentRecord is GroupByRecord)
                            retVal = Visibility.Hidden;
                    }

                }
                else
                {
                    if (_explicitExpansionIndicatorVisibility.HasValue)
                        retVal = _explicitExpansionIndicatorVisibility.Value;

                    if (retVal == null && this is ExpandableFieldRecord && ((ExpandableFieldRecord)this).IsExpandedAlways)
                        retVal = Visibility.Collapsed;

                    DataRecord asDataRecord = this as DataRecord;
                    ExpandableFieldRecord asExpandableFieldRecord = this as ExpandableFieldRecord;
                    bool isFilterOrSummaryRecord = asDataRecord != null && asDataRecord.IsAddRecord || this is SummaryRecord || this is FilterRecord;

                    bool isDataRecord = RecordType.DataRecord == this.ParentCollection.RecordsType;

                    ExpansionIndicatorDisplayMode elementDisplayMode = ExpansionIndicatorDisplayMode.Default;

                    if (null == retVal)
                    {
                        if (isDataRecord || asExpandableFieldRecord != null)
                        {
                            elementDisplayMode = this.FieldLayout.ExpansionIndicatorDisplayModeResolved;

                            switch (elementDisplayMode)
                            {
                                case ExpansionIndicatorDisplayMode.Never:
                                    retVal = Visibility.Collapsed;
                                    break;
                                case ExpansionIndicatorDisplayMode.Always:
                                    retVal = Visibility.Visible;
                                    break;
                            }
                        }
                        else
                        {
                            elementDisplayMode = ExpansionIndicatorDisplayMode.Default;
                        }
                    }


                    if (null == retVal)
                    {
                        if (isDataRecord || asExpandableFieldRecord != null)
                        {
                            // Check for nested data.
                            if (isDataRecord)
                            {
                                if (!this.DataPresenter.IsNestedDataDisplayEnabled || 0 == this.FieldLayout.Fields.NotCollapsedExpandableFieldsCount)
                                    retVal = Visibility.Collapsed;
                            }

                            if (null == retVal)
                            {
                                if (isFilterOrSummaryRecord)
                                    retVal = Visibility.Hidden;
                                else if (ExpansionIndicatorDisplayMode.CheckOnDisplay == elementDisplayMode || this.IsExpanded == true)
                                    retVal = this.GetExpansionIndicatorVisibilityBasedOnContent();
                                else
                                    retVal = Visibility.Visible;
                            }
                        }
                    }

                    if (Visibility.Collapsed != retVal && isFilterOrSummaryRecord)
                        retVal = Visibility.Hidden;
                }

                if (null == retVal)
                    retVal = Visibility.Visible;

                if (_expansionIndicatorVisibilityLastReturned != retVal)
                {
                    _expansionIndicatorVisibilityLastReturned = retVal.Value;
                    this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
                }

                return retVal.Value;
            }
			set
			{
				if ( !_explicitExpansionIndicatorVisibility.HasValue || _explicitExpansionIndicatorVisibility.Value != value )
				{
					_explicitExpansionIndicatorVisibility = value;

					this.RaisePropertyChangedEvent( "ExpansionIndicatorVisibility" );
				}
			}
		}

		/// <summary>
		/// Returns the associated <see cref="FieldLayout"/> object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FieldLayout FieldLayout
		{
			get { return _fieldLayout; }
		}

		/// <summary>
		/// Returns or sets whether the record is fixed to the top or bottom or scrolls with the other records.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FixedRecordLocation	FixedLocation
		{
			get { return _fixedLocation; }
			set
			{
				if ( _fixedLocation != value )
				{
					if ( this.IsFixedLocationAllowed( value ) == false )
					{
						throw new System.InvalidOperationException( DataPresenterBase.GetString( "LE_InvalidOperationException_14", ToString() ) );
					}
					ViewableRecordCollection parentViewableRecords = this._parentCollection != null ? this._parentCollection.ViewableRecords : null;

					// if we are being fixed or unfixed, clear the implicit fixing location
					_fixedRecordLocationOverride = FixedRecordLocationInternal.Default;

					_fixedLocation = value;
					if ( parentViewableRecords != null )
					{
						parentViewableRecords.OnFixedStatusChanged( this );
					}

					// Raise events from this class so that IsFixed accurately reflects the state
					RaisePropertyChangedEvent("IsFixed");
					RaisePropertyChangedEvent("FixedLocation");

					this.CheckFixedAndExpandedStates();
				}
			}
		}


		/// <summary>
		/// Returns true if the Record contains child records.
		/// </summary>
		public virtual bool HasChildren
		{
			get { return this.HasChildrenInternal; }
		}

        /// <summary>
        /// Returns the position of the Record in the parent record collection.
        /// </summary>
        public int Index
		{
			get 
			{
				// if we don't have a parent then return -1
				if ( this._parentCollection == null )
					return -1;

                // return the cached value if the record's position is still
                // valid
				if (this._index >= 0 &&
					this._index < this._parentCollection.Count &&
					this._parentCollection[this._index] == this )
					return this._index;

                // when accessing this property, start listening to the collection version for changes
                // so that we can raise a notification when the index changes
                //
                if (_index < 0 && this.HasListeners && null == _parentCollectionVersionTracker)
                {
                    _parentCollectionVersionTracker = new PropertyValueTracker(_parentCollection, "CollectionVersion", this.OnParentCollectionVersionChanged);
                }

				return this._index = this._parentCollection.IndexOf( this );
			}
		}

		/// <summary>
		/// Returns true if this Record is the currently active one.
		/// </summary>
		public bool IsActive
		{
			get { return this.DataPresenter.ActiveRecord == this; }
			set
			{
				if ( this.IsActive != value )
				{
					if ( value )
					{
						this.DataPresenter.SetActiveRecord( this, false );
					}
					else
						this.DataPresenter.SetActiveRecord( null, false );
				}
			}

		}

		/// <summary>
		/// Returns or sets whether the containing card is collapsed.
		/// </summary>
		public bool? IsContainingCardCollapsed
		{
			get { return _isContainingCardCollapsed; }
			set
			{
				bool? oldValue = _isContainingCardCollapsed;
				bool? newValue = value;
				if ( oldValue != newValue )
				{
					_isContainingCardCollapsed = value;

					RaisePropertyChangedEvent( "IsContainingCardCollapsed" );
					RaisePropertyChangedEvent( "IsContainingCardCollapsedResolved" );
				}
			}
		}

		/// <summary>
		/// Returns whether the containing card is collapsed, taking the view's default into account.
		/// </summary>
		/// <remarks>
		/// <seealso cref="ShouldCollapseEmptyCells"/>
		/// <seealso cref="IsContainingCardCollapsed"/>
		/// <seealso cref="ShouldCollapseEmptyCellsResolved"/>
		/// </remarks>
		public bool IsContainingCardCollapsedResolved
		{
			get
			{
				if ( this._isContainingCardCollapsed.HasValue )
					return this._isContainingCardCollapsed.Value;

				return this.FieldLayout != null
					&& this.FieldLayout.DataPresenter != null
					&& this.FieldLayout.DataPresenter.CurrentViewInternal != null
					&& this.FieldLayout.DataPresenter.CurrentViewInternal.DefaultShouldCollapseCards;
			}
		}

		/// <summary>
		/// Returns or sets whether this record is enabled.
		/// </summary>
        [Obsolete("Use IsEnabled property instead")]
		[EditorBrowsable( EditorBrowsableState.Never )]
		public bool	Enabled
		{
			get { return this.IsEnabled; }
			set { this.IsEnabled = value; }
		}

        /// <summary>
        /// Returns or sets whether this record is enabled.
        /// </summary>
		public bool IsEnabled
		{
			get { return this._enabled; }
			set
			{
				if ( this._enabled != value )
				{
					this._enabled = value;

					this.RaisePropertyChangedEvent( "Enabled" );
					this.RaisePropertyChangedEvent( "IsEnabled" );
                    this.RaisePropertyChangedEvent("IsEnabledResolved");
				}
			}
		}

        /// <summary>
        /// Gets a value that indicates whether the record is enabled.
        /// </summary>
        /// <returns>
		/// When <see cref="IsEnabled"/> is set explicitly to <b>False</b>, returns <b>False</b>;
        /// otherwise, if the record is filtered out and the filter action is <b>Disable</b>, returns <b>False</b>.
        /// otherwise, returns <b>True</b>.
        /// </returns>
        public bool IsEnabledResolved
        {
            get
            {
                if ( false == this._enabled )
                    return false;

                if ((Record.FilterState.Disable & this._cachedFilterState) != 0 && (FilterState.FilteredOut & this._cachedFilterState) != 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Returns or sets whether the record is displaying its children.
        /// </summary>
        public virtual bool IsExpanded
        {
            get { return this._isExpanded && this.CanExpand; }
            set { this.ExpandCollapse(value, false); }
        }

        /// <summary>
        /// Returns or sets whether the record is fixed.
        /// </summary>
        /// <remarks>
        /// <p class="body">This property returns <c>True</c> if FixedLocation == <see cref="FixedRecordLocation.FixedToBottom"/> or 
        /// <see cref="FixedRecordLocation.FixedToTop"/>, otherwise returns <c>False</c>.</p>
        /// 
        /// <p class="body">Note that this setter indirectly modifies the <see cref="FixedLocation"/> property.</p>
        /// </remarks>
        public bool IsFixed
		{
			get
			{
				bool? newValue = null;

				if ( false == this.DataPresenter.CurrentViewInternal.IsFixedRecordsSupported )
					newValue = false;

				if ( newValue == null && FixedRecordLocationInternal.Default != this._fixedRecordLocationOverride )
				{
					newValue =	FixedRecordLocationInternal.Top    == this._fixedRecordLocationOverride || 
								FixedRecordLocationInternal.Bottom == this._fixedRecordLocationOverride;
				}

                if (newValue == null)
                    // return true if we are fixed, otherwise return false
                    newValue = !(this._fixedLocation == FixedRecordLocation.Scrollable);

				// if the value is dirty, then raise a property change
				if ( newValue != this._isFixedLastReturned )
				{
					// cache the last value returned
					this._isFixedLastReturned = newValue.Value;

					this.RaisePropertyChangedEvent( "IsFixed" );
				}

				// return the cached value
				return this._isFixedLastReturned;
			}
			set
			{
				if ( value == (this._fixedLocation == FixedRecordLocation.Scrollable) )
				{
					if ( CanFixedStatusBeChanged == false )
					{
						throw new System.InvalidOperationException( DataPresenterBase.GetString( "LE_InvalidOperationException_14", ToString() ) );
					}

					if ( null != this._fieldLayout )
					{
						FixedRecordLocation fixedRecordLocation = FixedRecordLocation.Scrollable;

						if ( value )
						{
							if ( AllowRecordFixing.Bottom == _fieldLayout.AllowRecordFixingResolved )
								fixedRecordLocation = FixedRecordLocation.FixedToBottom;
							else
								fixedRecordLocation = FixedRecordLocation.FixedToTop;
						}

						this.FixedLocation = fixedRecordLocation;
					}
				}
			}
		}

		/// <summary>
		/// Returns or sets whether the record is selected.
		/// </summary>
        public bool IsSelected
		{
			get { return this._selected; }
			set
			{
				if ( _selected != value)
				{
					DataPresenterBase dpb = DataPresenter;

					if (dpb != null)
					{
						FieldLayout fl = FieldLayout;

						if ( fl != null )
						{
							bool singleSelect = true;

							SelectionStrategyBase strategy = fl.GetSelectionStrategyForItem( this );

							if ( strategy != null )
								singleSelect = strategy.IsSingleSelect;

							if ( dpb.ClearSelectedCells() == false )
								return;

							bool wasSelected = dpb.InternalSelectItem( this, singleSelect, value );

							if ( wasSelected )
							{
								if ( dpb.SelectedItems.Records.Count == 1 )
									((ISelectionHost)dpb).SetPivotItem( this, false );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Indicates the nesting depth for this record.
		/// </summary>
        public int NestingDepth
		{
			get
			{
				int nestingDepth = 0;
				for ( Record r = this.ParentRecord; r != null; r = r.ParentRecord )
					nestingDepth++;

				return nestingDepth;
			}
		}

		/// <summary>
		/// The ancestor DataRecord to which this Record belongs.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataRecord ParentDataRecord
		{
			get { return this._parentCollection.ParentDataRecord; }
		}

		/// <summary>
		/// The immediate ancestor Record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Record ParentRecord
		{
			get { return this._parentCollection.ParentRecord; }
		}
		/// <summary>
		/// Returns the parent record collection.
		/// </summary>
        public RecordCollectionBase  ParentCollection
		{
			get { return this._parentCollection; }
		}
		/// <summary>
		/// Returns or sets whether empty cell space should not be displayed when <see cref="DataPresenterBase.CurrentViewInternal"/>.<see cref="ViewBase.UsesCardViewLogic">UsesCardViewLogic</see> == <b>true</b>.
		/// </summary>
		/// <remarks>
		/// <seealso cref="ShouldCollapseEmptyCellsResolved"/>
		/// <seealso cref="IsContainingCardCollapsed"/>
		/// <seealso cref="IsContainingCardCollapsedResolved"/>
		/// </remarks>
		public bool? ShouldCollapseEmptyCells
		{
			get { return this._shouldCollapseEmptyCells; }
			set
			{
				bool? oldValue = this._shouldCollapseEmptyCells;
				bool? newValue = value;
				if ( oldValue != newValue )
				{
					this._shouldCollapseEmptyCells = value;

					this.RaisePropertyChangedEvent( "ShouldCollapseEmptyCells" );
					this.RaisePropertyChangedEvent( "ShouldCollapseEmptyCellsResolved" );

					this.BumpCellLayoutVersion();
				}
			}
		}

		/// <summary>
		/// Returns whether empty cell space should not be displayed when <see cref="DataPresenterBase.CurrentViewInternal"/>.<see cref="ViewBase.UsesCardViewLogic"/> == <b>true</b>.
		/// </summary>
		/// <remarks>
		/// <seealso cref="ShouldCollapseEmptyCells"/>
		/// <seealso cref="IsContainingCardCollapsed"/>
		/// <seealso cref="IsContainingCardCollapsedResolved"/>
		/// </remarks>
		public virtual bool ShouldCollapseEmptyCellsResolved
		{
			get { return false; }
		}

		/// <summary>
		/// Arbitrary data associated with this Record by the developer.
		/// </summary>
		public object Tag
		{
			get { return this._tag; }
			set
			{
				if ( this._tag != value )
				{
					this._tag = value;
					this.RaisePropertyChangedEvent( "Tag" );
				}
			}
		}

        /// <summary>
        /// Returns the top-most ancestor GroupByRecord.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupByRecord TopLevelGroup
        {
            get
            {
                Record r = this.ParentRecord;

                if (null == r)
                    return this as GroupByRecord;

                GroupByRecord group = r as GroupByRecord;

                if (null != group)
                    return r.TopLevelGroup;

                return this as GroupByRecord;
            }
        }


        /// <summary>
        /// The top-level ancestor Record.
        /// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Record UltimateParentRecord
		{
			get 
			{
				Record parentRecord = this.ParentRecord;

				if ( parentRecord != null )
					return parentRecord.UltimateParentRecord;

				return this;
			}
		}

		/// <summary>
		/// Returns the viewable child records of this record.
		/// </summary>
		public ViewableRecordCollection ViewableChildRecords
		{
			get
			{
				RecordCollectionBase childRecords = this.ChildRecordsInternal;

				if ( childRecords != null )
					return childRecords.ViewableRecords;

				return null;
			}
		}


        /// <summary>
		/// Returns or sets whether the record is hidden or collapsed.
		/// </summary>
		public Visibility  Visibility
		{
			get { return this._visibility; }
			set
			{
				if ( this._visibility != value )
				{
					this.ChangeVisibilityHelper( value, null );
				}
			}
		}

        /// <summary>
        /// Returns whether the Record should be displayed.
        /// </summary>
        /// <remarks>
        /// <p class="body">By default this property returns the value of the <see cref="Visibility"/> property. If the Record is filtered out, this property returns <b>Collapsed</b> if the filter action is <b>Hide</b>.</p>
        /// </remarks>
        /// <seealso cref="Visibility"/>
        /// <seealso cref="FieldLayout.FilterActionResolved"/>
		public virtual Visibility VisibilityResolved
		{
			get { return this.GetVisibilityResolved( true ); }
		}


		/// <summary>
		/// Returns the record's index within the collection of viewable records. (Read-only)
		/// </summary>
		/// <remarks>
		/// <p class="body">The resulting index may differ from the index in the child collection depending on how sorting is handled and whether or not the Visibility is set to Collapsed.</p>
		/// <seealso cref="Index"/>
		/// <seealso cref="RecordManager.ViewableRecords"/>
		/// </remarks>
        public int VisibleIndex
        {
			get
			{
				ViewableRecordCollection stbc = _parentCollection != null ? _parentCollection.ViewableRecords : null;

				if ( stbc != null )
					return stbc.IndexOf( this );

				return -1;
			}
        }

		internal bool AreChildrenAfterParent
		{
			get { return this.FieldLayout.ChildRecordsDisplayOrderResolved == ChildRecordsDisplayOrder.AfterParent; }
		}

		/// <summary>
        /// Returns the <see cref="Field"/> that this Record represents.
        /// </summary>
		internal virtual Field AssociatedField
		{
			get { return null; }
		}

        // Gets the associated RecordPresenter from the weak reference
        //
        internal RecordPresenter AssociatedRecordPresenter
        {
            get
            {
                if (null == _associatedRecordPresenter)
                    return null;

                RecordPresenter rp = CoreUtilities.GetWeakReferenceTargetSafe(this._associatedRecordPresenter) as RecordPresenter;

                if (null == rp ||
                    rp.Record != this)
                {
                    // since the presenter is gone or no longer points to this record,
                    // then we shouldn't use it
                    this._associatedRecordPresenter = null;
                    this.OnAssociatedRecordPresenterChanged();
                    return null;
                }

                return rp;
            }
            set
            {
                if (value != this.AssociatedRecordPresenter)
                {
                    if (null != value)
                    {
                        RecordAutomationPeer automationPeer = this.AutomationPeer;

                        if (null != automationPeer)
                        {
                            AutomationPeer peer = System.Windows.Automation.Peers.UIElementAutomationPeer.CreatePeerForElement(value);

                            if (null != peer)
                                peer.EventsSource = automationPeer;
                        }
                    }

                    this._associatedRecordPresenter = null == value ? (WeakReference)null : value.WeakRef;

                    this.OnAssociatedRecordPresenterChanged();
                }
            }
        }

		/// <summary>
		/// Returns the automation peer associated with this record.
		/// </summary>
		internal RecordAutomationPeer AutomationPeer
		{
			get
			{
				// get the peer and return it if not null
				if (null == this._automationPeer)
					return null;

				return (RecordAutomationPeer)CoreUtilities.GetWeakReferenceTargetSafe(this._automationPeer);
			}
		}

		/// <summary>
		/// Returns true if the record can be deleted by the end user.
		/// </summary>
		internal virtual bool CanDelete
		{
			get { return false; }
		}

        internal bool CanExpand
        {
            get
            {
                DataPresenterBase dp = DataPresenter;

                if (null == dp)
                    return false;

                if (this is DataRecord && !dp.IsNestedDataDisplayEnabled)
                    return false;

                ViewBase view = dp.CurrentViewInternal;

                return null != view && DataDisplayMode.Flat != view.SupportedDataDisplayMode;
            }
        }

		/// <summary>
		/// Gets whether the FixedStaus of the record can be changed.
		/// </summary>
		internal virtual bool CanFixedStatusBeChanged
		{
			get { return true; }
		}

		/// <summary>
        /// Returns the distance in pixels from the physical left-most edge of the far cell area to the
		/// Record presenter's far adjacent edge
		/// </summary>
		internal double FarOffset
		{
			get
			{
				return _fieldLayout.TemplateDataRecordCache.GetRecordOffset( this, false );
			}
		}

        internal virtual RecordCollectionBase ChildRecordsIfNeeded
        {
            get { return this.ChildRecordsInternal; }
        }

		/// <summary>
		/// Returns the fixed state of the record that has overriden the current DataPresenter settings.
		/// </summary>
		internal FixedRecordLocationInternal FixedRecordLocationOverride
		{
			get {return _fixedRecordLocationOverride;}
			set {_fixedRecordLocationOverride = value;}
		}


		/// <summary>
		/// Indicates whether the Record is expanded and has any viewable children.
		/// </summary>
		internal virtual bool HasVisibleChildren
		{
			get
			{
				if ( this.IsExpanded == false )
					return false;

				ViewableRecordCollection rcds = this.ViewableChildRecordsIfNeeded;

				if ( null == rcds )
					return false;

				return rcds.Count > 0;
			}
		}

        /// <summary>
        /// Gets a value indicating whether the record has any visible child data.
        /// </summary>
        internal virtual bool HasChildData
        {
            get { return this.HasVisibleChildren; }
        }
		/// <summary>
		/// Determines whether any ancestor record is collapsed.
		/// </summary>
		internal bool HasCollapsedAncestor
		{
			get
			{
				for ( Record parent = this.ParentRecord; parent != null; parent = parent.ParentRecord )
				{
					if ( parent.IsExpanded == false )
						return true;
				}

				return false;
			}
		}
		/// <summary>
		/// Returns whether all of the ancestors are expanded (required for data to be displayed).
		/// </summary>
		internal bool IsAncestorChainExpanded
		{
			get
			{
				Record parent = this.ParentRecord;

				return parent == null || (parent.IsExpanded && parent.IsAncestorChainExpanded);
			}
		}

        internal bool InternalIsFilteredOut_NoVerify
        {
            get { return InternalIsFilteredOutHelper(false); }
        }

        internal bool InternalIsFilteredOut_Verify
        {
            get { return InternalIsFilteredOutHelper(true); }
        }

        internal bool? InternalIsFilteredOutNullable_NoVerify
        {
            get { return InternalIsFilteredOutNullableHelper(false); }
        }

        internal bool? InternalIsFilteredOutNullable_Verify
        {
            get { return InternalIsFilteredOutNullableHelper(true); }
        }

		/// <summary>
		/// Indicates whether this record can be navigated to via the active record
		/// </summary>
		protected internal virtual bool IsActivatable
		{
			get
			{
				if ( false == this.IsEnabledResolved ) 
					return false;

				if ( this.VisibilityResolved != Visibility.Visible ) 
					return false;

				return true;
			}
		}

        /// <summary>
        /// Returns True for DataRecords, otherwise False.
        /// </summary>
        public virtual bool IsDataRecord
        {
            get { return false; }
        }

		internal virtual bool IsIndexValid
		{
			get 
			{ 
				if ( this.IsSpecialRecord )
					return true;

				return this.Index >= 0; 
			}
		}

		/// <summary>
        /// Returns true if the record is to be placed into a fixed location at the top of the viewable
        /// area of the specialized record panels
		/// </summary>
		/// <remarks>
        /// <p class="body">This property can be overridden by the derived classes to force specific 
        /// record types to always be on top or bottom based on their logical placement.</p>
		/// </remarks>
		internal virtual bool IsOnTopWhenFixed
		{
			get 
			{
				if ( FixedRecordLocationInternal.Top == this._fixedRecordLocationOverride )
				{
					return true;
				}
				else if ( FixedRecordLocationInternal.Bottom == this._fixedRecordLocationOverride )
				{
					return false;
				}

				DataRecord asDataRecord = this as DataRecord;
				if ( null != asDataRecord )
				{
					if ( asDataRecord.IsAddRecord )
					{
						switch ( this.ParentCollection.ParentRecordManager.AddNewRecordLocation )
						{
							case AddNewRecordLocation.OnTop:
							case AddNewRecordLocation.OnTopFixed:
								return true;
						}
					}
                    else
                    {
                        switch (this._fixedLocation)
                        {
                            case FixedRecordLocation.FixedToTop:
                                return true;
                            case FixedRecordLocation.FixedToBottom:
                                return false;
                            default:
                                if (null != this._fieldLayout &&
                                    AllowRecordFixing.Bottom == this._fieldLayout.AllowRecordFixingResolved)
                                {
                                    return false;
                                }
                                break;
                        }
                    }
				}

				return true; 
			}
		}

		/// <summary>
		/// returns true if it's okay to select this item
		/// </summary>
		protected internal virtual bool IsSelectable
		{
			get
			{
				SelectionStrategyBase strategy = SelectionStrategyDefault;

				if ( null == strategy || strategy is SelectionStrategyNone )
					return false;

				if ( false == this.IsEnabledResolved ) 
					return false;

				return true;
			}
		}

		/// <summary>
        /// Returns true if this Record is a special record for internal purposes.
		/// </summary>
        public virtual bool IsSpecialRecord
		{
			get { return false; }
		}

		/// <summary>
		/// Indicates whether the record is still one of the Records in the collection, and is not stale.
		/// </summary>
		internal virtual bool IsStillValid
		{
			get
			{
				if ( !this.IsIndexValid )
					return false;

				Record parentRecord = this.ParentRecord;

				if ( parentRecord != null )
					return parentRecord.IsStillValid;

				DataPresenterBase dp = this.DataPresenter;

				if ( dp == null )
					return false;

				RecordCollectionBase parentCollection = this.ParentCollection;
				if ( parentCollection == null )
					return false;

				return parentCollection.ParentRecordManager == dp.RecordManager;
			}
		}
		/// <summary>
        /// Returns True if this a template data record used as a record within field layout templates.
		/// </summary>
		internal virtual bool IsTemplateDataRecord
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the nested record content if we are expanded
		/// </summary>
		internal FrameworkElement NestedContent
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the number of ancestors GroupByItems (used to determine how far to indent)
		/// </summary>
		internal int NestingDepthOfGroupByRcds
		{
			get 
			{ 
				GroupByRecord parent = this.ParentRecord as GroupByRecord;
				
				if ( parent != null )
					return 1 + parent.NestingDepthOfGroupByRcds;

				return 0;
			}
		}

		/// <summary>
		/// Returns true if this Record counts as a scroll position.
		/// </summary>
		internal virtual bool OccupiesScrollPosition
		{
			get { return true; }
		}

		/// <summary>
		/// Indicates this record's distance from the first child of the RecordManager.
		/// </summary>
		/// <remarks>
		/// <p class="body">Fixed records and nested records in GroupBy records can prevent this value from being the same as the visible index.</p>
		/// <seealso cref="VisibleIndex"/>
		/// <seealso cref="RecordManager.ViewableRecords">RecordManager.VisibleRecords</seealso>
		/// <seealso cref="Infragistics.Collections.SparseArray.ScrollCount"/>
		/// </remarks>
		internal int OverallScrollPosition
		{
			get
			{
				bool isRecordHidden = false;
				return this.GetOverallScrollPosition( false, ref isRecordHidden );
			}
		}

		/// <summary>
		/// Returns a value combining the overall scroll position and the index of the record.
		/// </summary>
		internal long OverallSelectionPosition
		{
			get
			{
				return ( ( ( long )this.OverallScrollPosition ) << 32 ) + this.Index;
			}
		}

		internal RecordListControl ParentRecordList
		{
			get
			{
				RecordListControl rcdLstCntrl = null;

				if ( ParentCollection != null )
				{
					rcdLstCntrl = ParentCollection.LastRecordList;

					if ( rcdLstCntrl == null && ParentCollection.ParentRecordManager != null )
					{
						ViewableRecordCollection vr = ParentCollection.ParentRecordManager.ViewableRecords;
						if (vr != null)
							rcdLstCntrl = vr.LastRecordList;
					}
				}
				return rcdLstCntrl;
			}
		}

		/// <summary>
		/// Virtual property overridden by DataRecords that return a GroupByRecord that they are the template data record for
		/// in which case all the layout information is taken from the GroupByRecord
		/// </summary>
		internal virtual Record RecordForLayoutCalculations
		{
			get { return this; }
		}

		/// <summary>
		/// Returns the RecordManager from the collection this record is found in.
		/// </summary>
		public RecordManager RecordManager
		{
			get 
			{
				RecordCollectionBase parentCollection = this._parentCollection;
				return parentCollection == null ? null : parentCollection.ParentRecordManager;
			}
		}

		/// <summary>
		/// Returns the RecordManager nesting depth (jagged depth).
		/// </summary>
		internal int RecordManagerNestingDepth
		{
			get
			{
				RecordManager rm = this.RecordManager;

				return rm == null ? -1 : rm.NestingDepth;
			}
		}

		/// <summary>
		/// Returns the default SelectionStrategy for this record (without considering
		/// that the record's FieldLayout's AllowX property could be turned off)
		/// </summary>
		internal Infragistics.Windows.Selection.SelectionStrategyBase SelectionStrategyDefault
		{
			get
			{
				if ( null == this._fieldLayout )
					return new Infragistics.Windows.Selection.SelectionStrategyNone( this.DataPresenter );

				return this._fieldLayout.GetSelectionStrategyForItem( this );
			}
		}

		/// <summary>
		/// Returns the number of scroll positions this item represents in the RecordManager.
		/// </summary>
		/// <seealso cref="Infragistics.Collections.SparseArray.ScrollCount"/>
		internal int ScrollCountInternal
		{
			get
			{
				if ( this.IsSpecialRecord )
					return 0;

				if ( this.VisibilityResolved == Visibility.Collapsed )
					return 0;

				int retValue = 0;

				if ( this.OccupiesScrollPosition )
					retValue++;

				if ( this.IsExpanded && this.HasChildrenInternal )
				{
					ViewableRecordCollection stb = this.ViewableChildRecordsIfNeeded;

					if ( stb != null )
						retValue += stb.ScrollCount;
				}

				return retValue;
			}
		}

		/// <summary>
		/// Returns or sets how the separator line following the record's content should be displayed
		/// </summary>
		internal RecordSeparatorVisibility SeparatorVisibility
		{
			get { return this._separatorVisibility; }
			set
			{
				if ( this._separatorVisibility != value )
				{
					this._separatorVisibility = value;

					this.RaisePropertyChangedEvent( "SeparatorVisibility" );
				}
			}
		}

		/// <summary>
		/// Gets the outermost datarecord that this record descends from.
		/// </summary>
		internal DataRecord TopLevelDataRecord
		{
			get
			{
				DataRecord parent = this.ParentDataRecord;

				if ( parent != null )
					return parent.TopLevelDataRecord;

				return this as DataRecord;
			}
		}

		internal GroupByRecord TopLevelGroupByFieldRecord
		{
			get
			{
				Record parent = this.ParentRecord;

				if ( parent == null )
				{
					return this.RecordType == RecordType.GroupByField ? 
													this as GroupByRecord : 
													null;
				}

				if (parent.RecordType == RecordType.GroupByField)
					return parent.TopLevelGroupByFieldRecord;

				return this.RecordType == RecordType.GroupByField ? 
												this as GroupByRecord : 
												null;
			}
		}

		/// <summary>
		/// Returns the number of scroll positions occupied by this record's children without taking into account this parent or ancestor records (e.g. where IsExpanded == false)
		/// </summary>
		internal int ViewableChildRecordScrollCount
		{
			get
			{
				ViewableRecordCollection vrc = this.ViewableChildRecordsIfNeeded;

				return vrc == null ? 0 : vrc.ScrollCount;
			}
		}

        internal virtual ViewableRecordCollection ViewableChildRecordsIfNeeded
        {
            get
            {
                RecordCollectionBase childRecords = this.ChildRecordsIfNeeded;

                if (childRecords != null)
                    return childRecords.ViewableRecords;

                return null;
            }
        }

        // Optimization - added property so that we could avoid going to the position manager
        internal Visibility VisibilityResolved_NoFiltering
        {
            get
            {
                return _visibility;
            }
        }

		#endregion Infrastructure

		#region Public Methods

		#region IsAncestorOf

		/// <summary>
		/// Determines whether the record is an ancestor of the specified record.
		/// </summary>
		/// <param name="record">Record</param>
		/// <returns>True if the record is within the parent chain of the specified record.</returns>
		public bool IsAncestorOf( Record record )
		{
			if (record == this)
				return false;

			while (record != null)
			{
				Record parent = record.ParentRecord;

				if (parent == this)
					return true;

				record = parent;
			}

			return false;
		}

		#endregion //IsAncestorOf

		#region RefreshSortPosition

		/// <summary>
		/// Moves the Record in the list of child records based on its current comparison result.
		/// </summary>
		/// <remarks>
		/// <p class="body">Normally, Records are automatically moved in the child record collection when the underlying data is changed so that they are located in the correct sorted order.</p>
		/// </remarks>
		public virtual void RefreshSortPosition()
		{
			RecordCollectionBase parentCollection = this.ParentCollection;
			RecordManager rm = null != parentCollection ? parentCollection.ParentRecordManager : null;

			// if we don't have a parent then return
			if ( null == rm || rm.IsInReset )
				return;

			#region GroupByRecords
			GroupByRecord parentAsGBR = this.ParentRecord as GroupByRecord;
			if (null != parentAsGBR)
			{
				if ( this is DataRecord && false == parentAsGBR.DoesRecordMatchGroup((DataRecord)this))
				{
					parentAsGBR.ChildRecords.ViewableRecords.RemoveRecord(this, true);
					rm.Groups.ViewableRecords.InsertDataRecordInGroupBySlot((DataRecord)this);
				}

				parentAsGBR = this.ParentRecord as GroupByRecord;
			}
			#endregion
			
			ViewableRecordCollection prevGroup = this.ParentCollection.ViewableRecords;

			if ( null != prevGroup )
				prevGroup.OnRecordRefreshSortPosition( this );

			RecordCollectionBase newParentCollection = this.ParentCollection;
			if (newParentCollection != parentCollection)
			{
				RecordManager.DirtySummaryResults( null, null, parentCollection, null );
				RecordManager.DirtySummaryResults(null, null, newParentCollection, null);
			}
		}

		#endregion // RefreshSortPosition

		#region ResetExpansionIndicatorVisibility

		/// <summary>
		/// Ensures that the expansion indicator visibility will be the default value.
		/// </summary>
		public void ResetExpansionIndicatorVisibility()
		{
			if (_explicitExpansionIndicatorVisibility.HasValue)
			{
				var originalExplicitValue = _explicitExpansionIndicatorVisibility.Value;
				this._explicitExpansionIndicatorVisibility = null;

				if (originalExplicitValue != this.ExpansionIndicatorVisibility)
					this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
			}
		}

		#endregion // ResetExpansionIndicatorVisibility

		#region Internal

		internal void BumpCellLayoutVersion()
		{
			if ( this._associatedRecordPresenter != null )
				this.RaisePropertyChangedEvent( "CellLayoutVersion" );
		}

		/// <summary>
		/// Calculates the extra offset caused by the group by levels above this record.
		/// </summary>
		internal double CalculateExtraOffsetInGroupBy( bool isHeader )
		{
			if ( this is HeaderRecord )
			{
				Record layoutRecord = this.RecordForLayoutCalculations;

				if ( layoutRecord != null && layoutRecord != this )
					return layoutRecord.CalculateExtraOffsetInGroupBy( isHeader );

				return 0;
			}

			if ( !this._fieldLayout.HasGroupBySortFields )
				return 0;

			DataPresenterBase dp = this.DataPresenter;

			if ( dp == null )
				return 0;

			if ( dp.IsReportControl )
			{
				TabularReportView reportView = dp.CurrentViewInternal as TabularReportView;

				if ( reportView == null )
					return 0;

				return reportView.LevelIndentation * Math.Max( this._fieldLayout.SortedFields.CountOfGroupByFields - this.NestingDepthOfGroupByRcds, 0 );
			}

			GroupByRecord parentGroup = this.ParentRecord as GroupByRecord;
			RecordManager rm = this.RecordManager;
			bool usesFirstGroup = false;

			if ( parentGroup == null && ( this is FilterRecord || this is SummaryRecord || this is GroupByRecord ) )
			{
				if ( rm != null && rm.Groups.Count > 0 )
				{
					parentGroup = rm.Groups[0];
					usesFirstGroup = true;
				}
			}

			if ( parentGroup == null )
				return 0;

			double groupOffset = this._fieldLayout.TemplateDataRecordCache.GetRecordOffset( parentGroup, true );
			int levelCount = this._fieldLayout.SortedFields.CountOfGroupByFields;

			if ( rm.HasGroups && rm.Groups[0].RecordType == RecordType.GroupByFieldLayout )
				levelCount++;

			if ( !usesFirstGroup )
				levelCount = Math.Max( 0, levelCount - this.NestingDepthOfGroupByRcds );

			double offset = levelCount * groupOffset;

			if ( levelCount > 0 && this._fieldLayout.GroupByExpansionIndicatorVisibilityResolved == Visibility.Collapsed )
				offset -= groupOffset;

			offset += levelCount * this._fieldLayout.TemplateDataRecordCache.GetNestedContentChrome( parentGroup, true );

			if ( rm.Sorted.Count > 0 && !isHeader )
			{
				Record firstRecord = rm.Sorted[0];

				if ( firstRecord.ExpansionIndicatorVisibility == Visibility.Collapsed )
				{
					if ( this._fieldLayout.IsHorizontal )
						offset -= this._fieldLayout.ExpansionIndicatorSize.Height;
					else
						offset -= this._fieldLayout.ExpansionIndicatorSize.Width;
				}
			}

			return offset;
		}

		/// <summary>
		/// Calculates the indent of the record when displayed in a flat view.
		/// </summary>
		internal double CalculateFlatViewIndent()
		{
			if ( this is HeaderRecord )
			{
				Record layoutRecord = this.RecordForLayoutCalculations;

				if ( layoutRecord == this || layoutRecord == null )
					return 0;

				return layoutRecord.CalculateFlatViewIndent();
			}

			Record parent = this.ParentRecord;

			if ( parent == null )
				return 0;

			double indent = 0;

			indent += parent.FieldLayout.TemplateDataRecordCache.GetNestedContentChrome( parent, true );

			FieldLayout parentLayout = parent.FieldLayout;

			if ( parent.ExpansionIndicatorVisibility != Visibility.Collapsed )
				indent += parentLayout.IsHorizontal ? parentLayout.ExpansionIndicatorSize.Height : parentLayout.ExpansionIndicatorSize.Width;

			indent += parent.CalculateFlatViewIndent();

			return indent;
		}

		/// <summary>
		/// Calculates the near offset of the nested record content.
		/// </summary>
		internal double CalculateNestedRecordContentNearOffset()
		{
			Record record = this.RecordForLayoutCalculations;
			DataPresenterBase dp = record.DataPresenter;
			double offset = 0;

			while ( record != null )
			{
				FieldLayout fl = record.FieldLayout;
				double recordOffset = fl.TemplateDataRecordCache.GetRecordOffset( record, true );
				Size indicatorSize = fl.ExpansionIndicatorSize;
				double indicatorExtent = fl.IsHorizontal ? indicatorSize.Height : indicatorSize.Width;

				if ( recordOffset >= indicatorExtent && record.ExpansionIndicatorVisibility == Visibility.Collapsed )
					recordOffset -= indicatorExtent;

				if ( dp != null && dp.IsFlatView )
					return recordOffset + this.CalculateFlatViewIndent();

				offset += recordOffset;

				Record parent = record.ParentRecord;

				if ( parent != null )
					offset += parent.FieldLayout.TemplateDataRecordCache.GetNestedContentChrome( parent, true );

				record = parent;
			}

			return offset;
		}

		/// <summary>
		/// Updates the visibility and/or the filter state and notifies the interested parties.
		/// </summary>
		internal void ChangeVisibilityHelper( Visibility? newVisibility, Record.FilterState? newFilterState )
		{
			RecordCollectionBase parentCollection = this.ParentCollection;
			ViewableRecordCollection viewableRecords = parentCollection.ViewableRecords;
			int oldIndex = -1;
			bool suppressNotifications = viewableRecords == null || !viewableRecords.ShouldRaiseCollectionNotifications;
			Visibility oldVisibility = Visibility.Visible;

			if ( !suppressNotifications )
			{
				oldVisibility = this.GetVisibilityResolved( false );

				if ( oldVisibility != Visibility.Collapsed )
					oldIndex = viewableRecords.GetIndexOf( this, false );
			}

			if ( newVisibility.HasValue )
				this._visibility = newVisibility.Value;

			if ( newFilterState.HasValue )
				this._cachedFilterState = newFilterState.Value;

			this.DirtyScrollCount();

			FieldLayout fl = this._fieldLayout;

			if ( fl != null && CalculationScope.FilteredSortedList == fl.CalculationScopeResolved )
				RecordManager.DirtySummaryResults( this, null, null, null );

			if ( this._fieldLayout != null )
				this._fieldLayout.AutoSizeInfo.OnRecordVisibilityChanged( this );

			if ( !suppressNotifications )
				viewableRecords.OnRecordVisibilityChanged( this, oldVisibility, oldIndex );

			if ( newVisibility.HasValue )
				this.RaisePropertyChangedEvent( "Visibility" );

			this.RaisePropertyChangedEvent( "VisibilityResolved" );
		}

		internal void ClearSizeToContentManager()
		{
			this.ClearSizeToContentManager( null );
		}

		internal void ClearSizeToContentManager( Cell cell )
		{
			if ( this._layoutManager != null )
			{
				this._layoutManager.InvalidateLayout();
				this.BumpCellLayoutVersion();
			}
		}

		internal virtual void CloneAssociatedRecordSettings( Record associatedRecord, IExportOptions options )
		{
			this._description			= associatedRecord._description;

			if ( ( options != null ) && (! options.ExcludeExpandedState ) )
				this._isExpanded			= associatedRecord._isExpanded;
			else
				this._isExpanded			= true;

			if ( ( options == null ) || ! ( options.ExcludeRecordVisibility ) )
				this.Visibility		= associatedRecord._visibility;

			this._fixedLocation			= associatedRecord._fixedLocation;
			this._separatorVisibility	= associatedRecord._separatorVisibility;

			this._enabled				= associatedRecord._enabled;
			this._tag					= associatedRecord._tag;

			this._selected				= associatedRecord._selected;
            if (options == null || ! (options.ExcludeRecordFilters))
            {
                this._cachedFilterState = associatedRecord._cachedFilterState;
            }

			ReportViewBase reportViewBase = options as ReportViewBase;
			if ( associatedRecord._layoutManager != null && reportViewBase != null && !reportViewBase.ExcludeRecordSizing )
			{
				FieldGridBagLayoutManager thisLayoutManager = this.GetLayoutManager( true );
				DataPresenterExportControlBase dataPresenterExportControlBase = this.DataPresenter as DataPresenterExportControlBase;
				if ( dataPresenterExportControlBase != null )
				{
					// copy the layout information of each cell relative to the export control
					foreach ( ILayoutItem layoutItem in associatedRecord._layoutManager.LayoutItems )
					{
						CellLayoutItem cellLayoutItem = layoutItem as CellLayoutItem;
						if ( cellLayoutItem != null )
						{
							Field field = dataPresenterExportControlBase.GetClonedField( cellLayoutItem.Field );

							CellLayoutItem newCellLayoutItem = thisLayoutManager.GetLayoutItem( field, cellLayoutItem.IsLabel ) as CellLayoutItem;
							if ( newCellLayoutItem != null )
								newCellLayoutItem.InitializeFrom( cellLayoutItem );
						}
					}
				}
			}
		}

		/// <summary>
		/// Invalidates the filter state so the record will be reevaluated
		/// </summary>
        internal void DirtyFilterState()
        {
            this.DirtyFilterState(true);
        }

		/// <summary>
		/// Invalidates the filter state so the record will be reevaluated
		/// </summary>
        internal void DirtyFilterState(bool reevaluate)
        {
            if (Record.FilterState.NeverFilter != _cachedFilterState && (Record.FilterState.NeedsToRefilter & this._cachedFilterState) == 0)
            {
                if ((Record.FilterState.FilterSuspended & this._cachedFilterState) == 0)
                    this._cachedFilterState |= Record.FilterState.NeedsToRefilter;

                if (reevaluate)
                    this.InternalIsFilteredOutHelper(true);

                if ((Record.FilterState.Hide & this._cachedFilterState) != 0 && (Record.FilterState.NeedsToRefilter & this._cachedFilterState) != 0)
                    this.DirtyScrollCount();
            }
        }

		/// <summary>
		/// Informs the parent SparseArray that the number of ScrollCounts it represents may have changed.
		/// </summary>
		/// <seealso cref="Infragistics.Collections.SparseArray.ScrollCount"/>
		internal void DirtyScrollCount()
		{
			if ( null != this._parentCollection )
				this._parentCollection.SparseArray.NotifyItemScrollCountChanged( this );
		}

		internal virtual void EnsureFiltersEvaluated()
		{
		}

        /// <summary>
        /// Expands or collapses the record.
        /// </summary>
        /// <param name="expand">True - expand the record, false - collapse the record.</param>
        /// <param name="addToUndo">When true, an undo history entry is added</param>
        /// <returns>
        /// True - the expand has occured.
        /// False - the expand was cancelled.
        /// </returns>
        internal bool ExpandCollapse(bool expand, bool addToUndo)
        {
            if (this.IsExpanded == expand)
            {
                this._isExpanded = expand;
                return false;
            }

            DataPresenterBase dp = this.DataPresenter;

            if (dp == null)
                return false;

            return dp.OnRecordExpandStateChanged(this, expand, addToUndo);
        }

		/// <summary>
		/// Raises the InitializeRecord event for this record.
		/// </summary>
		internal void FireInitializeRecord()
		{
			this.FireInitializeRecord( false, false );
		}

		/// <summary>
		/// Raises the InitializeRecord event for this record.
		/// </summary>
		internal void FireInitializeRecord( bool reInitialize, bool sortValueChanged )
		{
			if (this is HeaderRecord)
				return;

			// fire the initialize record event
			this.DataPresenter.RaiseInitializeRecord(this, reInitialize, sortValueChanged);

			if (this is DataRecord && reInitialize == false && this.FieldLayout != null )
			{
				var historyEntryValues = this.FieldLayout.Fields.FieldsWithDataValueChangedScopeSetToAllRecords;

				foreach ( var field in historyEntryValues )
					( ( DataRecord )this ).Cells[ field ].AddDataValueChangedHistoryEntryForCurrentValue();
			}
		}

        /// <summary>
        /// Helper method used to focus the active record is necessary
        /// </summary>
        internal void FocusIfActive()
        {
            if (this.IsActive)
            {
                RecordPresenter rp = this.AssociatedRecordPresenter;

                if (null != rp)
                    rp.FocusIfAppropriate();
            }
        }

		internal FieldGridBagLayoutManager GetLayoutManager( bool createIfNull )
		{
			if ( createIfNull && _layoutManager == null )
			{
                var fieldLayout = this._fieldLayout;
                if ( fieldLayout != null )
                {
					this._layoutManager = fieldLayout.CellLayoutManager.Clone();
					this._layoutManager.Record = this;
                }
			}

			if ( this._layoutManager != null )
			{
				// The layout items are not guaranteed to all be up to date, so we need
				// to verify the layout every time we get the layout manager.
				this._layoutManager.VerifyLayout();
			}

			return this._layoutManager;
		}

        /// <summary>
        /// Helper method to retrieve the overall scroll position of the record
        /// including any ancestor positions
        /// </summary>
        /// <param name="ignoreHiddenItemState">Indicates that the method should return a valid position for a record that is marked as hidden or collapsed</param>
        /// <param name="isRecordHidden">[out] indicates whether the record was filtered out or somehow hidden irregardless of the ignoreHiddenItemState being set</param>
		internal int GetOverallScrollPosition( bool ignoreHiddenItemState, ref bool isRecordHidden )
		{
			return GetOverallScrollPosition(ignoreHiddenItemState, false, ref isRecordHidden);
		}

		/// <summary>
		/// Helper method to retrieve the overall scroll position of the record
		/// including any ancestor positions
		/// </summary>
		/// <param name="ignoreHiddenItemState">Indicates that the method should return a valid position for a record 
		/// that is marked as hidden or collapsed</param>
		/// <param name="getMinOfRecordAndFirstChild">Indicates to get the scroll position of both the record AND its 
		/// first child, but to return the minimum of the two.</param>
		/// <param name="isRecordHidden">[out] indicates whether the record was filtered out or somehow hidden irregardless of the ignoreHiddenItemState being set</param>
		internal int GetOverallScrollPosition( bool ignoreHiddenItemState, bool getMinOfRecordAndFirstChild, ref bool isRecordHidden )
		{
			if ( this._parentCollection == null )
				return -1;

			Visibility visibility = this.VisibilityResolved;

			if ( false == ignoreHiddenItemState )
			{
				// return -1 if we are hidden
				if ( visibility == Visibility.Collapsed )
					return -1;
			}

			ViewableRecordCollection rcds = this._parentCollection.ViewableRecords;

			// if there isn't a position manager then return -1
			if ( rcds == null )
				return -1;

			// if we are a special record then test to see if we should
			// return a -1 if the parent chain includes other records
			// then those at the top level of the logical RecordManager
			if ( this.IsSpecialRecord )
			{
				RecordManager rm = this.RecordManager;
				if ( rm == null )
					return -1;

				if ( rm.SortedInternal == this._parentCollection ||
					rm.GroupsInternal == this._parentCollection )
				{
					if ( this._parentCollection != rm.CurrentInternal )
						return -1;
				}
			}

			int retValue = 0;

			// if we have a parent record then make sure the record is in the 
			// viewable child records and then add 1 to it for this parent record
			Record parent = this.ParentRecord;
			if ( parent != null )
			{
				if ( parent.IsExpanded == false || parent.IsSpecialRecord )
				{
					if (ignoreHiddenItemState)
						isRecordHidden = true;
					else
						return -1;
				}

				retValue = parent.GetOverallScrollPosition(ignoreHiddenItemState,  true,ref isRecordHidden);

				if ( isRecordHidden )
					return retValue;

				if ( retValue < 0 )
					return -1;

				if ( parent.OccupiesScrollPosition == true && this.AreChildrenAfterParent )
				    retValue++;
			}

			if ( isRecordHidden == false )
				isRecordHidden = visibility == Visibility.Collapsed;

			// get the overall scroll position even if the item is not visible.
			int rcdScrollPosition = rcds.GetScopedScrollIndexOfRecord( this, ignoreHiddenItemState, getMinOfRecordAndFirstChild );

			// return -1 if we are not vis
			if ( rcdScrollPosition < 0 )
				return -1;

			retValue += rcdScrollPosition;

			return retValue;
		}

		internal Record GetRecordInParentChainContainedInCollection( RecordCollectionBase collection )
		{
			if ( collection == this._parentCollection )
				return this;

			Record parent = this.ParentRecord;

			if ( parent != null )
				return parent.GetRecordInParentChainContainedInCollection( collection );

			return null;
		}


		/// <summary>
		/// Returns the visibility taking into account whether the record is filtered out and hidden.
		/// </summary>
		internal Visibility GetVisibilityResolved( bool verifyFiltering )
		{
			if (this.InternalIsFilteredOutHelper(verifyFiltering) && (Record.FilterState.Hide & this._cachedFilterState) != 0)
				return Visibility.Collapsed;

			return _visibility;
		}

        /// <summary>
        /// Private helper method to raise the nofication events when the cached
        /// filtered state changes
        /// </summary>
        /// <param name="oldState">The old filtered state</param>
        /// <param name="newState">The new filtered state</param>
        /// <param name="raiseVisibilityResolvedNotification">True to update the visibility when the hide state changes</param>
        private void FilterStateChanged_RaiseNotificationsHelper(FilterState oldState, FilterState newState, bool raiseVisibilityResolvedNotification)
        {
            // first verify we are changing states
            if (oldState != newState)
            {
                // get whether the visibility related flags changed
                bool visFlagChanged = (FILTERED_IN_OUT_FLAGS & oldState) != (FILTERED_IN_OUT_FLAGS & newState);

                // get whether the filter action related flags changed
                bool filterActionFlagChanged = (FILTER_ACTION_FLAGS & oldState) != (FILTER_ACTION_FLAGS & newState);

                // get whether the filtered out flag changed
                bool enabledFlagChanged = (Record.FilterState.FilteredOut & oldState) != (Record.FilterState.FilteredOut & newState);

                if (raiseVisibilityResolvedNotification)
                {
                    if (enabledFlagChanged || filterActionFlagChanged)
                    {
                        if (0 != (Record.FilterState.Hide & oldState) ||
                            0 != (Record.FilterState.Hide & newState))
                        {
                            this._cachedFilterState = (Record.FilterState)((byte)this._cachedFilterState & ~(byte)Record.FilterState.NeedsToRefilter);
                            this.ChangeVisibilityHelper(null, newState);
                        }
                    }
                }

                // now update the new state
                this._cachedFilterState = newState;

                // now raise notifications for any related properties that
                // changed as a result of the state change

                if (visFlagChanged)
                    this.RaisePropertyChangedEvent("IsFilteredOut");

                if (enabledFlagChanged || filterActionFlagChanged)
                {
                    if (0 != (Record.FilterState.Disable & oldState) ||
                        0 != (Record.FilterState.Disable & newState))
                    {
                        this.RaisePropertyChangedEvent("IsEnabledResolved");
                    }
                }

                if (enabledFlagChanged)
                {
                    // notify the auto size info since the visible records changed
                    if (null != this._fieldLayout)
                        this._fieldLayout.AutoSizeInfo.OnRecordVisibilityChanged(this);

                    // notify the FilteredInDataItems collectoin if it has been 
                    // allocated and we are representing a DataRecord
                    RecordManager rm = this.RecordManager;
                    FilteredDataItemsCollection filteredInItems = rm != null ? rm.FilteredInDataItemsIfAllocated : null;

                    if (filteredInItems != null && this.IsDataRecord)
                        filteredInItems.OnRecordFilteredOutStateChanged((DataRecord)this);
                }
            }
        }

		/// <summary>
		/// Sets the filter state for the state
		/// </summary>
		/// <param name="newState">The new filter state</param>
		/// <param name="raiseVisibilityResolvedNotification">True to send a notification that the 
		/// VisiblityResolved property changed, otherwise false
		/// </param>
		internal void InternalSetFilterState( Record.FilterState newState, bool raiseVisibilityResolvedNotification )
		{
            if (Record.FilterState.NeverFilter != newState)
			{
                Record.FilterState filterActionFlag;

                RecordFilterAction fa = this._fieldLayout.FilterActionResolved;

                if (RecordFilterAction.Hide == fa)
                    filterActionFlag = FilterState.Hide;
                else if (RecordFilterAction.Disable == fa)
                    filterActionFlag = FilterState.Disable;
                else if (RecordFilterAction.None == fa)
                    filterActionFlag = FilterState.NoAction;
                else
                    filterActionFlag = 0;

                // always make sure that we update the filterState to reflect the current
                // RecordFilterAction of the FieldLayout
                newState |= filterActionFlag;

                // if no filter action flag is cached yet then add the current one
                if ((FILTER_ACTION_FLAGS & this._cachedFilterState) == 0)
                    this._cachedFilterState |= filterActionFlag;
			}
			// first make sure we got a new state
			if (this._cachedFilterState != newState && Record.FilterState.NeverFilter != this._cachedFilterState)
			{
                this.FilterStateChanged_RaiseNotificationsHelper(this._cachedFilterState, newState, raiseVisibilityResolvedNotification);
			}
		}

		internal void InitializeAutomationPeer(RecordAutomationPeer peer)
		{
			_automationPeer = new WeakReference(peer);
		}

		internal void InitializeParentCollection( RecordCollectionBase parentCollection )
		{
			if ( parentCollection == null )
				throw new ArgumentNullException( "parentCollection" );

			if ( parentCollection != this._parentCollection )
			{
                // Important ! This is the only place the _parentCollection can be set 
                this._parentCollection = parentCollection;

				this.RaisePropertyChangedEvent( "ParentRecord" );
			}
		}

		internal void		InternalSelect(bool value)
		{
			if ( this._selected != value )
			{
				this._selected = value;

				this.RaiseAutomationIsSelectedChanged();

				this.RaisePropertyChangedEvent("IsSelected");
			}
		}

        internal bool InternalIsFilteredOutHelper(bool verify)
        {
			if (verify)
				EnsureFiltersEvaluated();

            return 0 != (Record.FilterState.FilteredOut & this._cachedFilterState);
        }

        internal bool? InternalIsFilteredOutNullableHelper(bool verify)
        {
			if (verify)
				EnsureFiltersEvaluated();

            if (0 != (Record.FilterState.FilteredOut & this._cachedFilterState))
                return true;

            if (0 != (Record.FilterState.FilteredIn & this._cachedFilterState))
                return false;

            return null;

        }

		internal void InvalidateExpansionIndicatorVisibility()
        {
            this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
        }

        internal void InvalidateHasChildren()
        {
            this.RaisePropertyChangedEvent("HasChildren");
        }

		internal void InvalidatePeer()
		{
			RecordAutomationPeer peer = this.AutomationPeer;

			if (peer != null)
			{
				AutomationPeerHelper.InvalidateChildren(peer);
			}
		}

		/// <summary>
		/// Returns true if fixing the Record to the specified location is allowed.
		/// </summary>
        /// <param name="location">
        /// The location to fix the record to.
        /// </param>
        /// <returns>
        /// True if this record is allowed to be fixed to the specified location.
        /// </returns>
		internal bool IsFixedLocationAllowed(FixedRecordLocation location)
		{
			return true;
		}

		/// <summary>
		/// Determines whether the record is in the same parent collection as the specified record.
		/// </summary>
		/// <param name="record">Record</param>
		/// <returns>True if both records have the same parent collection.</returns>
		internal bool IsSiblingOf( Record record )
		{
			if ( record == null )
				return false;

			return this._parentCollection == record._parentCollection;
		}

		/// <summary>
		/// Determines whether this record is the specified record or one of its ancestors.
		/// </summary>
		internal bool IsTrivialAncestorOf(Record rcd)
		{
			if ( this == rcd )
				return true;

			Record parent = rcd != null ? rcd.ParentRecord : null;

			return parent != null && this.IsTrivialAncestorOf( parent );
		}

		internal void OnActiveCellChanged()
		{
			this.RaisePropertyChangedEvent("ActiveCell");
		}

		/// <summary>
		/// Called when the IsActive/ActiveRecord is changed
		/// </summary>
		internal virtual void OnActiveRecordChanged()
		{
			this.RaisePropertyChangedEvent("IsActive");
		}

        /// <summary>
        /// Called when the AssociatedRecordPresenter has changed
        /// </summary>
        internal virtual void OnAssociatedRecordPresenterChanged()
        {
        }

		internal void OnCellSelectionChange()
		{
			this.RaisePropertyChangedEvent("CellSelection");
		}

		/// <summary>
		/// Called when the viewable child records have changed.
		/// </summary>
		internal void OnViewableChildRecordsChanged()
		{
			this.RaisePropertyChangedEvent("ViewableChildRecords");

			if (this._automationPeer != null && this._automationPeer.IsAlive && null != this._automationPeer.Target)
			{
				AutomationPeer peer = this._automationPeer.Target as AutomationPeer;

				if (null != peer)
				{
					if (peer is RecordAutomationPeer)
					{
						((RecordAutomationPeer)peer).ClearChildRecordsPeer();
					}

					peer.RaiseAutomationEvent(AutomationEvents.StructureChanged);
					peer.InvalidatePeer();
					peer.ResetChildrenCache();
				}
			}
		}

		internal void RaiseAutomationIsSelectedChanged()
		{
			AutomationPeer peer = this.AutomationPeer;
			if (peer != null)
			{
				peer.RaisePropertyChangedEvent(SelectionItemPatternIdentifiers.IsSelectedProperty, !this._selected, this._selected);
			}
		}

        internal bool RaiseAutomationSelectedChange(AutomationEvents eventId)
        {
            AutomationPeer peer = this.AutomationPeer;

            if (null != peer)
            {
                peer.RaiseAutomationEvent(eventId);
                return true;
            }

            return false;
        }

		internal void RaisePropertyChangedEventInternal(string propertyName)
        {
            this.RaisePropertyChangedEvent(propertyName);
        }

        internal void ResumeFiltering(bool verify)
        {
			this._cachedFilterState |= Record.FilterState.NeedsToRefilter;
            this._cachedFilterState &= ~Record.FilterState.FilterSuspended;

            if (verify)
                this.InternalIsFilteredOutHelper(verify);
        }

		internal void	SetIsExpanded( bool isExpanded, List<Record> recordsChanged )
		{
			this._isExpanded = isExpanded;

			if ( recordsChanged != null )
				recordsChanged.Add( this );

			if (isExpanded && this.ParentRecord != null && this.ParentRecord._isExpanded == false)
			{
				this.ParentRecord.SetIsExpanded(isExpanded, recordsChanged);
			}
            else if ( isExpanded && null != this._fieldLayout )
            {
                // notify the auto size info since the visible records changed
                this._fieldLayout.AutoSizeInfo.OnRecordExpanded( this );
            }

			// Raise events
			this.OnIsExpandedStateChanged();
		}

		internal virtual bool ShouldCollapseCell( Field field )
		{
			return false;
		}

		/// <summary>
		/// If this is the current active record and it's current filtered state is still dirty
		/// then make a note so we can refilter it when it stops being the active record
		/// </summary>
		internal void SuspendActiveRecordFiltering()
		{
			// make sure we may need to reevaluate
			if ( ( Record.FilterState.NeedsToRefilter & this._cachedFilterState ) != 0 )
			{
				DataPresenterBase dp = this.DataPresenter;

				// see if this the active record
				if ( dp != null && dp.ActiveRecord == this )
				{
					FieldLayout fl = this.FieldLayout;

					// make sure we are in dynamic filtering mode
					if ( fl != null && fl.ReevaluateFiltersOnDataChangeResolved )
					{
                        // toggle off the re-filter flag
						this._cachedFilterState ^= Record.FilterState.NeedsToRefilter;

						// remember the active record for later to restore
						// this flag when the record stops being the active record
						dp._activeRecordWithPendingDirtyFilterState = this;
					}
				}
			}
		}

        internal void SuspendFiltering()
        {
            // first remove the refilter flag
            this._cachedFilterState &= ~Record.FilterState.NeedsToRefilter;
            
            // now set the suspend filtering flag
            this._cachedFilterState |= Record.FilterState.FilterSuspended;
        }

		internal virtual bool ToggleContainingCardCollapsedState( bool addToUndo )
		{
			return false;
		}

		internal virtual bool ToggleContainingCardEmptyCellsCollapsedState( bool addToUndo )
		{
			return false;
		}

		internal virtual void VerifySortOrderOfChildren()
		{
		}

		#endregion Internal

		#endregion Public Methods

		#region Private Methods
        
		#region CheckFixedAndExpandedStates

		private void CheckFixedAndExpandedStates()
		{
			// handle the IsFixed and IsExpanded verification
			if (this.IsExpanded && this.FixedLocation != FixedRecordLocation.Scrollable)
			{
				DataPresenterBase dp = this.DataPresenter;

				// make sure we're doing nested rendering
				if (dp != null &&
					dp.IsNestedDataDisplayEnabled &&
					dp.CurrentViewInternal.SupportedDataDisplayMode != DataDisplayMode.Flat &&
					this.HasVisibleChildren)
				{
					IViewPanelInfo iviewInfo = dp;

					// for top-level fixed records just scroll to top
					if (this.ParentRecord == null && this.FixedLocation == FixedRecordLocation.FixedToTop)
						iviewInfo.OverallScrollPosition = 0;
					else
					{
                        Record recordToBringIntoView;
                        if (this.FixedLocation == FixedRecordLocation.FixedToTop)
                            recordToBringIntoView = iviewInfo.GetRecordAtOverallScrollPosition(System.Math.Min(iviewInfo.OverallScrollCount - 1, this.OverallScrollPosition + 1));
                        else
                            recordToBringIntoView = this;

                        dp.BringRecordIntoView(recordToBringIntoView);
					}
				}

			}
		}

		#endregion //CheckFixedAndExpandedStates	
    
		#region GetExpansionIndicatorVisibilityBasedOnContent

		private Visibility GetExpansionIndicatorVisibilityBasedOnContent()
		{
			ExpandableFieldRecord efr = this as ExpandableFieldRecord;

			if ( efr != null )
			{
				if ( efr.CheckHasChildData() )
					return Visibility.Visible;
				else
					return Visibility.Hidden;
			}

			ViewableRecordCollection childRcds = this.ViewableChildRecordsIfNeeded;

			int childCount = childRcds != null ? childRcds.Count : 0;

			if (0 == childCount)
				return Visibility.Hidden;

			// If the single child is an ExpandableFieldRecord without child data
			// then we don't want an indicator.
			if ( childCount == 1 )
			{
				ExpandableFieldRecord eRcd = childRcds[0] as ExpandableFieldRecord;

				if ( eRcd != null && !eRcd.CheckHasChildData() )
					return Visibility.Hidden;
				else
					return Visibility.Visible;
			}

			return Visibility.Visible;
		}
		#endregion //GetExpansionIndicatorVisibilityBasedOnContent

		#region OnIsExpandedStateChanged

    
		private void OnIsExpandedStateChanged()
		{
			// clear our cache
			this.DirtyScrollCount();
			// Re-sort (or at least apply the grouping index) 
			// when the record is expanded
			if (IsExpanded)
				VerifySortOrderOfChildren();

			// if we are fixed to the top or bottom then we need to dirty the special
			// record collection.
			if ( this.FixedLocation != FixedRecordLocation.Scrollable )
			{
				ViewableRecordCollection vr = this.ParentCollection.ViewableRecordsIfAllocated;

				if ( vr != null )
					vr.DirtySpecialRecords( false );
			}

			AutomationPeer peer = this.AutomationPeer;

			if ( peer != null )
			{
				peer.InvalidatePeer();

				peer.RaisePropertyChangedEvent( ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, 
					IsExpanded ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded, 
					IsExpanded ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed );
			}

			this.RaisePropertyChangedEvent( "IsExpanded" );

			// handle the IsFixed and IsExpanded verification
			this.CheckFixedAndExpandedStates();
		}
		#endregion //OnIsExpandedStateChanged	
   
        #region OnParentCollectionVersionChanged
        private void OnParentCollectionVersionChanged()
        {
            this.RaisePropertyChangedEvent("Index");
            this.RaisePropertyChangedEvent("VisibleIndex");
        }
        #endregion //OnParentCollectionVersionChanged

        #endregion Private Methods

		#region Constants

		internal const Record.FilterState FILTERED_IN_OUT_FLAGS = Record.FilterState.FilteredOut | Record.FilterState.FilteredIn;
		internal const Record.FilterState FILTER_ACTION_FLAGS =  Record.FilterState.Hide | Record.FilterState.Disable | Record.FilterState.NoAction;
		internal const Record.FilterState FILTER_IN_OUT_AND_ACTION_FLAGS =  Record.FilterState.FilteredOut | Record.FilterState.FilteredIn | Record.FilterState.Hide | Record.FilterState.Disable | Record.FilterState.NoAction;

		#endregion // Constants

		#region FilterState Enum

		[Flags]
        internal enum FilterState : byte
        {
			NeedsToRefilter	= 0x1, // must be lower bit
            FilteredOut		= 0x2, // must be second lowest bit
            FilteredIn		= 0x4, // must be third lowest bit
            NeverFilter		= 0x8, // flag indicating that the record should never be filtered. This is typically for special records (e.g. headers)

            Hide		    = 0x10, // Filtered out record is hidden
			Disable			= 0x20, // Filtered out record is disabled
			NoAction		= 0x40, // Filtered out record is not hidden and not disabled

            FilterSuspended = 0x80, // flag used to temporarily mark a record as no longer needing to be filtered
			Unknown			= 0,
			CachesFilterCriteria = FilteredOut | FilteredIn,
        }
		#endregion FilterState Enum

		#region ISparseArrayMultiItem implementation

		#region GetItemAtScrollIndex
		/// <summary>
		/// Returns the Record associated with the requested scroll position taking into account the record's expansion state and any child records.
		/// </summary>
		/// <param name="scrollIndex">The requested scroll position.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		object ISparseArrayMultiItem.GetItemAtScrollIndex(int scrollIndex)
		{
			bool occupiesScrollPosition = this.OccupiesScrollPosition;
			bool areChildrenAfterParent = this.AreChildrenAfterParent;

			// if scrollIndex == 0 then we need only check if this record is the one
			if (scrollIndex == 0)
			{
				if (occupiesScrollPosition)
				{
					if (areChildrenAfterParent)
						return this;
				}
			}

			if (occupiesScrollPosition)
			{
				if (areChildrenAfterParent)
					scrollIndex--;
			}

			if ( this.IsExpanded && this.HasChildrenInternal )
			{
				ViewableRecordCollection childRecords = this.ViewableChildRecords;
				int childScrollCount = childRecords.ScrollCount;

				if (null != childRecords && scrollIndex < childScrollCount)
				{
					return childRecords.GetRecordAtScrollPosition(scrollIndex);
				}
				else
				{
					scrollIndex -= childScrollCount;
				}
			}

			if (scrollIndex == 0)
			{
				if (occupiesScrollPosition)
				{
					if (!areChildrenAfterParent)
						return this;
				}
			}

			return null;
		}

		#endregion GetItemAtScrollIndex

		#region ScrollCount
		/// <summary>
		/// Returns the number of ScrollCounts this dataItem counts as in the parent collection (Visibility.Collapsed == 0).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		int ISparseArrayMultiItem.ScrollCount
		{
			get { return this.ScrollCountInternal; }

		}
		#endregion ScrollCount

		#endregion ISparseArrayMultiItem implementation

		#region ISparseArrayItem implementation

		#region GetOwnerData
		/// <summary>
		/// Gets the data associated with a particular index of a SparseArray.
		/// </summary>
		/// <param name="context">The context used to retrieve owner data.</param>
		object ISparseArrayItem.GetOwnerData( SparseArray context )
		{
			throw new NotSupportedException( DataPresenterBase.GetString( "LE_NotSupportedException_6" ) );
		}

		#endregion GetOwnerData

		#region SetOwnerData
		/// <summary>
		/// Sets the data associated to a particular index of a SparseArray.
		/// </summary>
		/// <param name="ownerData">The object to associated with the owner.</param>
		/// <param name="context">Context in which the owner data will be used. Object should check to ensure that the owner data has been 
		/// associated with the correct context so that there is no conflict with owner data in other SparseArray objects.</param>
		void ISparseArrayItem.SetOwnerData( object ownerData, SparseArray context )
		{
			throw new NotSupportedException( DataPresenterBase.GetString( "LE_NotSupportedException_7" ) );
		}

		#endregion SetOwnerData

		#endregion ISparseArrayItem implementation

		#region ISelectableItem implementation

		#region IsDraggable

		/// <summary>
		/// Returns false
		/// </summary>
		bool ISelectableItem.IsDraggable
		{
			get
			{
				return false;
			}
		}
		#endregion IsDraggable

		#region IsSelectable
		bool ISelectableItem.IsSelectable
		{
			get
			{
				return this.IsSelectable;
			}
		}
		#endregion IsSelectable

		#region IsSelected
		bool ISelectableItem.IsSelected
		{
			get
			{
				return this.IsSelected;
			}
		}
		#endregion IsSelected

		#region IsTabStop
		bool ISelectableItem.IsTabStop
		{
			get
			{
				return this.IsEnabledResolved;
			}
		}

		#endregion IsTabStop

		#endregion ISelectableItem implementation
    }
}
