using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Infragistics.Windows.DataPresenter
{
    public abstract partial class DataPresenterBase : Infragistics.Windows.Controls.IGControlBase, Infragistics.Windows.Resizing.IResizeHost, Infragistics.Windows.Selection.ISelectionHost, Infragistics.Windows.Commands.ICommandHost, Infragistics.Windows.Scrolling.IDeferredScrollHost, IViewPanelInfo, Infragistics.Windows.Resizing.IAutoResizeHost, System.Windows.IWeakEventListener, Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
    {
        #region Member Variables

        /// <summary>
        /// Stores any child elements that should be returned by the LogicalChildren property
        /// </summary>
        private List<object> _logicalChildren = new List<object>();
        internal bool _cachedOverallScrollCountDirty = true;
        private int _allRecordsAutoSizeMaxDepth = -1;
        private double _cachedRecordSelectorExtent = Double.NaN;
        private double _cachedRecordSelectorFixButtonExtent = Double.NaN;
        private double _cachedRecordSelectorErrorIconExtent = Double.NaN;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="DataPresenterBase"/>
        /// </summary>
        protected DataPresenterBase()
        {
	        // This is true for any subclass other than the two concrete grid types.
	        this._isDerived = typeof( Infragistics.Windows.DataPresenter.XamDataGrid ) != this.GetType() && 
		        typeof( Infragistics.Windows.DataPresenter.XamDataPresenter ) != this.GetType();

            // initialize cached property values
            this._cachedAutoFit = (Nullable<bool>)AutoFitProperty.GetMetadata(this).DefaultValue;
            this._cachedIsNestedDataDisplayEnabled = (bool)IsNestedDataDisplayEnabledProperty.GetMetadata(this).DefaultValue;
            this._cachedCellContainerGenerationMode = (Infragistics.Windows.DataPresenter.CellContainerGenerationMode)CellContainerGenerationModeProperty.GetMetadata(this).DefaultValue;
            // Unlike the values above, this one is read through GetValue, so any value already in
            // effect during construction is used rather than only the metadata default.
            this._cachedIsUndoEnabled = (bool)this.GetValue(DataPresenterBase.IsUndoEnabledProperty);

            this.InitializeDataItemEqualityComparerResolved();

            // subscribe to the Unloaded event
            this.Unloaded += new RoutedEventHandler(OnUnloaded);

            // create the group by area
            this.SetValue(DataPresenterBase.GroupByAreaProperty, new GroupByArea(this));

            // create the scroll helper
            this._fixedScrollHelper = new FixedAreaScrollHelper(this);
        }
        #endregion //Constructor

        #region Commands

        /// <summary>
        /// Returns the commands supported by the control.
        /// </summary>
        protected internal override Infragistics.Windows.Commands.CommandsBase Commands
        {
            // All instances share a single command table.
            get { return DataPresenterCommands.Instance; }
        }
        #endregion //Commands

        #region Base class overrides

        #region MeasureOverride
        /// <summary>
        /// Measures the control
        /// </summary>
        /// <param name="constraint">The available size</param>
        protected override Size MeasureOverride(Size constraint)
        {
            // The measure version is bumped only when the available size really changes. Repeated
            // measure passes with the same constraint leave dependent cached sizes valid.
            if (constraint != this._lastMeasureSize)
            {
                this._lastMeasureSize = constraint;

                this.BumpGridMeasureVersion();
            }

            // The base class measures after the version bump, so children see the new version
            // during this same pass.
            return base.MeasureOverride(constraint);
        }
        #endregion //MeasureOverride	

        #region OnApplyTemplate

        /// <summary>
        /// Invoked when the control template is applied
        /// </summary>
        public override void OnApplyTemplate()
        {	
	        base.OnApplyTemplate( );

            // The content site is verified against the newly applied template parts.
            this.VerifyContentSiteGrid();
        }
        #endregion //OnApplyTemplate	

        #region OnCreateAutomationPeer
        /// <summary>
        /// Creates an automation peer for the control
        /// </summary>
        /// <returns>The automation peer for this instance of XamDataGrid.</returns>
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new Infragistics.Windows.Automation.Peers.DataPresenter.DataPresenterBaseAutomationPeer(this);
        }
        #endregion

        #region OnInitialized

        /// <summary>
        /// Called when the <see cref="XamDataPresenter"/> has been fully initialized
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance that contains the event data.</param>
        /// <remarks>
        /// <para class="body">This method will be called after all of the attributes for a <see cref="XamDataPresenter"/> element have been processed. Developers may override this method to provide code that should be invoked after this point.</para>
        /// </remarks>
        protected override void OnInitialized(EventArgs e)
        {
            // put the GroupByArea "under OM control" once initialized. Before
            // that it will still be the stand-alone object.
            if (this._groupByArea != null && this._groupByArea.Parent == null)
                this.InternalAddLogicalChild(this._groupByArea);

            base.OnInitialized(e);

            // Default settings are coerced only outside the designer. Both properties also coerce
            // again whenever they are set to null.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) )
            {
                this.CoerceValue(DataPresenterBase.FieldLayoutSettingsProperty);
                this.CoerceValue(DataPresenterBase.FieldSettingsProperty);
            }

            // initialize the readonly properties
            this.SetValue(DataPresenterBase.ViewableRecordsPropertyKey, this.RecordManager.ViewableRecords);

            // The active record is synchronized with the source's current item only after the
            // viewable records property has been set.
            this.RecordManager.SetActiveRecordFromCurrentItem();

            // notify the calc manager
            GridUtilities.NotifyCalcAdapter(this, this, "Initialized", null);
        }
        #endregion //OnInitialized

        #region LogicalChildren

        /// <summary>
        /// Gets the logical children.
        /// </summary>
        protected override System.Collections.IEnumerator LogicalChildren
        {
            // Logical children are exposed from the private list, which holds the group-by area
            // once initialization has completed.
            get { return this._logicalChildren.GetEnumerator(); }
        }
        #endregion LogicalChildren	

        #region OnKeyDown

        /// <summary>
        /// Finds the appropriate cell and calls its OnKeyDown method.
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;
            // Next and Prior are the PageDown and PageUp keys. Up and Down are included in the
            // same repeat filter.
            bool pageKey = e.Key == Key.Next || e.Key == Key.Prior || e.Key == Key.Down || e.Key == Key.Up;

            if (pageKey)
            {
                // Up, Down, PageUp and PageDown are deduplicated. The same key with the same
                // modifiers, arriving within 35 ms of the last one handled, is swallowed. For
                // example, a Down at tick 1000 followed by another Down at tick 1020 is ignored,
                // while a second Down at tick 1040 is processed.
                if (this._lastKeyDownInfo != null
                    && this._lastKeyDownInfo.Key == e.Key
                    && this._lastKeyDownInfo.Modifiers == modifiers
                    && this._lastKeyDownInfo.TickCount + 35 > Environment.TickCount)
                {
                    // if we know the last key down is the same key as what got hit and it was within a 35 ms window
                    //  then ignore it because it was received twice as the app was heavily loaded when it was sent.
                    e.Handled = true;
                    return;
                }
            }

            // The flag is true only while base key handling runs, so code reached from
            // base.OnKeyDown can tell that a page or arrow key caused it. It is reset straight
            // afterwards.
            this._isInPageUpDown = pageKey;
            base.OnKeyDown(e);
            this._isInPageUpDown = false;

            // Only keys that were actually processed update the timestamp. Swallowed duplicates
            // return early, so the 35 ms window is measured from the last handled key and is not
            // extended by each repeat.
            if (pageKey)
            {
                if (this._lastKeyDownInfo == null)
                    this._lastKeyDownInfo = new KeyDownInfo(e.Key, modifiers);
                else
                {
                    this._lastKeyDownInfo.Key = e.Key;
                    this._lastKeyDownInfo.Modifiers = modifiers;
                    this._lastKeyDownInfo.TickCount = Environment.TickCount;
                }
            }
        }
        #endregion //OnKeyDown

        #region OnKeyUp

        /// <summary>
        /// Clears the _lastKeyDown record
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Any key release resets the filter, so a fresh press of the same key is never treated
            // as a duplicate.
            this._lastKeyDownInfo = null;
            base.OnKeyUp(e);
        }
        #endregion //OnKeyUp

        #region OnLostMouseCapture

        /// <summary>
        /// Invoked when the element loses mouse capture.
        /// </summary>
        /// <param name="e">An <see cref="System.Windows.Input.MouseEventArgs"/> containing the event data.</param>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            // when field dragging, make sure Escape key works
            if (this._fieldDragManager != null)
            {
                // Losing capture normally ends the drag as canceled. It does not end it when the
                // drag field's selection strategy is releasing capture itself, because then the
                // loss of capture is part of its own processing rather than an interruption such
                // as the Escape key.
                Infragistics.Windows.Selection.SelectionStrategyBase selectionStrategy = ((Infragistics.Windows.Selection.ISelectionHost)this).GetSelectionStrategyForItem(this._fieldDragManager.DragField);

                if (selectionStrategy == null || selectionStrategy.IsReleasingMouseCapture == false)
                    this._fieldDragManager.OnDragEnd(e, true);
            }
        }
        #endregion //OnLostMouseCapture

        #region OnMouseMove

        /// <summary>
        /// Indicates that the mouse moved over a <see cref="Cell"/>
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this._fieldDragManager != null)
                this._fieldDragManager.OnMouseMove(e);
        }
        #endregion //OnMouseMove

        #region OnMouseLeftButtonUp

        /// <summary>
        /// Called when the left mouse is released over the control.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (this._fieldDragManager != null)
            {
                // The drag is completed as not canceled before capture is released. Releasing
                // first would raise lost capture, which would end the same drag as canceled.
                this._fieldDragManager.OnDragEnd(e, false);
                this.ReleaseMouseCapture();
            }

            base.OnMouseLeftButtonUp(e);
        }
        #endregion //OnMouseLeftButtonUp

        #region OnPreviewMouseLeftButtonDown

        /// <summary>
        /// Invoked before the OnPreviewMouseLeftButtonDown event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The previous value is saved and restored in finally so that nested preview
            // mouse-down calls each see their own arguments, and the field never outlives the
            // call, even when base handling throws.
            MouseButtonEventArgs prevMouseDownArgs = this._previewMouseDownArgs;
            this._previewMouseDownArgs = e;

            try
            {
                base.OnPreviewMouseLeftButtonDown(e);
            }
            finally { this._previewMouseDownArgs = prevMouseDownArgs; }
        }
        #endregion //OnPreviewMouseLeftButtonDown

        #region OnRenderSizeChanged

        /// <summary>
        /// Invoked when the RenderSize changes.
        /// </summary>
        /// <param name="info">A <see cref="SizeChangedInfo"/> instance containing information about the size change.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo info)
        {
            base.OnRenderSizeChanged(info);

            // The render version changes on every resize, so bindings to RenderVersion are
            // refreshed even when the size returns to a value seen earlier.
            this._renderVersion++;
            this.SetValue(DataPresenterBase.RenderVersionPropertyKey, this._renderVersion);
        } 
        #endregion //OnRenderSizeChanged

        #region OnPropertyChanged

        /// <summary>
        /// Invoked when a dependency property value changes
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            DependencyProperty prop = e.Property;

            // when any of the 'sort records' properties change, bump the corresponding sort versions
            if ( prop == DataPresenterBase.SortRecordsByDataTypeProperty )
            {
                this.BumpSortVersion();
            }
            // When the DataSource 'property' changes, we just set it into the readonly DataSourceInternal property
            else if (prop == DataPresenterBase.DataSourceProperty)
            {
                // DataSource is only forwarded to the read-only internal property. All of the
                // source-change handling happens in the branch for that internal property.
                this.SetValue(DataPresenterBase.DataSourceInternalPropertyKey, e.NewValue);
            }
            // When the DataSourceInternal 'property' changes, is the "real deal"
            else if (prop == DataPresenterBase.DataSourceInternalProperty)
            {
                // Changing the data source while an export is running is refused unless the
                // exporting flag that suppresses this check is set.
                if (this.IsExporting && !this.SuppressExportingDataSourceException)
                    throw new InvalidOperationException(DataPresenterBase.GetString("LE_SetDataSourceDuringExport"));

                // A data source cannot be assigned while items have already been added directly to
                // the internal item list; the only non-null value accepted in that case is that
                // same list.
                if (e.NewValue != null && this._dataItems != null && this._dataItems.Count > 0 && e.NewValue != this._dataItems)
                    throw new InvalidOperationException(DataPresenterBase.GetString("LE_InvalidOperationException_7"));

                FieldLayout prevDefaultFieldLayout = null;

                // A non-null old value means an existing source is being replaced or cleared, so
                // the old default layout is demoted and the cleared flag is set for the
                // re-promotion step below.
                if (e.OldValue != null)
                {
                    // clear the default flag so new records determine their FieldLayout based on
                    // the item data otherwise we will just try to use the FieldLayout with the flag
                    // but that FieldLayout may describe a different structure that that of the item
                    prevDefaultFieldLayout = this.DefaultFieldLayout;

                    if (prevDefaultFieldLayout != null)
                        prevDefaultFieldLayout.IsDefault = false;

                    this._dataSourceHasBeenCleared = true;
                }

                // Clear the undo stack since after a data source change, restoring values that are
                // stored on the DataPresenter for the list of records is no longer valid
                this.ClearUndoHistory();

                this.FieldLayouts.OnDataSourceChanged();
                
                // When we changle the data context of a datapresenter the field layout autosize 
                // record count must be reset so that it autosize again the next time an autosizing
                // field layout is used
                this._fieldLayoutAutoSizeViewableCount = 0;
                this._allRecordsAutoSizeMaxDepth        = -1;
                this.ResetAllRecordsAutoSizeMaxDepth();

                // The kind of the old selection (cells take precedence over records, and records
                // over fields) is captured before the selection is cleared. It is used afterwards
                // to raise one SelectedItemsChanged notification for that kind.
                System.Type selectedItemsType = null;
                if (e.OldValue != null)
                {
                    DataPresenterBase.SelectedItemHolder selectedItems = this.SelectedItems;

                    if (selectedItems.HasCells)
                        selectedItemsType = typeof(Cell);
                    else if (selectedItems.HasRecords)
                        selectedItemsType = typeof(Record);
                    else if (selectedItems.HasFields)
                        selectedItemsType = typeof(Field);

                    // The selection is cleared only when a previous source existed, so the first
                    // assignment of a source leaves any selection made before it untouched.
                    selectedItems.InternalClearSelection(true, true, true, true);
                }

                // The record manager must be bound to the new source before the first record and
                // the default field layout below are read.
                this.InitializeRecordManagerDataSource();

                // After a source has been cleared, the layout of the first unsorted record becomes
                // the new default. The flag is reset here so this happens only once per clear.
                if (this._dataSourceHasBeenCleared && this.RecordManager.Unsorted.Count > 0)
                {
                    DataRecord firstRecord = this.RecordManager.Unsorted[0];
                    if (firstRecord != null)
                        firstRecord.FieldLayout.IsDefault = true;

                    // The default layout changed, so group-by area label styles that depend on it
                    // are refreshed.
                    this.BumpGroupByAreaStyleVersion();

                    this._dataSourceHasBeenCleared = false;
                }

                // Sort criteria are applied only when a default layout exists. With an empty
                // source there may be none yet.
                if (this.DefaultFieldLayout != null)
                    this.OnProcessSortCriteria(this.DefaultFieldLayout);

                // we're pointing to a new data source, so we may be stale
                if (this._dataSourceRootChildListWrappers != null && e.NewValue != this._dataSourceRootChildListWrappers)
                    this._dataSourceRootChildListWrappers = null;

                // when clearing the data source, clear the active record before
                // raising of property change notifications in case a handler 
                // attempts to access the ActiveRecord or the CurrentItem property
                // since the CurrentItem gets onto the Active and Selected records
                if (e.OldValue != null)
                    this.ClearActiveRecord(true);

                // The notification is raised only when something had been selected and the
                // selection is now actually empty.
                if (selectedItemsType != null && !this.SelectedItems.HasSelection)
                    this.RaiseSelectedItemsChanged(new Events.SelectedItemsChangedEventArgs(selectedItemsType));
            }
            // When the GroupByArea 'property' changes, position it according to the new orientation
            else if (prop == DataPresenterBase.GroupByAreaLocationProperty)
                this.VerifyGroupByAreaLocation();
            else if (prop == DataPresenterBase.GroupByAreaStyleProperty)
                this.SetGroupByAreaStyle();
            else if (prop == DataPresenterBase.GroupByAreaFieldLabelStyleProperty || prop == DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty)
                this.BumpGroupByAreaStyleVersion();
            // When FieldSettings changes, check up, and register for property changes.
            else if (prop == DataPresenterBase.FieldSettingsProperty)
            {
                // remove listener from the old...
                if (this._x_FieldSettings != null)
                    PropertyChangedEventManager.RemoveListener(this._x_FieldSettings, this, string.Empty);

                this._x_FieldSettings = e.NewValue as FieldSettings;

                // Add the listener to the new...
                if (this._x_FieldSettings != null)
                    PropertyChangedEventManager.AddListener(this._x_FieldSettings, this, string.Empty);

                // Setting null triggers coercion, so a settings object is always supplied. The
                // change notification caused by that coercion subscribes to it.
                if (this._x_FieldSettings == null)
                    this.CoerceValue(DataPresenterBase.FieldSettingsProperty);

                // Generated styles are rebuilt asynchronously, so several settings changes in a
                // row cause only one rebuild.
                this.InvalidateGeneratedStylesAsync();
            }
            // When FieldLayoutSettings changes, check up, and register for property changes.
            else if (prop == DataPresenterBase.FieldLayoutSettingsProperty)
            {
                // remove listener from the old...
                if (this._x_FieldLayoutSettings != null)
                    PropertyChangedEventManager.RemoveListener(this._x_FieldLayoutSettings, this, string.Empty);

                this._x_FieldLayoutSettings = e.NewValue as FieldLayoutSettings;

                // Add the listener to the new...
                if (this._x_FieldLayoutSettings != null)
                    PropertyChangedEventManager.AddListener(this._x_FieldLayoutSettings, this, string.Empty);

                if (this._x_FieldLayoutSettings == null)
                    this.CoerceValue(DataPresenterBase.FieldLayoutSettingsProperty);

                this.InvalidateGeneratedStylesAsync();
            }
            else if (prop == DataPresenterBase.CurrentViewProperty)
            {
                // notify the root field layout viewable record list
                // control that the view is changing and that it should
                // invalidate its peer
                if (this._rootRecordListControl != null)
                {
                    System.Windows.Automation.Peers.AutomationPeer peer =
                        System.Windows.Automation.Peers.UIElementAutomationPeer.FromElement(this._rootRecordListControl);

                    if (peer != null)
                    {
                        peer.InvalidatePeer();
                        Infragistics.AutomationPeers.AutomationPeerHelper.InvalidateChildren(peer);
                    }
                }
            }
            else if (e.Property == Infragistics.Windows.Helpers.FocusWithinManager.IsFocusWithinProperty)
            {
                this.OnIsFocusWithinChanged((bool)e.NewValue);
            }
            else if (e.Property == DataPresenterBase.LanguageProperty)
            {
                // The cached default culture is cleared so that it is resolved again from the new
                // Language value.
                this._defaultConverterCulture = null;

                if (this.IsInitialized)
                {
                    // Only initialized layouts whose first records have loaded are visited, and
                    // only fields owned by that layout are considered.
                    foreach (FieldLayout fl in this.FieldLayouts)
                    {
                        if (fl.IsInitialized && fl.IsInitialRecordLoaded)
                        {
                            foreach (Field field in fl.Fields)
                            {
                                if (field.Owner == fl)
                                {
                                    CultureInfo culture = field.ConverterCultureResolved;
                                }
                            }
                        }
                    }
                }

                // Sort versions are bumped and the sort is checked again because comparisons can
                // depend on the culture. The re-sort and re-measure happen only once a default
                // layout exists.
                FieldLayout defaultFieldLayout = this.DefaultFieldLayout;
                if (defaultFieldLayout != null)
                {
                    this.FieldLayouts.BumpSortVersions();
                    this.RecordManager.VerifySort();

                    this.InvalidateMeasure();
                    if (this.CurrentPanel != null)
                        this.CurrentPanel.InvalidateMeasure();
                }
            }
            else if(e.Property == DataPresenterBase.VisibilityProperty)
            {
                // Going from Hidden to Visible forces a synchronous layout of the panel, so it is
                // measured and arranged before it is shown.
                if(this.CurrentPanel != null &&
                    (Visibility)e.OldValue == Visibility.Hidden && (Visibility)e.NewValue == Visibility.Visible)
                {
                    this.CurrentPanel.InvalidateMeasure();
                    this.CurrentPanel.InvalidateArrange();
                    this.CurrentPanel.UpdateLayout();
                }
            }
            else if (e.Property == Control.TemplateProperty)
            {
                // A rebuild of generated styles that was deferred until the template is available
                // is carried out here, once the template changes.
                if (this._invalidateGeneratedStylesPending)
                    this.OnInvalidateGeneratedStyles();
            }
        }
        #endregion //OnPropertyChanged	
        
        #endregion //Base class overrides	
        
        #region Events

        #region AssigningFieldLayoutToItem

        /// <summary>
        /// Invoked when the <see cref="AssigningFieldLayoutToItemEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="AssigningFieldLayoutToItemEvent"/>
        protected virtual void OnAssigningFieldLayoutToItem(Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs args)
        {
            // The routed event is raised first and the direct event after it, so routed handlers
            // get the arguments before direct subscribers see them.
            this.RaiseEventHelper(args);
            if (AssigningFieldLayoutToItemDirect != null)
                AssigningFieldLayoutToItemDirect(this, args);
        }

		internal void RaiseAssigningFieldLayoutToItem(Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs args)
		{
			// Every Raise helper sets RoutedEvent and Source before calling the virtual On method,
			// so an override always receives fully prepared arguments.
			args.RoutedEvent = DataPresenterBase.AssigningFieldLayoutToItemEvent;
			args.Source = this;
			this.OnAssigningFieldLayoutToItem(args);
		}

        /// <summary>
		/// Occurs when the <see cref="DataPresenterBase"/> is assigning a <see cref="FieldLayout"/> to data item.
		/// </summary>
        /// <seealso cref="AssigningFieldLayoutToItemEvent"/>
        /// <seealso cref="Events.AssigningFieldLayoutToItemEventArgs"/>
        /// <seealso cref="OnAssigningFieldLayoutToItem"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItem
		{
			add { this.AddHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value); }
			remove { this.RemoveHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value); }
		}
		#endregion //AssigningFieldLayoutToItem

        #region AssigningFieldLayoutToItemDirect
        /// <summary>
        /// Occurs when the <see cref="DataPresenterBase"/> is assigning a <see cref="FieldLayout"/> to data item - Direct event.
        /// </summary>
        /// <seealso cref="AssigningFieldLayoutToItemEvent"/>
        /// <seealso cref="Events.AssigningFieldLayoutToItemEventArgs"/>
        /// <seealso cref="OnAssigningFieldLayoutToItem"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItemDirect;
        #endregion //AssigningFieldLayoutToItemDirect	
        
        #region QuerySummaryResult

		/// <summary>
		/// Routed event that is raised when the result of a continuous background query is available
		/// </summary>
		/// <seealso cref="QuerySummaryResultEvent"/>
		/// <seealso cref="Events.QuerySummaryResultEventArgs"/>
		/// <seealso cref="OnQuerySummaryResult"/>
		public event EventHandler<Infragistics.Windows.DataPresenter.Events.QuerySummaryResultEventArgs> QuerySummaryResult
		{
			add { this.AddHandler(DataPresenterBase.QuerySummaryResultEvent, value); }
			remove { this.RemoveHandler(DataPresenterBase.QuerySummaryResultEvent, value); }
		}

		/// <summary>
		/// Called when the QuerySummaryResultEvent is raised.
		/// </summary>
		/// <seealso cref="QuerySummaryResultEvent"/>
		/// <seealso cref="Events.QuerySummaryResultEventArgs"/>
		/// <seealso cref="QuerySummaryResult"/>
		protected virtual void OnQuerySummaryResult(Infragistics.Windows.DataPresenter.Events.QuerySummaryResultEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseQuerySummaryResult(Infragistics.Windows.DataPresenter.Events.QuerySummaryResultEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.QuerySummaryResultEvent;
			args.Source = this;
			this.OnQuerySummaryResult(args);
		}
		#endregion //QuerySummaryResult	
        
        #region CellActivated

        /// <summary>
        /// Invoked when the <see cref="CellActivatedEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="CellActivatedEvent"/>
        protected virtual void OnCellActivated(Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs args)
        {
            this.RaiseEventHelper(args);
            if (CellActivatedDirect != null)
                CellActivatedDirect(this, args);
        }

        internal void RaiseCellActivated(Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellActivatedEvent;
            args.Source = this;
            this.OnCellActivated(args);
        }

        /// <summary>
        /// Occurs when a <see cref="Cell"/> is activated.
        /// </summary>
        /// <seealso cref="CellActivatedEvent"/>
        /// <seealso cref="Events.CellActivatedEventArgs"/>
        /// <seealso cref="OnCellActivated"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs> CellActivated
        {
            add { this.AddHandler(DataPresenterBase.CellActivatedEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellActivatedEvent, value); }
        }
        #endregion //CellActivated

        #region CellActivatedDirect
        /// <summary>
        /// Occurs when a <see cref="Cell"/> is activated - Direct event.
        /// </summary>
        /// <seealso cref="CellActivatedEvent"/>
        /// <seealso cref="Events.CellActivatedEventArgs"/>
        /// <seealso cref="OnCellActivated"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs> CellActivatedDirect;
        #endregion //CellActivatedDirect	
        
        #region CellActivating

        /// <summary>
        /// Invoked when the <see cref="CellActivatingEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="CellActivatingEvent"/>
        protected virtual void OnCellActivating(Infragistics.Windows.DataPresenter.Events.CellActivatingEventArgs args)
        {
            this.RaiseEventHelper(args);
            if (CellActivatingDirect != null)
                CellActivatingDirect(this, args);
        }

		internal void RaiseCellActivating(Infragistics.Windows.DataPresenter.Events.CellActivatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CellActivatingEvent;
			args.Source = this;
			this.OnCellActivating(args);
		}

        /// <summary>
        /// Occurs before a <see cref="Cell"/> is activiated.
        /// </summary>
        /// <seealso cref="CellActivatingEvent"/>
        /// <seealso cref="Events.CellActivatingEventArgs"/>
        /// <seealso cref="OnCellActivating"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellActivatingEventArgs> CellActivating
        {
            add { this.AddHandler(DataPresenterBase.CellActivatingEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellActivatingEvent, value); }
        }
		#endregion //CellActivating

        #region CellActivatingDirect
        /// <summary>
        /// Occurs before a <see cref="Cell"/> is activiated - Direct event.
        /// </summary>
        /// <seealso cref="CellActivatingEvent"/>
        /// <seealso cref="Events.CellActivatingEventArgs"/>
        /// <seealso cref="OnCellActivating"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellActivatingEventArgs> CellActivatingDirect;
        #endregion //CellActivatingDirect	
        
        #region CellChanged

		/// <summary>
		/// Occurs when the value in a cell has been changed.
		/// </summary>
		/// <seealso cref="CellChangedEvent"/>
		/// <seealso cref="Events.CellChangedEventArgs"/>
		/// <seealso cref="OnCellChanged"/>
		public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellChangedEventArgs> CellChanged
		{
			add { this.AddHandler(DataPresenterBase.CellChangedEvent, value); }
			remove { this.RemoveHandler(DataPresenterBase.CellChangedEvent, value); }
		}

		/// <summary>
		/// Called when the CellChangedEvent is raised.
		/// </summary>
		/// <seealso cref="CellChangedEvent"/>
		/// <seealso cref="Events.CellChangedEventArgs"/>
		/// <seealso cref="CellChanged"/>
		protected virtual void OnCellChanged(Infragistics.Windows.DataPresenter.Events.CellChangedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseCellChanged(Infragistics.Windows.DataPresenter.Events.CellChangedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CellChangedEvent;
			args.Source = this;
			this.OnCellChanged(args);
		}
		#endregion //CellChanged	
        
        #region CellDeactivating

        /// <summary>
        /// Invoked when the <see cref="CellDeactivatingEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="CellDeactivatingEvent"/>
        protected virtual void OnCellDeactivating(Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs args)
        {
            this.RaiseEventHelper(args);
            if (CellDeactivatingDirect != null)
                CellDeactivatingDirect(this, args);
        }

		internal void RaiseCellDeactivating(Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CellDeactivatingEvent;
			args.Source = this;
			this.OnCellDeactivating(args);
		}

        /// <summary>
        /// Occurs before the active <see cref="Cell"/> is deactivated.
        /// </summary>
        /// <seealso cref="CellDeactivatingEvent"/>
        /// <seealso cref="Events.CellDeactivatingEventArgs"/>
        /// <seealso cref="OnCellDeactivating"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs> CellDeactivating
        {
            add { this.AddHandler(DataPresenterBase.CellDeactivatingEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellDeactivatingEvent, value); }
        }
        #endregion //CellDeactivating

        #region CellDeactivatingDirect
        /// <summary>
        /// Occurs before the active <see cref="Cell"/> is deactivated - Direct event.
        /// </summary>
        /// <seealso cref="CellDeactivatingEvent"/>
        /// <seealso cref="Events.CellDeactivatingEventArgs"/>
        /// <seealso cref="OnCellDeactivating"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs> CellDeactivatingDirect;
        #endregion //CellDeactivatingDirect	
        
        #region CellsInViewChanged
        /// <summary>
        /// Occurs when the cells that were within view before have changed.
        /// </summary>
        /// <seealso cref="Events.CellsInViewChangedEventArgs"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellsInViewChangedEventArgs> CellsInViewChanged
        {
            // This event is a plain CLR event held in a private delegate, not a routed event, so
            // it does not bubble and is not raised through RaiseEventHelper.
            add
            { this._cellsInViewChangedEventHandler += value; }
            remove
            { this._cellsInViewChangedEventHandler -= value; }
        }

		internal void RaiseCellsInViewChanged(Infragistics.Windows.DataPresenter.Events.CellsInViewChangedEventArgs eventArgs)
		{
			// Nothing is raised when there are no subscribers.
			if (this._cellsInViewChangedEventHandler != null)
				this._cellsInViewChangedEventHandler(this, eventArgs);
		}
        #endregion //CellsInViewChanged

        #region CellUpdating

        /// <summary>
        /// Invoked when the <see cref="CellUpdatingEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="CellUpdatingEvent"/>
        protected virtual void OnCellUpdating(Infragistics.Windows.DataPresenter.Events.CellUpdatingEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseCellUpdating(Infragistics.Windows.DataPresenter.Events.CellUpdatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CellUpdatingEvent;
			args.Source = this;
			this.OnCellUpdating(args);
		}

        /// <summary>
        /// Occurs while a <see cref="Cell"/> is updating.
        /// </summary>
        /// <seealso cref="CellUpdatingEvent"/>
        /// <seealso cref="Events.CellUpdatingEventArgs"/>
        /// <seealso cref="OnCellUpdating"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatingEventArgs> CellUpdating
        {
            add { this.AddHandler(DataPresenterBase.CellUpdatingEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellUpdatingEvent, value); }
        }
		#endregion //CellUpdating	
        
        #region CellUpdated

        /// <summary>
        /// Invoked when the <see cref="CellUpdatedEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="CellUpdatedEvent"/>
        protected virtual void OnCellUpdated(Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseCellUpdated(Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CellUpdatedEvent;
			args.Source = this;
			this.OnCellUpdated(args);
		}

        /// <summary>
        /// Occurs when a <see cref="Cell"/> has updated
        /// </summary>
        /// <seealso cref="CellUpdatedEvent"/>
        /// <seealso cref="Events.CellUpdatedEventArgs"/>
        /// <seealso cref="OnCellUpdated"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs> CellUpdated
        {
            add { this.AddHandler(DataPresenterBase.CellUpdatedEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CellUpdatedEvent, value); }
        }
		#endregion //CellUpdated	
        
        #region ClipboardCopying

        /// <summary>
        /// Invoked when the <see cref="ClipboardCopyingEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="ClipboardCopyingEvent"/>
        protected virtual void OnClipboardCopying(Infragistics.Windows.DataPresenter.Events.ClipboardCopyingEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseClipboardCopying(Infragistics.Windows.DataPresenter.Events.ClipboardCopyingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.ClipboardCopyingEvent;
			args.Source = this;
			this.OnClipboardCopying(args);
		}

        /// <summary>
        /// Occurs when getting data for the clipboard.
        /// </summary>
        /// <seealso cref="ClipboardCopyingEvent"/>
        /// <seealso cref="Events.ClipboardCopyingEventArgs"/>
        /// <seealso cref="OnClipboardCopying"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.ClipboardCopyingEventArgs> ClipboardCopying
        {
            add { this.AddHandler(DataPresenterBase.ClipboardCopyingEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.ClipboardCopyingEvent, value); }
        }
        #endregion //ClipboardCopying

        #region ClipboardOperationError

        /// <summary>
        /// Invoked when the <see cref="ClipboardOperationErrorEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="ClipboardOperationErrorEvent"/>
        protected virtual void OnClipboardOperationError(Infragistics.Windows.DataPresenter.Events.ClipboardOperationErrorEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseClipboardOperationError(Infragistics.Windows.DataPresenter.Events.ClipboardOperationErrorEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.ClipboardOperationErrorEvent;
			args.Source = this;
			this.OnClipboardOperationError(args);
		}

        /// <summary>
        /// Occurs when there is an error during a clipboard operation.
        /// </summary>
        /// <seealso cref="ClipboardOperationErrorEvent"/>
        /// <seealso cref="Events.ClipboardOperationErrorEventArgs"/>
        /// <seealso cref="OnClipboardOperationError"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.ClipboardOperationErrorEventArgs> ClipboardOperationError
        {
            add { this.AddHandler(DataPresenterBase.ClipboardOperationErrorEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.ClipboardOperationErrorEvent, value); }
        }
        #endregion //ClipboardOperationError	
        
        #region ClipboardPasting

        /// <summary>
        /// Invoked when the <see cref="ClipboardPastingEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="ClipboardPastingEvent"/>
        protected virtual void OnClipboardPasting(Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs args)
        {
            // When the paste operation is not allowed, the event is not raised at all.
            if (!this.VerifyOperationIsAllowed(args))
                return;

            this.RaiseEventHelper(args);
        }

		internal void RaiseClipboardPasting(Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.ClipboardPastingEvent;
			args.Source = this;
			this.OnClipboardPasting(args);
		}

        /// <summary>
        /// Occurs when data was obtained from the clipboard.
        /// </summary>
        /// <seealso cref="ClipboardPastingEvent"/>
        /// <seealso cref="Events.ClipboardPastingEventArgs"/>
        /// <seealso cref="OnClipboardPasting"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs> ClipboardPasting
        {
            add { this.AddHandler(DataPresenterBase.ClipboardPastingEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.ClipboardPastingEvent, value); }
        }
        #endregion //ClipboardPasting	
        
        #region CustomFilterSelectionControlOpening

        /// <summary>
        /// Invoked when the <see cref="CustomFilterSelectionControlOpeningEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="CustomFilterSelectionControlOpeningEvent"/>
        protected virtual void OnCustomFilterSelectionControlOpening(Infragistics.Windows.DataPresenter.Events.CustomFilterSelectionControlOpeningEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseCustomFilterSelectionControlOpening(Infragistics.Windows.DataPresenter.Events.CustomFilterSelectionControlOpeningEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CustomFilterSelectionControlOpeningEvent;
			args.Source = this;
			this.OnCustomFilterSelectionControlOpening(args);
		}

        /// <summary>
        /// Occurs when the Custom Filter dialog is being displayed.
        /// </summary>
        /// <seealso cref="CustomFilterSelectionControlOpeningEvent"/>
        /// <seealso cref="Events.CustomFilterSelectionControlOpeningEventArgs"/>
        /// <seealso cref="OnCustomFilterSelectionControlOpening"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.CustomFilterSelectionControlOpeningEventArgs> CustomFilterSelectionControlOpening
        {
            add { this.AddHandler(DataPresenterBase.CustomFilterSelectionControlOpeningEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.CustomFilterSelectionControlOpeningEvent, value); }
        }
        #endregion //CustomFilterSelectionControlOpening	
 
        #region DataError

        /// <summary>
        /// Invoked when the <see cref="DataErrorEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="DataErrorEvent"/>
        protected virtual void OnDataError(Infragistics.Windows.DataPresenter.Events.DataErrorEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseDataError(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message)
		{
			this.RaiseDataError(record, field, exception, operation, message, false);
		}

		internal void RaiseDataError(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message, bool defaultCancelValue)
		{
			DataErrorInfo errorInfo = new DataErrorInfo(record, field, exception, operation, message);
			this.RaiseDataError(errorInfo, defaultCancelValue);
		}

		internal void RaiseDataError(DataErrorInfo info)
		{
			this.RaiseDataError(info, false);
		}

		internal void RaiseDataError(DataErrorInfo info, bool defaultCancelValue)
		{
			Infragistics.Windows.DataPresenter.Events.DataErrorEventArgs args = new Infragistics.Windows.DataPresenter.Events.DataErrorEventArgs(info);
			// The caller chooses the initial Cancel value. When it is true, no message box is
			// shown unless a handler sets Cancel back to false.
			args.Cancel = defaultCancelValue; 
			args.RoutedEvent = DataPresenterBase.DataErrorEvent;
			args.Source = this;

			this.OnDataError(args);

			// Handlers can suppress the default message box by leaving Cancel set to true.
			if (args.Cancel)
				return;

			this.DisplayDataError(args.Message, DataPresenterBase.GetString("DataErrorMessageTitle"), MessageBoxButton.OK, MessageBoxImage.Asterisk, true);
		}

		/// <summary>
		/// When showing the message box throws, for example during layout, the display is retried
		/// once asynchronously at Render priority. The retry passes false, so a second failure is
		/// silently dropped and no endless retry loop can form. No retry is queued once the
		/// dispatcher has begun shutting down.
		/// </summary>
		private void DisplayDataError(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException)
		{
			try
			{
				Utilities.ShowMessageBox(this, message, title, buttons, image);
			}
			catch (Exception)
			{
				if (processAsyncOnException && !this.Dispatcher.HasShutdownStarted)
				{
					this.Dispatcher.BeginInvoke(DispatcherPriority.Render,
						new DataErrorMessageDelegate(this.DisplayDataError), message, title, buttons, image, false);
				}
			}
		}

        /// <summary>
        /// Occurs whenever there is an exception accessing the data source.
        /// </summary>
        /// <seealso cref="DataErrorEvent"/>
        /// <seealso cref="DataErrorInfo"/>
        /// <seealso cref="Events.DataErrorEventArgs"/>
        /// <seealso cref="FieldLayout.OnDataError"/>
        /// <seealso cref="OnDataError"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.DataErrorEventArgs> DataError
        {
            add { this.AddHandler(DataPresenterBase.DataErrorEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.DataErrorEvent, value); }
        }
        #endregion //DataError

        #region DataValueChanged

        /// <summary>
        /// Invoked when the <see cref="DataValueChangedEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="DataValueChangedEvent"/>
        protected virtual void OnDataValueChanged(Infragistics.Windows.DataPresenter.Events.DataValueChangedEventArgs args)
        {
            this.RaiseEventHelper(args);
            if (DataValueChangedDirect != null)
                DataValueChangedDirect(this, args);
        }

		internal void RaiseDataValueChanged(Infragistics.Windows.DataPresenter.Events.DataValueChangedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.DataValueChangedEvent;
			args.Source = this;
			this.OnDataValueChanged(args);
		}

        /// <summary>
        /// Occurs when when a value in the data source has changed.
        /// </summary>
        /// <seealso cref="DataValueChangedEvent"/>
        /// <seealso cref="Events.DataValueChangedEventArgs"/>
        /// <seealso cref="OnDataValueChanged"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.DataValueChangedEventArgs> DataValueChanged
        {
            add { this.AddHandler(DataPresenterBase.DataValueChangedEvent, value); }
            remove { this.RemoveHandler(DataPresenterBase.DataValueChangedEvent, value); }
        }
        #endregion //DataValueChanged	
        
        #region DataValueChangedDirect
        /// <summary>
        /// Occurs when when a value in the data source has changed - Direct event.
        /// </summary>
        /// <seealso cref="DataValueChangedEvent"/>
        /// <seealso cref="Events.DataValueChangedEventArgs"/>
        /// <seealso cref="OnDataValueChanged"/>
        public event EventHandler<Infragistics.Windows.DataPresenter.Events.DataValueChangedEventArgs> DataValueChangedDirect;
        #endregion //DataValueChangedDirect	
        
        #region EditModeEnded

        /// <summary>
        /// Invoked when the <see cref="EditModeEndedEvent"/> is raised.
        /// </summary>
        /// <param name="args">Provides arguments for the event.</param>
        /// <seealso cref="EditModeEndedEvent"/>
        protected virtual void OnEditModeEnded(Infragistics.Windows.DataPresenter.Events.EditModeEndedEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

		internal void RaiseEditModeEnded(Infragistics.Windows.DataPresenter.Events.EditModeEndedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.EditModeEndedEvent;
			args.Source = this;
			this.OnEditModeEnded(args);
		}
        #endregion //EditModeEnded		
        
        #endregion //Events
    }
}
