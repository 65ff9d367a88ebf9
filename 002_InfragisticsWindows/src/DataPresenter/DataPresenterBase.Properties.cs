using System;
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;


using Infragistics;
using Infragistics.Controls;
using Infragistics.Shared;
using Infragistics.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.CommandWrappers;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Themes;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Internal;
using Win = System.Windows.Controls;
using System.ComponentModel.Design;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter.DragDrop;
using System.Xml.Serialization;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class

	public abstract partial class DataPresenterBase : 
        IGControlBase, 
        IResizeHost,
        ISelectionHost,
        ICommandHost,
        IDeferredScrollHost,
        IViewPanelInfo,
		IAutoResizeHost,
        System.Windows.IWeakEventListener,
        IEmbeddedVisualPaginatorFactory
	{
		#region Attached Properties

		#region DataPresenterProperty
		
		internal static DataPresenterBase GetDataPresenter(DependencyObject d)
		{
			return (DataPresenterBase)d.GetValue(DataPresenterProperty);
		}
		internal static void SetDataPresenter(DependencyObject d, DataPresenterBase value)
		{
			d.SetValue(DataPresenterProperty, value);
		}

		private static void OnDataPresenterChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
		}
		#endregion // DataPresenterProperty

		#endregion // Attached Properties

        #region Properties

        #region Public Properties

        #region GroupByAreaMulti

        /// <summary>
        /// Gets/sets the <see cref="GroupByAreaMulti"/> element used by the control.
        /// </summary>
        /// <seealso cref="GroupByAreaStyle"/>
        [Bindable(true)]
		public GroupByAreaMulti GroupByAreaMulti
		{
			get { return this._groupByAreaMulti; }
			set { this.SetValue(GroupByAreaMultiProperty, value); }
		}

		private static void OnGroupByAreaMultiChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if (null != dp)
			{
				GroupByAreaMulti oldValue = e.OldValue as GroupByAreaMulti;
				if (null != oldValue)
				{
					oldValue.InitializeDataPresenter(null);

					if (oldValue.Parent == dp)
						dp.InternalRemoveLogicalChild(oldValue);
				}

				dp._groupByAreaMulti = e.NewValue as GroupByAreaMulti;

				if (null != dp._groupByAreaMulti)
				{
					dp._groupByAreaMulti.InitializeDataPresenter(dp);

					if (null == dp._groupByAreaMulti.Parent)
						dp.InternalAddLogicalChild( dp._groupByAreaMulti );
				}

				dp.VerifyGroupByAreaLocation();
			}
		}

        #endregion // GroupByAreaMulti

        #region GroupByAreaStyle

        /// <summary>
        /// Gets/sets the style that will be applied to the <see cref="GroupByAreaMulti"/> element.
        /// </summary>
        /// <seealso cref="GroupByAreaMulti"/>
        [Bindable(true)]
		[DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public Style GroupByAreaStyle
		{
			get { return (Style)this.GetValue(GroupByAreaStyleProperty); }
			set { this.SetValue(GroupByAreaStyleProperty, value); }
		}

		#endregion // GroupByAreaStyle

		#region IsExporting

		/// <summary>
		/// Identifies if the control is currently being exported. This can be used to prevent visible elements from being generated during the export operation.
		/// </summary>
		public bool IsExporting
		{
            get { return _isExporting; }
            internal set { _isExporting = value; }
		}

		#endregion // IsExporting

		#region IsGroupByAreaExpanded

        /// <summary>
        /// Gets/sets whether the <see cref="GroupByAreaMulti"/> element is expanded.
        /// </summary>
        /// <seealso cref="GroupByAreaMulti"/>
        /// <seealso cref="GroupByAreaStyle"/>
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsGroupByAreaExpanded
		{
			get { return (bool)this.GetValue(IsGroupByAreaExpandedProperty); }
			set { this.SetValue(IsGroupByAreaExpandedProperty, value); }
		}

		#endregion // IsGroupByAreaExpanded

        #region IsNestedDataDisplayEnabled

        private static void OnIsNestedDataDisplayEnabledChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase instance = target as DataPresenterBase;

            instance._cachedIsNestedDataDisplayEnabled = (bool) e.NewValue;

			if (instance != null && instance._recordManager != null)
			{
				instance._recordManager.OnIsNestedDataDisplayEnabledChanged();
			}
		}

        /// <summary>
           /// Gets/sets whether data nested via child lists will be displayed in the data area
        /// </summary>
        /// <remarks>
        /// <p class="body">IsNestedDataDisplayEnabled can be used to control whether data nested in child collections will be displayed.  When IsNestedDataDisplayEnabled is set to true (default) nested data will be displayed in parent <see cref="Record"/>s when the record is in an expanded state. When IsNestedDataDisplayEnabled is set to false then there will not be any child records under parent records.</p>
           /// </remarks>
        [Bindable(true)]
		[DefaultValue(true)]
		public bool IsNestedDataDisplayEnabled
		{
            get { return _cachedIsNestedDataDisplayEnabled; }
			set { this.SetValue(DataPresenterBase.IsNestedDataDisplayEnabledProperty, value); }
		}

		#endregion // IsNestedDataDisplayEnabled

        #region IsSynchronizedWithCurrentItem

        private static void OnIsSynchronizedWithCurrentItemChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase instance = target as DataPresenterBase;
            if (instance != null && (bool)e.NewValue)
            {
                instance.RecordManager.SetActiveRecordFromCurrentItem();
            }
        }
        /// <summary>
        /// Gets/sets whether the grid's active record will be synchronized with the data source's current item, as returned by the CurrentItem property on the CollectionView obtained from CollectionViewSource.GetDefaultView() for the presenter's ItemsSource.
        /// </summary>
        /// <value>A true/false value indicating synchronization with the current item or not.</value>
        public bool IsSynchronizedWithCurrentItem
        {
            get { return (bool)this.GetValue(IsSynchronizedWithCurrentItemProperty); }
            set { this.SetValue(IsSynchronizedWithCurrentItemProperty, value); }
        }
        #endregion //IsSynchronizedWithCurrentItem

        #region IsUndoEnabled

        private static void OnIsUndoEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase control = (DataPresenterBase) d;

            control._cachedIsUndoEnabled = (bool) e.NewValue;

            if ( false.Equals( e.NewValue ) && control._history != null )
                control._history.Clear( );
        }

        /// <summary>
        /// Specifies whether the user can undo and redo editing actions.
        /// </summary>
        /// <remarks>
        /// <p class="body">When undo is disabled, the existing undo/redo history is cleared.</p>
        /// </remarks>
        [Bindable(true)]
        public bool IsUndoEnabled
		{
			get { return _cachedIsUndoEnabled; }
			set { this.SetValue(IsUndoEnabledProperty, value); }
		}

        #endregion //IsUndoEnabled

        #region ProcessCellInvalidationsSynchronously

        /// <summary>
        /// Indicates whether to process cell invalidations synchronously.
        /// </summary>
        public static bool ProcessCellInvalidationsSynchronously
        {
            get;
            set;
        }

        #endregion // ProcessCellInvalidationsSynchronously

        #region RecordContainerGenerationMode

        /// <summary>
		/// Determines how records are generated in the DataPresenterBase.
		/// </summary>
		public ItemContainerGenerationMode RecordContainerGenerationMode
		{
			get
			{
				return (ItemContainerGenerationMode)this.GetValue(RecordContainerGenerationModeProperty);
			}

			set
			{
				this.SetValue(RecordContainerGenerationModeProperty, value);
			}
		}

		#endregion // RecordContainerGenerationMode

		#region RecordLoadMode

        /// <summary>
        /// Determines how records are loaded.
        /// </summary>
        [DefaultValue( RecordLoadMode.LoadOnDemand )]
        public RecordLoadMode RecordLoadMode
        {
            get
            {
                return (RecordLoadMode)this.GetValue( RecordLoadModeProperty );
            }
            set
            {
                this.SetValue( RecordLoadModeProperty, value );
            }
        }

        #endregion RecordLoadMode

        #region RecordManager

		/// <summary>
		/// Returns the root <see cref="RecordManager"/>.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RecordManager RecordManager
		{
            get
            {
				if ( null == this._recordManager )
				{
					this._recordManager = new RecordManager( this, null, null );
					this._recordManager.PropertyChanged += new PropertyChangedEventHandler( this.OnRecordManagerPropertyChanged );
					this.SetValue(DataPresenterBase.RecordsPropertyKey, this._recordManager.Current);
				}

				return _recordManager;
            }
		}

		internal RecordManager RecordManagerIfAllocated
		{
			get { return this._recordManager; }
		}

		private void OnRecordManagerPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			switch ( e.PropertyName )
			{
				case "Current":
					this.SetValue( DataPresenterBase.RecordsPropertyKey, this._recordManager.Current );
                    base.SetValue(DataPresenterBase.ViewableRecordsPropertyKey, this._recordManager.ViewableRecords);
					break;
			}
		}

		#endregion // RecordManager

		#region Records
		/// <summary>
		/// Gets the top level records in the DataPresenterBase's data source.
		/// </summary>
		/// <remarks>
		/// ReadOnly dependency property that returns the root level records of the records in the data
		/// source. This will include any top level data item records as well as the summary records.
		/// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RecordCollectionBase Records
		{
			get 
			{
				// Other properties should not be dependent on the ItemsSource because
				// they should work even if the ItemsSource is not set through the DataSource.
				// ItemsSource may be set by the user directly due to which DataSource won't 
				// get initialized. Use _isRecordManagerDataSourceInitialized flag instead.
				//
				if ( !_isRecordManagerDataSourceInitialized )
					this.VerifyRecordManagerDataSource( );

				return (RecordCollectionBase)this.GetValue(RecordsProperty);
			}
		}

		#endregion // Records

		#region ReportView

		/// <summary>
		/// Returns or sets the report view used when the control is printed or exported.
		/// </summary>
		/// <seealso cref="ReportViewBase"/>
		public ReportViewBase ReportView
		{
			get { return (ReportViewBase)this.GetValue(ReportViewProperty); }
			set { this.SetValue(ReportViewProperty, value); }
		}

		#endregion // ReportView

		#region ScrollBehaviorOnListChange

		/// <summary>
		/// Determines the scroll position behavior when records are added or removed before the current records in view.
		/// </summary>
        [Category("Behavior")]
        [Description("Determines the scroll position behavior when records are added or removed before the current records in view.")]
		public ScrollBehaviorOnListChange ScrollBehaviorOnListChange
		{
			get 
			{
				return (ScrollBehaviorOnListChange)this.GetValue(ScrollBehaviorOnListChangeProperty); 
			}
			set 
			{
				this.SetValue(ScrollBehaviorOnListChangeProperty, value);
			}
		}

		#endregion // ScrollBehaviorOnListChange

		#region ScrollInfo

		/// <summary>
		/// The IScrollInfo interface of the root record list control, or null if there is none.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IScrollInfo ScrollInfo
		{
            get
            {
				if ( null != this._rootRecordListControl )
					return this._rootRecordListControl.ScrollInfo;

				return null;
            }
		}

		#endregion // ScrollInfo

		#region ScrollingMode
		private static bool OnValidateScrollingMode(object value)
		{
			if (!Enum.IsDefined(typeof(ScrollingMode), value))
				throw new ArgumentException();

			return true;
		}

		/// <summary>
		/// Returns or sets a value that indicates how scrolling should be performed.
		/// </summary>
		public ScrollingMode ScrollingMode
		{
			get
			{
				return (ScrollingMode)this.GetValue(ScrollingModeProperty);
			}

			set
			{
				this.SetValue(ScrollingModeProperty, value);
			}
		}

		/// <summary>
		/// Returns true if the ScrollingMode property has been set to a value other than the default.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeScrollingMode()
		{
			return DependencyProperty.UnsetValue != this.ReadLocalValue(ScrollingModeProperty);
		}

		/// <summary>
		/// Resets the ScrollingMode property to its default value.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetScrollingMode()
        {
            this.ClearValue(ScrollingModeProperty);
        }
		#endregion //ScrollingMode

		#region SelectedItems

		/// <summary>
		/// A <see cref="SelectedItemHolder"/> instance that can be used to manage the collection of currently selected cells and records.
		/// </summary>
		/// <value>The currently selected items</value>
		/// <remarks>
		/// <para><see cref="SelectedItemHolder"/> provide an API for accessing the selected records and cells, adding to the collection of selected items, and clearing the collection of selected items.</para>
		/// </remarks>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

		public DataPresenterBase.SelectedItemHolder SelectedItems
		{
			get 
			{
				if (null == this._selectedItems)
					this._selectedItems = new SelectedItemHolder(this);

				return this._selectedItems;
			}
		}

		#endregion //SelectedItems	
	
		#region SelectionStrategyFilter

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		internal Infragistics.Windows.Selection.ISelectionStrategyFilter SelectionStrategyFilter
		{
			get { return this._selectionStrategyFilter; }
			set { this._selectionStrategyFilter = value; }
		}

		#endregion // SelectionStrategyFilter

		#region SortRecordsByDataType

        /// <summary>
		/// Determines whether the records will be sorted based on underlying data type of the <see cref="Field"/>.
		/// </summary>
		/// <value>True or false indicating whether <see cref="Record">records</see> will be sorted based on the underlying data type for sort operations. The default value is False.</value>
        [Bindable(true)]
		[DefaultValue(false)]
		public bool SortRecordsByDataType
		{
			get { return (bool)this.GetValue(DataPresenterBase.SortRecordsByDataTypeProperty); }
			set { this.SetValue(DataPresenterBase.SortRecordsByDataTypeProperty, value); }
		}

		#endregion // SortRecordsByDataType

		#region SuppressedEvents

		/// <summary>
		/// Used to suppress gridlevel events.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public System.Collections.ObjectModel.ObservableCollection<RoutedEventWrapper> SuppressedEvents
		{
			get
			{
				if (null == this._suppressedEvents)
					this._suppressedEvents = new SuppressedEventsCollection();

				return this._suppressedEvents.Collection;
			}
		}

		#endregion // SuppressedEvents

		#region Theme

		private static void OnThemeChanged(System.Windows.DependencyObject target, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase instance = target as DataPresenterBase;
			string newValue = (string)e.NewValue;

			// Get the new resource set
			if (newValue != null && newValue.Length > 0)
				instance._themeRegistered_DP_ResourceSet = ThemeManager.GetResourceSet(newValue, Themes.DataPresenterResourceSet<Infragistics.Windows.Themes.DataPresenterGeneric.Locator>.Location.Grouping);
			else
				instance._themeRegistered_DP_ResourceSet = null;

			instance.ClearPendingActiveRecordPresenter();

			// Clear style cache, so it is rebuilt using the new theme
			instance.ClearStyleCache();

			instance.FieldLayouts.BumpLayoutVersions( );

			instance.InvalidateMeasure();

			// If the control is initialized, update the layout so the new theme is measured.
			//
			if ( instance.IsInitialized )
				instance.UpdateLayout( );

			// Invalidate the measure on the panel if it is not null.
			// 
			if ( null != instance.CurrentPanel )
				instance.CurrentPanel.InvalidateMeasure( );
			
			
			instance.OnThemeChanged((string)e.OldValue, (string)e.NewValue);
		}

		/// <summary>
		/// Returns or sets the name of the theme used to style the control.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(null)]
        [System.ComponentModel.TypeConverter(typeof(Themes.Internal.DataPresenterThemeTypeConverter))]
		public string Theme
		{
			get { return (string)this.GetValue(ThemeProperty); }
			set { this.SetValue(ThemeProperty, value); }
		}

		/// <summary>
		/// Called when the 'Theme' property has changed.
		/// </summary>
		/// <param name="previousValue">Previous value of the 'Theme' property.</param>
		/// <param name="currentValue">Current value of the 'Theme' property.</param>
		protected virtual void OnThemeChanged(string previousValue, string currentValue)
		{
			RoutedPropertyChangedEventArgs<string> args = new RoutedPropertyChangedEventArgs<string>(previousValue, currentValue);
			args.RoutedEvent = ThemeChangedEvent;
			args.Source = this;
			this.RaiseEventHelper(args);
		}

		/// <summary>
		/// Occurs when the <see cref="Theme">Theme</see> property changes.
		/// </summary>
		public event RoutedPropertyChangedEventHandler<string> ThemeChanged
		{
			add { this.AddHandler(ThemeChangedEvent, value); }
			remove { this.RemoveHandler(ThemeChangedEvent, value); }
		}

		#endregion // Theme

		#region UndoLimit

        private static void OnUndoLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase control = (DataPresenterBase) d;

			if ( null != control._history )
				control._history.UndoLimit = (int) e.NewValue;
        }

        /// <summary>
        /// Gets or sets the maximum number of undo and redo operations to maintain in the history.
        /// </summary>
		[Bindable(true)]
        public int UndoLimit
		{
			get { return (int) this.GetValue(UndoLimitProperty); }
			set { this.SetValue(UndoLimitProperty, value); }
		}

        #endregion //UndoLimit

		#region UpdateMode

		/// <summary>
		/// Determines when data changes will be committed back to the data source.
		/// </summary>
        [Bindable(true)]
        [DefaultValue( UpdateMode.OnRecordChangeOrLostFocus )]
        public UpdateMode UpdateMode
        {
			get
			{
				return (UpdateMode)this.GetValue(UpdateModeProperty);
			}
			set
			{
				this.SetValue(UpdateModeProperty, value);
			}
		}
		
		#endregion //UpdateMode	

		#region ViewableRecords

		private static void OnViewableRecordsChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if (null != dp)
			{
				ViewableRecordCollection oldValue = e.OldValue as ViewableRecordCollection;
				if (null != oldValue)
					oldValue.PropertyChanged -= new PropertyChangedEventHandler(dp.OnViewableRecordsPropertyChanged);

				ViewableRecordCollection newValue = e.NewValue as ViewableRecordCollection;
				if (null != newValue)
				{
					newValue.PropertyChanged += new PropertyChangedEventHandler(dp.OnViewableRecordsPropertyChanged);
					dp._cachedOverallScrollCountDirty = true;
				}
				else
				{
					dp._cachedOverallScrollCountDirty = true;
					dp._overallScrollPosition = 0;
				}
			}
		}

		private void OnViewableRecordsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ScrollCount")
			{
				this._cachedOverallScrollCountDirty = true;

				if (this.IsSynchronousControl)
					this.BumpScrollableRecordCountVersion();
				else if (null == this._bumpScrollCountOperation)
					this._bumpScrollCountOperation = this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new GridUtilities.MethodDelegate(this.BumpScrollableRecordCountVersion));
			}
		}

		/// <summary>
		/// Gets the collection of viewable records in the DataPresenterBase's data source.
		/// </summary>
		/// <remarks>
		/// ReadOnly dependency property that returns the viewable records of the records in the data
		/// source. ViewableRecordCollection contains all of the top level records and records in
		/// expandable fields that are expanded.
		/// </remarks>
        [Bindable(true)]
        [ReadOnly(true)]
        [Browsable(false)]
		public ViewableRecordCollection ViewableRecords
		{
			get 
			{
                ViewableRecordCollection viewableRecords = (ViewableRecordCollection)this.GetValue(ViewableRecordsProperty);
				if (null == viewableRecords)
				{
                    viewableRecords = this.RecordManager.ViewableRecords;
					this.SetValue(ViewableRecordsPropertyKey, viewableRecords);
				}

				if ( !_isRecordManagerDataSourceInitialized )
					this.VerifyRecordManagerDataSource( );

				return viewableRecords;
			}
		}
		#endregion // ViewableRecords

		#endregion // Public Properties

		#region Internal Properties

        #region AllRecordsAutoSizeMaxDepth

        internal int AllRecordsAutoSizeMaxDepth
        {
            get
            {
                if ( this._allRecordsAutoSizeMaxDepth < -1 )
                {
                    this._allRecordsAutoSizeMaxDepth = -1;

                    foreach ( FieldLayout fl in this._fieldLayouts )
                    {
                        if ( fl.AutoSizeInfo.HasAllRecordFields )
                            this._allRecordsAutoSizeMaxDepth = Math.Max( this._allRecordsAutoSizeMaxDepth, fl.MaxRecordManagerDepth );
                    }
                }
                
                return this._allRecordsAutoSizeMaxDepth;
            }
        }

        #endregion // AllRecordsAutoSizeMaxDepth

        #region ClipboardOperationInfo

        internal ClipboardOperationInfo ClipboardOperationInfo
        {
            get
            {
                if ( null == this._clipboardOperationInfo )
                    this._clipboardOperationInfo = new ClipboardOperationInfo( this );

                return this._clipboardOperationInfo;
            }
        }

        #endregion // ClipboardOperationInfo

        #region CommandsInternal

        internal Infragistics.Windows.Commands.CommandsBase CommandsInternal
        {
            get
            {
                return this.Commands;
            }
        }

        #endregion //CommandsInternal	

		#region CurrentRecordListControl

		internal RecordListControl CurrentRecordListControl
		{
			get
			{
				if ( null == this._currentRecordListControl )
				{
					this.InitializeRecordManagerDataSource( );
				}
				else
				{
					// Remove the record list control from a grid that is not the data area grid.
					Win.Grid gridParent = this._currentRecordListControl.Parent as Win.Grid;
					if ( null != gridParent && gridParent != this._dataAreaGrid )
						gridParent.Children.Remove( this._currentRecordListControl );
				}

				return this._currentRecordListControl;
			}
		}

		#endregion // CurrentRecordListControl

		#region CurrentPanel

		internal Panel CurrentPanel
		{
			get
			{
				if ( null != this._currentRecordListControl )
				{
					return this.VerifyCurrentPanel( );
				}

				return null;
			}
		}

		#endregion // CurrentPanel

		#region CurrentViewInternal

		internal ViewBase CurrentViewInternal
		{
			get 
			{ 
				return this._currentViewInternal; 
			}
			set 
			{
				if ( value != this._currentViewInternal )
				{
					bool isInit = null != this._currentViewInternal;

					if ( null != this._currentViewInternal )
						this._currentViewInternal.ViewStateChanged -= new EventHandler<Infragistics.Windows.DataPresenter.Events.ViewStateChangedEventArgs>( this.OnCurrentViewStateChanged );
					
					this._currentViewInternal = value;

					if ( null != value )
						this._currentViewInternal.ViewStateChanged += new EventHandler<Infragistics.Windows.DataPresenter.Events.ViewStateChangedEventArgs>( this.OnCurrentViewStateChanged );

					if ( isInit )
					{
						this.EditHelper.EndEditMode( false, true );
						this._itemsPanel = null;
						this.UpdateScrollBarVisibility( );
						this.ClearItemsHost( );
						
						this.InvalidateFormatSettings( );

						this.ResetItemsPanel( );
						this.InitializeItemsPanel( );

						FieldLayout fl = this.DefaultFieldLayout;
						if ( null != fl )
							fl.SetFieldLayoutInfo( null, false, false );
					}

					FieldLayoutCollection layouts = this.FieldLayoutsIfAllocated;
					if ( null != layouts )
					{
						foreach ( FieldLayout fl in layouts )
							fl.OnCurrentViewChanged( false );
					}

					this.VerifyGroupByAreaLocation( );

					this.InitializeSpacingOnResizeController( );
				}
			}
		}

		#endregion // CurrentViewInternal

		#region CustomizationsManager

        internal CustomizationsManager CustomizationsManager
        {
            get
            {
                if (null == _customizationsManager)
                    _customizationsManager = new CustomizationsManager(this);

                return _customizationsManager;
            }
        }

        #endregion //CustomizationsManager

		#region DataSourceInternal

		private static object CoerceDataSourceInternal( DependencyObject target, object value )
		{
			DataPresenterBase instance = target as DataPresenterBase;
			if ( null == instance )
				return value;
			
			// Special handle a single element returned by IListSource.GetList.
			// 
			System.ComponentModel.IListSource asListSource = value as System.ComponentModel.IListSource;
			if ( null != asListSource )
				value = asListSource.GetList( );
			
			System.Collections.IEnumerable rootList = value as System.Collections.IEnumerable;
			if ( null == rootList )
			{
				instance.UnwireDataSourceRootList( );
				return null;
			}
			
			System.Collections.IList asRootList = rootList as System.Collections.IList;
			
			// When a single entity is returned, get the child lists it exposes.
			// 
			if ( null != asRootList && 1 == asRootList.Count )
			{
				instance.WireDataSourceRootList( asRootList );
				
				object asListElement = asRootList[0];
				if ( null != asListElement )
				{
					if ( asListElement is IEnumerable )
					{
						if ( ! (asListElement is String || asListElement is XmlNode ) )
							return asListElement;
					}
					else
					{
						ITypedList asTypedList = asRootList as ITypedList;
						if ( null != asTypedList )
						{
							PropertyDescriptorCollection descriptors = asTypedList.GetItemProperties( null );
							if ( null != descriptors )
							{
								int count = descriptors.Count;
								
								if ( 0 == count )
									return asTypedList;
								
								bool isEnumerableProperties = true;
								for ( int i = 0; i < count; i++ )
								{
									Type propType = descriptors[i].PropertyType;
									if ( propType == typeof(String) || propType == typeof(XmlNode) || ! typeof( IEnumerable ).IsAssignableFrom( propType ) )
									{
										isEnumerableProperties = false;
										break;
									}
								}
								
								if ( isEnumerableProperties )
								{
									if ( count == 1 )
										return descriptors[0].GetValue( asListElement );
									
									List<EnumerableObjectWrapper> oldWrappers = null;
									int oldWrappersLen = 0;
									
									if ( null == instance._dataSourceRootChildListWrappers )
										instance._dataSourceRootChildListWrappers = new System.Collections.ObjectModel.ObservableCollection<EnumerableObjectWrapper>( );
									else if ( instance._dataSourceRootChildListWrappers.Count > 0 )
									{
										oldWrappers = new List<EnumerableObjectWrapper>( instance._dataSourceRootChildListWrappers );
										oldWrappersLen = oldWrappers.Count;
									}
									
									// Go through the properties and create wrappers around them.
									// 
									for ( int i = 0; i < count; i++ )
									{
										PropertyDescriptor propDescriptor = descriptors[i];
										IEnumerable enumerable = propDescriptor.GetValue( asListElement ) as IEnumerable;
										
										// Reuse the old wrappers if the ItemsSource is the same as before.
										if ( null != oldWrappers && oldWrappers.Count > 0 )
										{
											bool foundMatch = false;

											// Check if the source is a DataView and if so compare the unwrapped list to see
											// if it is the same
											DataView enumerableAsDataView  = enumerable as DataView;

											for ( int j = 0; j < oldWrappers.Count; j++ )
											{
												IEnumerable oldChildItems = oldWrappers[j].Items;
												// Check if the old item source is a DataView and if so compare the unwrapped list to see
												// if it is the same
												DataView oldChildItemsAsDataView = oldChildItems as DataView;

												if ( enumerable == oldChildItems || (oldChildItemsAsDataView != null && oldChildItemsAsDataView.Equals(enumerableAsDataView)))
												{
													foundMatch = true;
													oldWrappers.RemoveAt( j );
													break;
												}
											}

											if ( foundMatch )
												continue;
										}
										
										if ( null != enumerable )
											instance._dataSourceRootChildListWrappers.Add( new EnumerableObjectWrapper( enumerable, propDescriptor.Name ) );
									}
									
									if ( null != oldWrappers && oldWrappers.Count > 0 )
									{
										for ( int i = 0; i < oldWrappers.Count; i++ )
										{
											EnumerableObjectWrapper oldWrapper = oldWrappers[i];
											
											for ( int j = 0; j < oldWrappersLen; j++ )
											{
												if ( oldWrapper == instance._dataSourceRootChildListWrappers[j] )
												{
													instance._dataSourceRootChildListWrappers.RemoveAt( j );
													break;
												}
											}
										}
									}
									
									
									// If order hasn't changed then check the order, but try not to move the
									// wrapper objects around.
									if ( count == instance._dataSourceRootChildListWrappers.Count )
									{
										for ( int i = 0; i < count; i++ )
										{
											PropertyDescriptor propDescriptor = descriptors[i];
											IEnumerable enumerable = propDescriptor.GetValue( asListElement ) as IEnumerable;

											// Check if the source is a DataView and if so compare the unwrapped list to see
											// if it is the same
											DataView enumerableAsDataView = enumerable as DataView;

											IEnumerable enumerableInList = instance._dataSourceRootChildListWrappers[i].Items;
											// Check if the source is a DataView and if so compare the unwrapped list to see
											// if it is the same
											DataView enumerableInListAsDataView = enumerableInList as DataView;

											// Swap positions of items.
											// 
											if ( enumerable != enumerableInList )
											{
												// Check if the dataviews are equal if they are then don't bother trying to
												// swap
												if (enumerableAsDataView == null ||
													enumerableAsDataView.Equals(enumerableInListAsDataView) == false)
												{
													// Find the item in the list that needs to be moved.
													for ( int j = i + 1; j < count; j++ )
													{
														EnumerableObjectWrapper nextEnuerable = instance._dataSourceRootChildListWrappers[j];
														enumerableInList = nextEnuerable.Items;

														// Check if the source is a DataView and if so compare the unwrapped list to see
														// if it is the same
														enumerableInListAsDataView = enumerableInList as DataView;

														if (enumerable == enumerableInList ||
															(enumerableAsDataView != null && enumerableAsDataView.Equals(enumerableInListAsDataView)))
														{
															instance._dataSourceRootChildListWrappers.RemoveAt( j );
															instance._dataSourceRootChildListWrappers.Insert( i, nextEnuerable );
															break;
														}
													}
												}
											}
										}
									}
									
					
									return instance._dataSourceRootChildListWrappers;
								}
							}
						}
					}
				}
			}
			
			return rootList;
		}

		/// <summary>
		/// Gets the coerced value of the <see cref="DataSource"/> property.
		/// </summary>
		internal object DataSourceInternal
		{
			get { return this.GetValue( DataSourceInternalProperty ); }
		}

		#endregion // DataSourceInternal

		#region DefaultConverterCulture

		internal CultureInfo DefaultConverterCulture
		{
			get
			{
				if ( null == this._defaultConverterCulture )
					this._defaultConverterCulture = Utilities.GetNonNeutralCulture( this );

				return this._defaultConverterCulture;
			}
		}

		#endregion // DefaultConverterCulture

		#region EditHelper

		internal EditModeHelper EditHelper
		{
			get
			{
				if (null == this._editHelper)
					this._editHelper = new EditModeHelper(this);

				return this._editHelper;
			}
		}

		#endregion // EditHelper

		#region FieldLayoutAutoSizeAllRecordsCount

		internal bool HasAutoSizeAllRecordFields
		{
			get { return this._fieldLayoutAutoSizeAllRecordsCount > 0; }
		}

		#endregion // FieldLayoutAutoSizeAllRecordsCount

		#region FieldLayoutAutoSizeRecordsInViewCount

		internal int FieldLayoutAutoSizeRecordsInViewCount
		{
			get
			{
				return this._fieldLayoutAutoSizeRecordsInViewCount;
			}
			set
			{
				this._fieldLayoutAutoSizeRecordsInViewCount = value;
			}
		}

		#endregion // FieldLayoutAutoSizeRecordsInViewCount

		#region FieldLayoutAutoSizeViewableCount

		internal int FieldLayoutAutoSizeViewableCount
		{
			get { return this._fieldLayoutAutoSizeViewableCount; }
			set { this._fieldLayoutAutoSizeViewableCount = value; }
		}

		#endregion // FieldLayoutAutoSizeViewableCount

		#region HasFieldLayoutSettings

		/// <summary>
		/// Indicates that <see cref="DataPresenterBase.FieldLayoutSettings"/> property has been initialized. This property is used for a perf. optimization.
		/// </summary>
		internal bool HasFieldLayoutSettings
		{
			get { return null != this._x_FieldLayoutSettings; }
		}

		#endregion // HasFieldLayoutSettings

		#region HasFieldLayouts

		internal bool HasFieldLayouts
		{
			get { return null != this._fieldLayouts; }
		}

		#endregion // HasFieldLayouts

		#region HasFieldSettings

		/// <summary>
		/// Indicates that <see cref="DataPresenterBase.FieldSettings"/> property has been initialized. This property is used for a perf. optimization.
		/// </summary>
		internal bool HasFieldSettings
		{
			get { return null != this._x_FieldSettings; }
		}

		#endregion // HasFieldSettings

		#region GridMeasureVersion

		private void BumpGridMeasureVersion( )
		{
            int value = (int)this.GetValue( DataPresenterBase.GridMeasureVersionProperty );
			this.SetValue( DataPresenterBase.GridMeasureVersionProperty, value + 1 );
		}

		#endregion // GridMeasureVersion

		#region History

		internal DataPresenterHistory History
		{
			get
			{
				if ( null == this._history )
					this._history = new DataPresenterHistory( this );

				return this._history;
			}
		}

		#endregion // History

		#region InternalCellPresenterStyleSelector

		internal System.Windows.Controls.StyleSelector InternalCellPresenterStyleSelector
		{
			get
			{
				if ( null == this._internalCellPresenterStyleSelector )
					this._internalCellPresenterStyleSelector = new DPCellPresenterStyleSelector( this );

				return this._internalCellPresenterStyleSelector;
			}
		}

		#endregion // InternalCellPresenterStyleSelector

		#region InternalCellValuePresenterStyleSelector

		internal System.Windows.Controls.StyleSelector InternalCellValuePresenterStyleSelector
		{
			get
			{
				if ( null == this._internalCellValuePresenterStyleSelector )
					this._internalCellValuePresenterStyleSelector = new DPCellValuePresenterStyleSelector( this );

				return this._internalCellValuePresenterStyleSelector;
			}
		}

		#endregion // InternalCellValuePresenterStyleSelector

		#region InternalEditorStyleSelector

		internal System.Windows.Controls.StyleSelector InternalEditorStyleSelector
		{
			get
			{
				if ( null == this._internalEditorStyleSelector )
					this._internalEditorStyleSelector = new DPEditorStyleSelector( this );

				return this._internalEditorStyleSelector;
			}
		}

		#endregion // InternalEditorStyleSelector

		#region InternalExpandedCellStyleSelector

		internal System.Windows.Controls.StyleSelector InternalExpandedCellStyleSelector
		{
			get
			{
				if ( null == this._internalExpandedCellStyleSelector )
					this._internalExpandedCellStyleSelector = new DPExpandedCellStyleSelector( this );

				return this._internalExpandedCellStyleSelector;
			}
		}

		#endregion // InternalExpandedCellStyleSelector		

		#region InternalHeaderPresenterStyleSelector

		internal System.Windows.Controls.StyleSelector InternalHeaderPresenterStyleSelector
		{
			get
			{
				if ( null == this._internalHeaderPresenterStyleSelector )
					this._internalHeaderPresenterStyleSelector = new DPHeaderPresenterStyleSelector( this );

				return this._internalHeaderPresenterStyleSelector;
			}
		}

		#endregion // InternalHeaderPresenterStyleSelector

		#region InternalHeaderLabelAreaStyleSelector

		internal System.Windows.Controls.StyleSelector InternalHeaderLabelAreaStyleSelector
		{
			get
			{
				if ( null == this._internalHeaderLabelAreaStyleSelector )
					this._internalHeaderLabelAreaStyleSelector = new DPHeaderLabelAreaStyleSelector( this );

				return this._internalHeaderLabelAreaStyleSelector;
			}
		}

		#endregion // InternalHeaderLabelAreaStyleSelector

		#region InternalHeaderPrefixAreaStyleSelector

		internal System.Windows.Controls.StyleSelector InternalHeaderPrefixAreaStyleSelector
		{
			get
			{
				if ( null == this._internalHeaderPrefixAreaStyleSelector )
					this._internalHeaderPrefixAreaStyleSelector = new DPHeaderPrefixAreaStyleSelector( this );

				return this._internalHeaderPrefixAreaStyleSelector;
			}
		}

		#endregion // InternalHeaderPrefixAreaStyleSelector

		#region InternalLabelPresenterStyleSelector

		internal System.Windows.Controls.StyleSelector InternalLabelPresenterStyleSelector
		{
			get
			{
				if ( null == this._internalLabelPresenterStyleSelector )
					this._internalLabelPresenterStyleSelector = new DPLabelPresenterStyleSelector( this );

				return this._internalLabelPresenterStyleSelector;
			}
		}

		#endregion // InternalLabelPresenterStyleSelector

		#region InternalRecordCellAreaStyleSelector

		internal System.Windows.Controls.StyleSelector InternalRecordCellAreaStyleSelector
		{
			get
			{
				if ( null == this._internalRecordCellAreaStyleSelector )
					this._internalRecordCellAreaStyleSelector = new DPRecordCellAreaStyleSelector( this );

				return this._internalRecordCellAreaStyleSelector;
			}
		}

		#endregion // InternalRecordCellAreaStyleSelector

		#region InternalRecordStyleSelector

		internal System.Windows.Controls.StyleSelector InternalRecordStyleSelector
		{
			get
			{
				if ( null == this._internalRecordStyleSelector )
					this._internalRecordStyleSelector = new DPRecordPresenterStyleSelector( this );

				return this._internalRecordStyleSelector;
			}
		}

		#endregion // InternalRecordStyleSelector

		#region InternalRecordSelectorStyleSelector

		internal System.Windows.Controls.StyleSelector InternalRecordSelectorStyleSelector
		{
			get
			{
				if ( null == this._internalRecordSelectorStyleSelector )
					this._internalRecordSelectorStyleSelector = new DPRecordSelectorStyleSelector( this );

				return this._internalRecordSelectorStyleSelector;
			}
		}

		#endregion // InternalRecordSelectorStyleSelector

		#region InternalRecords

		internal System.Collections.Generic.IList<Record> InternalRecords
		{
			get
			{
				return (System.Collections.Generic.IList<Record>)this.GetValue( InternalRecordsProperty );
			}
		}

		#endregion // InternalRecords

		#region IsExportControl

        /// <summary>
        /// Identifies if this control is being used for exporting
        /// </summary>
        internal virtual bool IsExportControl
        {
            get { return false; }
        }

        #endregion // IsExportControl

        #region IsReportControl

        internal bool IsReportControl
        {
            get
            {
                return this is Infragistics.Windows.Reporting.IEmbeddedVisualPaginator;
            }
        }

        #endregion // IsReportControl

        #region IsApplyingCustomizations

        internal bool IsApplyingCustomizations
        {
            get { return this._isLoadingCustomizations; }
            set { this._isLoadingCustomizations = value; }
        }
        #endregion //IsApplyingCustomizations	
        
        #region IsDraggingField

        internal bool IsDraggingField
        {
            get {
                return !(null == this._fieldDragManager);
            }
        }

        #endregion //IsDraggingField

		#endregion // Internal Properties

		#endregion // Properties

	}

	#endregion // DataPresenterBase Class
}
