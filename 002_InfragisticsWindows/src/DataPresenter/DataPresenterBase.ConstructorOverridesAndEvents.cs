using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using System.Collections.Generic;
using Infragistics.Windows.Settings;
using System.Runtime.CompilerServices;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.OutlookBar;
using Infragistics.Windows.DataPresenter.Internal;
using System.Collections;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Licensing;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Base class used to share the core UI presentation logic and foundational aspects of the <see cref="XamDataGrid"></see> and <see cref="XamOutlookBar"></see> controls.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener , IEmbeddedVisualPaginatorFactory
    {
        #region Private Members

        private List<object> _logicalChildren = new List<object>();
        internal bool _cachedOverallScrollCountDirty = true;
        private int _allRecordsAutoSizeMaxDepth = -1;

        #endregion // Private Members

        #region Constructor
        /// <summary>
        /// Instance Constructor.
        /// </summary>
        protected DataPresenterBase()
        {
            _cachedAutoFit = (bool?)AutoFitProperty.GetMetadata( this ).DefaultValue;
            _cachedIsNestedDataDisplayEnabled = (bool)IsNestedDataDisplayEnabledProperty.GetMetadata( this ).DefaultValue;
            _cachedCellContainerGenerationMode = (CellContainerGenerationMode)CellContainerGenerationModeProperty.GetMetadata( this ).DefaultValue;
            _cachedIsUndoEnabled = (bool)this.GetValue( IsUndoEnabledProperty );

            // hook Unloaded so that cached references can be cleared when the
            // control is taken out of the visual tree
            //
            this.Unloaded += new RoutedEventHandler( this.OnUnloaded );

            this.SetValue(GroupByAreaProperty, new GroupByArea(this));

            _fixedScrollHelper = new FixedAreaScrollHelper( this );
        }
        #endregion //Constructor

        #region Base class Overrides
        /// <summary>
        /// Returns the commands supported by the control.
        /// </summary>
        protected internal override CommandsBase Commands
        {
            get { return DataPresenterCommands.Instance; }
        }

        /// <summary>
        /// Override for custom Measure
        /// </summary>
        /// <param name="constraint">See msdn</param>
        /// <returns>See msdn</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            if (constraint != _lastMeasureSize)
            {
                _lastMeasureSize = constraint;

                // if our measured size has changed then bump the version.
                this.BumpGridMeasureVersion();
            }

            return base.MeasureOverride(constraint);
        } //MeasureOverride

        /// <summary>
        /// Called after the template has been applied to the control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.VerifyContentSiteGrid();
        }

        /// <summary>
        /// Returns the <see cref="System.Windows.Automation.Peers.AutomationPeer"/> for this instance.
        /// </summary>
        /// <returns>The <see cref="System.Windows.Automation.Peers.AutomationPeer"/> for this instance.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new DataPresenterBaseAutomationPeer(this);
        }

        /// <summary>
        /// Called when this element has be initialized..
        /// </summary>
        /// <param name="e">The RoutedEventArgs describing the event arguments.</param>
        protected override void OnInitialized(EventArgs e)
        {
            if (_groupByArea != null && _groupByArea.Parent == null)
            {
                this.InternalAddLogicalChild(_groupByArea);
            }

            base.OnInitialized(e);

            if ( DesignerProperties.GetIsInDesignMode( this ) == false )
            {
                base.CoerceValue(FieldLayoutSettingsProperty);
                base.CoerceValue(FieldSettingsProperty);
            }

            // since we just exposed it populate the property
            this.SetValue(ViewableRecordsPropertyKey, this.RecordManager.ViewableRecords);

            // do this after we have initialized the records collection
            this.RecordManager.SetActiveRecordFromCurrentItem();	
        }

        /// <summary>
        /// Returns an enumerator for the logical children.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get { return _logicalChildren.GetEnumerator(); }
        }

        /// <summary>
        /// Called before the KeyDown event occurs.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;

            bool isPageKey = e.Key == Key.Next || e.Key == Key.Prior || e.Key == Key.Down || e.Key == Key.Up;

            // if the user has the auto-repeat rate set too high then a user can keyboard
            // navigate faster than the UI - we should try to correct this if possible by
            // ignoring repeated keys that arrive too quickly
            if (isPageKey)
            {
                if (_lastKeyDownInfo != null && _lastKeyDownInfo.Key == e.Key &&
                    _lastKeyDownInfo.Modifiers == modifiers &&
                    ( _lastKeyDownInfo.TickCount + 35 ) > Environment.TickCount)
                {
                    // mark the event handled so the base element doesn't process it
                    e.Handled = true;
                    return;
                }
            }

            _isInPageUpDown = isPageKey;
			
            base.OnKeyDown(e);

            _isInPageUpDown = false;

            if (isPageKey)
            {
                if (_lastKeyDownInfo == null)
                    _lastKeyDownInfo = new KeyDownInfo(e.Key, modifiers);
                else
                {
                    _lastKeyDownInfo.Key = e.Key;
                    _lastKeyDownInfo.Modifiers = modifiers;
                    _lastKeyDownInfo.TickCount = Environment.TickCount;
                }
            }
        }

        /// <summary>
        /// Called before the KeyUp event occurs.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            _lastKeyDownInfo = null;

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Called when the element loses mouse capture.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            // this is needed in case the capture was stolen from us.
            if (_fieldDragManager != null)
                _fieldDragManager.OnDragEnd(e, true);
        }

        /// <summary>
        /// Called when the mouse is moved over the element.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // forward any relevant mouse messages to the DragManager
            if (_fieldDragManager != null)
                _fieldDragManager.OnMouseMove(e);
        }

        /// <summary>
        /// Called when the left mouse button from a mouse is released.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // forward any relevant mouse messages to the DragManager
            if (_fieldDragManager != null)
            {
                _fieldDragManager.OnDragEnd(e, false);

                // this will technically fire an event but it shouldn't do any harm
                this.ReleaseMouseCapture();
            }

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Called before the PreviewMouseLeftButtonDown event occurs.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            MouseButtonEventArgs oldArgs = _previewMouseDownArgs;
            _previewMouseDownArgs = e;

            try
            {
                base.OnPreviewMouseLeftButtonDown(e);
            }
            finally
            {
                _previewMouseDownArgs = oldArgs;
            }
        }

        /// <summary>
        /// Called when the <see cref="FrameworkElement.RenderSize"/> property has changed.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo info)
        {
            base.OnRenderSizeChanged(info);

            this._renderVersion++;
            SetValue(RenderVersionPropertyKey, _renderVersion);
        }

        /// <summary>
        /// Called when the value of a dependency property has changed.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

            DependencyProperty prop = e.Property;

            if ( prop == SortRecordsByDataTypeProperty )
            {
                this.BumpSortVersion();
                return;
            }

            if ( prop == DataSourceProperty )
            {
                this.SetValue( DataSourceInternalPropertyKey, e.NewValue );
                return;
            }

            // Using a private property so that we have control over when it's actually set.
            if (prop == DataSourceInternalProperty)
            {
                if (this.IsExporting && false == this.SuppressExportingDataSourceException)
                    throw new InvalidOperationException(GetString("LE_SetDataSourceDuringExport"));
                
                if (null != e.NewValue && this._dataItems != null && this._dataItems.Count > 0
                    && this._dataItems != e.NewValue)
                    throw new InvalidOperationException(GetString("LE_InvalidOperationException_7"));

                FieldLayout defaultFieldLayout = null;
                if (e.OldValue != null)
                {
                    defaultFieldLayout = this.DefaultFieldLayout;
                    if (defaultFieldLayout != null)
                        defaultFieldLayout.IsDefault = false;

                    this._dataSourceHasBeenCleared = true;
                }

                this.ClearUndoHistory();

                // We have to do this after we've cleared the undo stack since clearing the
                // undo stack may need to access the existing field layouts/fields to undo 
                // a previous operation.
                //
                this.FieldLayouts.OnDataSourceChanged();

                // If we auto-size then we should reset the count since now we may need
                // to autosize again.
                _fieldLayoutAutoSizeViewableCount = 0;
                _allRecordsAutoSizeMaxDepth = -1;
                this.ResetAllRecordsAutoSizeMaxDepth();

                InitializeRecordManagerDataSource();

                if ( this._dataSourceHasBeenCleared && this.RecordManager.Unsorted.Count > 0 )
                {
                    DataRecord dataRecord = this.RecordManager.Unsorted[ 0 ];

                    if ( null != dataRecord )
                        dataRecord.FieldLayout.IsDefault = true;

                    // clear out the cached group by area field label style
                    this.BumpGroupByAreaStyleVersion();

                    this._dataSourceHasBeenCleared = false;
                }

                if (null != this.DefaultFieldLayout)
                    this.OnProcessSortCriteria(this.DefaultFieldLayout);

                // If the wrappers used to cast the root list have been cleared then 
                // clear the cache since we don't match our data source.
                // 
                if (this._dataSourceRootChildListWrappers != null &&
                    e.NewValue != this._dataSourceRootChildListWrappers)
                {
                    this._dataSourceRootChildListWrappers = null;
                }

                // Clear the selection if the old data source wasn't null.
                //
                if (null != e.OldValue)
                    this.SelectedItems.InternalClearSelection(true, true, true);
                
                if (null != e.OldValue)
                    this.ClearActiveRecord(true);

                return;
            }

            if ( prop == GroupByAreaLocationProperty )
            {
                this.VerifyGroupByAreaLocation();
                return;
            }

            if (prop == GroupByAreaStyleProperty)
            {
                this.SetGroupByAreaStyle();
                return;
            }

            if (prop == GroupByAreaFieldLabelStyleProperty ||
                prop == GroupByAreaFieldLabelStyleSelectorProperty)
            {
                this.BumpGroupByAreaStyleVersion();
                return;
            }

            if (prop == FieldSettingsProperty)
            {
                // during construction the settings may not have been initialized
                if (null != this._x_FieldSettings)
                    PropertyChangedEventManager.RemoveListener(this._x_FieldSettings, this, String.Empty);

                this._x_FieldSettings = e.NewValue as FieldSettings;

                if (null != this._x_FieldSettings)
                    PropertyChangedEventManager.AddListener(this._x_FieldSettings, this, String.Empty);

                // once the value is explicitly set then just coerce it based on the new value
                if (null == this._x_FieldSettings)
                    this.CoerceValue(FieldSettingsProperty);

                // rebuild any generated styles
                this.InvalidateGeneratedStylesAsync( );
				
                return;
            }

            if (prop == FieldLayoutSettingsProperty)
            {
                // during construction the settings may not have been initialized
                if (null != this._x_FieldLayoutSettings)
                    PropertyChangedEventManager.RemoveListener(this._x_FieldLayoutSettings, this, String.Empty);

                this._x_FieldLayoutSettings = e.NewValue as FieldLayoutSettings;

                if (null != this._x_FieldLayoutSettings)
                    PropertyChangedEventManager.AddListener(this._x_FieldLayoutSettings, this, String.Empty);

                // once the value is explicitly set then just coerce it based on the new value
                if (null == this._x_FieldLayoutSettings)
                    this.CoerceValue(FieldLayoutSettingsProperty);

                // rebuild any generated styles
                this.InvalidateGeneratedStylesAsync( );
				
                return;
            }

            // If the CurrentView property has changed then notify the automation peer so that
            // any clients can act accordingly
            if (e.Property == CurrentViewProperty)
            {
                if (_rootRecordListControl != null)
                {
                    AutomationPeer peer = UIElementAutomationPeer.FromElement(_rootRecordListControl);
                    if (peer != null)
                    {
                        peer.InvalidatePeer();
                        AutomationPeerHelper.InvalidateChildren(peer);
                    }
                }
            }
            else
            {
                if (e.Property == FocusWithinManager.IsFocusWithinProperty)
                {
                    this.OnIsFocusWithinChanged((bool)e.NewValue);
                }

                if (e.Property == Control.LanguageProperty)
                {
                    _defaultConverterCulture = null;

                    // Make the fields re-resolve their converter culture.
                    //
                    if (this.IsInitialized)
                    {
                        foreach (FieldLayout layout in this.FieldLayouts)
                        {
                            if (layout.IsInitialized && layout.IsInitialRecordLoaded)
                            {
                                foreach (Field field in layout.Fields)
                                {
                                    // only force a reload if we're the direct owner of the field.
                                    if (field.Owner == layout)
                                    {
                                        // accessing the resolved culture updates the converter culture
                                        object resolvedCulture = field.ConverterCultureResolved;
                                    }
                                }
                            }
                        }
                    }

                    // for lang changes we need to break our sort key caches
                    FieldLayout fl = this.DefaultFieldLayout;

                    if (fl != null)
                    {
                        this.FieldLayouts.BumpSortVersions();
                        RecordManager.VerifySort();

                        this.InvalidateMeasure();

                        if (this.CurrentPanel != null)
                            this.CurrentPanel.InvalidateMeasure();
                    }
                }
                else if (e.Property == UIElement.VisibilityProperty)
                {
                    // when going from hidden to visible the panel needs to be updated
                    if (this.CurrentPanel != null &&
                        (Visibility)e.OldValue == Visibility.Hidden &&
                        Visibility.Visible == (Visibility)e.NewValue)
                    {
                        this.CurrentPanel.InvalidateMeasure();
                        this.CurrentPanel.InvalidateArrange();
                        this.CurrentPanel.UpdateLayout();
                    }
                }
                else if (e.Property == TemplateProperty &&
                    _invalidateGeneratedStylesPending)
                {
                    // The style may have been metadata only and now that the 
                    // template has been applied we should recreate the styles.
                    this.OnInvalidateGeneratedStyles();
                }
            }
        }
        #endregion //Base class Overrides

        #region DataPresenterBase-level Events

        #region AssigningFieldLayoutToItem

        /// <summary>
        /// Raises the <see cref="AssigningFieldLayoutToItem"/> event.
        /// </summary>
        /// <param name="args">An <see cref="AssigningFieldLayoutToItemEventArgs"/> instance containing event parameters.</param>
		protected virtual void OnAssigningFieldLayoutToItem(AssigningFieldLayoutToItemEventArgs args)
        {
            this.RaiseEventHelper( args );

            if (null != this.AssigningFieldLayoutToItemDirect)
                this.AssigningFieldLayoutToItemDirect(this, args);
        }

        internal void RaiseAssigningFieldLayoutToItem( AssigningFieldLayoutToItemEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.AssigningFieldLayoutToItemEvent;
            args.Source = this;

            this.OnAssigningFieldLayoutToItem(args);
        }

        /// <summary>
        /// Occurs before a FieldLayout is assigned to a loaded data item.
        /// </summary>
		/// <seealso cref="DataPresenterBase.FieldLayouts"/>
		/// <seealso cref="AssigningFieldLayoutToItemEventArgs"/>
        public event EventHandler<AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItem
        {
            add
            {
                base.AddHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value);
            }
            remove
            {
                base.RemoveHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value);
            }
        }

        /// <summary>
        /// Occurs before a FieldLayout is assigned to a loaded data item. This is a non-routed counterpart of the <see cref="AssigningFieldLayoutToItem"/> event.
        /// </summary>
        /// <seealso cref="DataPresenterBase.AssigningFieldLayoutToItem"/>
        /// <seealso cref="AssigningFieldLayoutToItemEventArgs"/>
        public event EventHandler<AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItemDirect;

        #endregion //AssigningFieldLayoutToItem

        #region CellActivated

        /// <summary>
        /// Raises the CellActivated event
        /// </summary>
        /// <param name="args">An CellActivatedEventArgs instance containing event parameters.</param>
        protected virtual void OnCellActivated( CellActivatedEventArgs args )
        {
            this.RaiseEventHelper( args );

            if (null != this.CellActivatedDirect)
                this.CellActivatedDirect(this, args);
        }

        internal void RaiseCellActivated( CellActivatedEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.CellActivatedEvent;
            args.Source = this;

            this.OnCellActivated(args);
        }

        /// <summary>
        /// Occurs after a cell has been activated.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellActivating"/>
        /// <seealso cref="DataPresenterBase.CellDeactivating"/>
        /// <seealso cref="CellActivatedEventArgs"/>
        public event EventHandler<CellActivatedEventArgs> CellActivated
        {
            add
            {
                base.AddHandler( DataPresenterBase.CellActivatedEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.CellActivatedEvent, value );
            }
        }

        /// <summary>
        /// Occurs after a cell has been activated. This is a non-routed counterpart of the <see cref="CellActivated"/> event.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellActivated"/>
        /// <seealso cref="CellActivatedEventArgs"/>
        public event EventHandler<CellActivatedEventArgs> CellActivatedDirect;

        #endregion //CellActivated

        #region CellActivating

        /// <summary>
        /// Raises the CellActivating event
        /// </summary>
        /// <param name="args">An CellActivatingEventArgs instance containing event parameters.</param>
        protected virtual void OnCellActivating( CellActivatingEventArgs args )
        {
            this.RaiseEventHelper( args );

            if (null != this.CellActivatingDirect)
                this.CellActivatingDirect(this, args);
        }

        internal void RaiseCellActivating( CellActivatingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.CellActivatingEvent;
            args.Source = this;

            this.OnCellActivating( args );
        }

        /// <summary>
        /// Occurs before a cell becomes active.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellActivated"/>
        /// <seealso cref="DataPresenterBase.CellDeactivating"/>
        /// <seealso cref="CellActivatingEventArgs"/>
        public event EventHandler<CellActivatingEventArgs> CellActivating
        {
            add
            {
                base.AddHandler( DataPresenterBase.CellActivatingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.CellActivatingEvent, value );
            }
        }

        /// <summary>
        /// Occurs before a cell becomes active. This is a non-routed counterpart of the <see cref="CellActivating"/> event.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellActivating"/>
        /// <seealso cref="CellActivatingEventArgs"/>
        public event EventHandler<CellActivatingEventArgs> CellActivatingDirect;
        #endregion //CellActivating

        #region CellChanged

        /// <summary>
        /// Raises the <see cref="CellChanged"/> event.
        /// </summary>
        /// <param name="args">An <see cref="CellChangedEventArgs"/> instance containing the event parameters.</param>
        protected virtual void OnCellChanged(CellChangedEventArgs args)
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseCellChanged( CellChangedEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.CellChangedEvent;
            args.Source = this;

            this.OnCellChanged(args);
        }

        /// <summary>
        /// Occurs after a cell's value has been changed.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellUpdated"/>
        /// <seealso cref="DataPresenterBase.EditModeEnded"/>
        /// <seealso cref="CellChangedEventArgs"/>
        public event EventHandler<CellChangedEventArgs> CellChanged
        {
            add
            {
                base.AddHandler( DataPresenterBase.CellChangedEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.CellChangedEvent, value );
            }
        }

        #endregion //CellChanged

        #region CellDeactivating

        /// <summary>
        /// Raises the CellDeactivating event
        /// </summary>
        /// <param name="args">An CellDeactivatingEventArgs instance containing event parameters.</param>
        protected virtual void OnCellDeactivating( CellDeactivatingEventArgs args )
        {
            this.RaiseEventHelper( args );

            if (null != this.CellDeactivatingDirect)
                this.CellDeactivatingDirect(this, args);
        }

        internal void RaiseCellDeactivating( CellDeactivatingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.CellDeactivatingEvent;
            args.Source = this;

            this.OnCellDeactivating( args );
        }
        /// <summary>
        /// Occurs before an active cell is deactivated.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellActivated"/>
        /// <seealso cref="CellDeactivatingEventArgs"/>
        public event EventHandler<CellDeactivatingEventArgs> CellDeactivating
        {
            add
            {
                base.AddHandler( DataPresenterBase.CellDeactivatingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.CellDeactivatingEvent, value );
            }
        }

        /// <summary>
        /// Occurs before an active cell is deactivated. This is a non-routed counterpart of the <see cref="CellDeactivating"/> event.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellDeactivating"/>
        /// <seealso cref="CellDeactivatingEventArgs"/>
        public event EventHandler<CellDeactivatingEventArgs> CellDeactivatingDirect;

        #endregion //CellDeactivating

        #region CellsInViewChanged
        /// <summary>
        /// Occurs when the collection of visible cells has changed.
        /// </summary>
        /// <seealso cref="CellsInViewChangedEventArgs"/>
        public event EventHandler<CellsInViewChangedEventArgs> CellsInViewChanged
        {
            add { _cellsInViewChangedEventHandler += value; }
            remove { _cellsInViewChangedEventHandler -= value; }
        }

        internal void RaiseCellsInViewChanged(CellsInViewChangedEventArgs eventArgs)
        {
            if (null != _cellsInViewChangedEventHandler)
                _cellsInViewChangedEventHandler(this, eventArgs);
        }
        #endregion //CellsInViewChanged

        #region CellUpdating

        /// <summary>
        /// Raises the CellUpdating event
        /// </summary>
        /// <param name="args">An CellUpdatingEventArgs instance containing event parameters.</param>
        protected virtual void OnCellUpdating( CellUpdatingEventArgs args )
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseCellUpdating( CellUpdatingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.CellUpdatingEvent;
            args.Source = this;

            this.OnCellUpdating( args );
        }

        /// <summary>
        /// Occurs before a cell's value will be updated.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellUpdated"/>
        /// <seealso cref="CellUpdatingEventArgs"/>
        public event EventHandler<CellUpdatingEventArgs> CellUpdating
        {
            add
            {
                base.AddHandler( DataPresenterBase.CellUpdatingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.CellUpdatingEvent, value );
            }
        }

        #endregion //CellUpdating

        #region CellUpdated

        /// <summary>
        /// Raises the CellUpdated event
        /// </summary>
        /// <param name="args">An CellUpdatedEventArgs instance containing event parameters.</param>
        protected virtual void OnCellUpdated( CellUpdatedEventArgs args )
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseCellUpdated( CellUpdatedEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.CellUpdatedEvent;
            args.Source = this;

            this.OnCellUpdated( args );
        }

        /// <summary>
        /// Occurs after a cell's value has been updated.
        /// </summary>
        /// <seealso cref="DataPresenterBase.CellChanged"/>
        /// <seealso cref="DataPresenterBase.EditModeEnded"/>
        /// <seealso cref="CellUpdatedEventArgs"/>
        public event EventHandler<CellUpdatedEventArgs> CellUpdated
        {
            add
            {
                base.AddHandler( DataPresenterBase.CellUpdatedEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.CellUpdatedEvent, value );
            }
        }
        #endregion // CellUpdated

        #region ClipboardCopying

        /// <summary>
        /// Raises the ClipboardCopying event
        /// </summary>
        /// <param name="args">An ClipboardCopyingEventArgs instance containing event parameters.</param>
        protected virtual void OnClipboardCopying( ClipboardCopyingEventArgs args )
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseClipboardCopying( ClipboardCopyingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.ClipboardCopyingEvent;
            args.Source = this;

            this.OnClipboardCopying( args );
        }

        /// <summary>
        /// Occurs before cell data is copied to the clipboard.
        /// </summary>
        /// <seealso cref="ClipboardCopyingEventArgs"/>
        /// <seealso cref="DataPresenterBase.ClipboardPasting"/>
        public event EventHandler<ClipboardCopyingEventArgs> ClipboardCopying
        {
            add
            {
                base.AddHandler( DataPresenterBase.ClipboardCopyingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.ClipboardCopyingEvent, value );
            }
        }

        #endregion //ClipboardCopying

        #region ClipboardOperationError

        /// <summary>
        /// Raises the ClipboardOperationError event
        /// </summary>
        /// <param name="args">An ClipboardOperationErrorEventArgs instance containing event parameters.</param>
        protected virtual void OnClipboardOperationError( ClipboardOperationErrorEventArgs args )
        {
            this.RaiseEventHelper(args);
        }

        internal void RaiseClipboardOperationError( ClipboardOperationErrorEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.ClipboardOperationErrorEvent;
            args.Source = this;

            this.OnClipboardOperationError(args);
        }

        /// <summary>
        /// Occurs when a clipboard operation has errors.
        /// </summary>
        /// <seealso cref="ClipboardOperationErrorEventArgs"/>
        /// <seealso cref="DataPresenterBase.ClipboardPasting"/>
        /// <seealso cref="DataPresenterBase.ClipboardCopying"/>
        public event EventHandler<ClipboardOperationErrorEventArgs> ClipboardOperationError
        {
            add
            {
                base.AddHandler( DataPresenterBase.ClipboardOperationErrorEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.ClipboardOperationErrorEvent, value );
            }
        }

        #endregion //ClipboardOperationError

        #region ClipboardPasting

        /// <summary>
        /// Raises the ClipboardPasting event
        /// </summary>
        /// <param name="args">An ClipboardPastingEventArgs instance containing event parameters.</param>
        protected virtual void OnClipboardPasting( ClipboardPastingEventArgs args )
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseClipboardPasting( ClipboardPastingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.ClipboardPastingEvent;
            args.Source = this;

            this.OnClipboardPasting( args );
        }

        /// <summary>
        /// Occurs before clipboard data is pasted into cells.
        /// </summary>
        /// <seealso cref="ClipboardPastingEventArgs"/>
        /// <seealso cref="DataPresenterBase.ClipboardCopying"/>
        public event EventHandler<ClipboardPastingEventArgs> ClipboardPasting
        {
            add
            {
                base.AddHandler( DataPresenterBase.ClipboardPastingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.ClipboardPastingEvent, value );
            }
        }

        #endregion //ClipboardPasting

        #region CustomFilterSelectionControlOpening

        /// <summary>
        /// Raises the CustomFilterSelectionControlOpening event.
        /// </summary>
        /// <param name="args">An <see cref="CustomFilterSelectionControlOpeningEventArgs"/> instance containing event parameters.</param>
        protected virtual void OnCustomFilterSelectionControlOpening(CustomFilterSelectionControlOpeningEventArgs args)
        {
            this.RaiseEventHelper(args);
        }

        internal void RaiseCustomFilterSelectionControlOpening(CustomFilterSelectionControlOpeningEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CustomFilterSelectionControlOpeningEvent;
            args.Source = this;

            this.OnCustomFilterSelectionControlOpening(args);
        }

        /// <summary>
        /// Occurs before a filter dropdown's custom filter user interface control is displayed.
        /// </summary>
        /// <seealso cref="CustomFilterSelectionControlOpeningEventArgs"/>
        public event EventHandler<CustomFilterSelectionControlOpeningEventArgs> CustomFilterSelectionControlOpening
        {
            add
            {
                base.AddHandler(DataPresenterBase.CustomFilterSelectionControlOpeningEvent, value);
            }
            remove
            {
                base.RemoveHandler(DataPresenterBase.CustomFilterSelectionControlOpeningEvent, value);
            }
        }

        #endregion //CustomFilterSelectionControlOpening

        #region DataError

        /// <summary>
        /// Raises the DataError event
        /// </summary>
        /// <param name="args">An DataErrorEventArgs instance containing event parameters.</param>
        protected virtual void OnDataError( DataErrorEventArgs args )
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseDataError( DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message )
        {
            this.RaiseDataError( record, field, exception, operation, message, false );
        }

        internal void RaiseDataError(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message, bool defaultCancelValue)
        {
            DataErrorInfo info = new DataErrorInfo(record, field, exception, operation, message);

            this.RaiseDataError(info, defaultCancelValue);
        }

        internal void RaiseDataError( DataErrorInfo info )
        {
            this.RaiseDataError(info, false);
        }

        internal void RaiseDataError(DataErrorInfo info, bool defaultCancelValue)
        {
            DataErrorEventArgs args = new DataErrorEventArgs(info);
            args.Cancel = defaultCancelValue;
            args.RoutedEvent = DataPresenterBase.DataErrorEvent;
            args.Source = this;

            this.OnDataError( args );

            if (args.Cancel)
                return;

            this.DisplayDataError(args.Message, GetString("DataErrorMessageTitle"), MessageBoxButton.OK, MessageBoxImage.Asterisk, true);
        }

        /// <summary>
        /// Displays the error message.
        /// </summary>
        private void DisplayDataError(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException)
        {
            // Showing the message box may fail (e.g. while dispatcher processing is suspended)
            // so in that case try again asynchronously.
            //
            try
            {
                Utilities.ShowMessageBox(this, message, title, buttons, image);
            }
            catch (Exception)
            {
                if (processAsyncOnException && !this.Dispatcher.HasShutdownStarted)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new DataErrorMessageDelegate(DisplayDataError), message, title, buttons, image, false);
                }
            }
        }

        /// <summary>
        /// Occurs when an operation encounters an error.
        /// </summary>
        /// <seealso cref="DataPresenterBase.DataValueChanged"/>
        /// <seealso cref="DataErrorEventArgs"/>
        public event EventHandler<DataErrorEventArgs> DataError
        {
            add
            {
                base.AddHandler( DataPresenterBase.DataErrorEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.DataErrorEvent, value );
            }
        }

        #endregion //DataError

        #region DataValueChanged

        /// <summary>
        /// Raises the DataValueChanged event.
        /// </summary>
        /// <param name="args">A <see cref="DataValueChangedEventArgs"/> instance containing the event parameters.</param>
        protected virtual void OnDataValueChanged(DataValueChangedEventArgs args)
        {
            this.RaiseEventHelper( args );

            if (null != this.DataValueChangedDirect)
                this.DataValueChangedDirect(this, args);
        }

        internal void RaiseDataValueChanged(DataValueChangedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.DataValueChangedEvent;
            args.Source = this;

            this.OnDataValueChanged(args);
        }

        /// <summary>
        /// Occurs after the value in a cell that belongs to a data record has been changed.
        /// </summary>
        /// <seealso cref="DataPresenterBase.DataValueChangedDirect"/>
        /// <seealso cref="DataValueChangedEventArgs"/>
        public event EventHandler<DataValueChangedEventArgs> DataValueChanged
        {
            add
            {
                base.AddHandler(DataPresenterBase.DataValueChangedEvent, value);
            }
            remove
            {
                base.RemoveHandler(DataPresenterBase.DataValueChangedEvent, value);
            }
        }

        /// <summary>
        /// Occurs after the value in a cell that belongs to a data record has been changed. This is a non-routed counterpart of the <see cref="DataValueChanged"/> event.
        /// </summary>
        /// <seealso cref="DataPresenterBase.DataValueChanged"/>
        /// <seealso cref="DataValueChangedEventArgs"/>
        public event EventHandler<DataValueChangedEventArgs> DataValueChangedDirect;

        #endregion //DataValueChanged

        #region EditModeEnded

        /// <summary>
        /// Raises the EditModeEnded event.
        /// </summary>
        /// <param name="args">A <see cref="EditModeEndedEventArgs"/> event instance containing event parameters.</param>
        protected virtual void OnEditModeEnded(EditModeEndedEventArgs args)
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseEditModeEnded( EditModeEndedEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.EditModeEndedEvent;
            args.Source = this;

            this.OnEditModeEnded(args);
        }

        /// <summary>
        /// Occurs when the active cell ends edit mode.
        /// </summary>
        /// <seealso cref="DataPresenterBase.EditModeStarted"/>
        /// <seealso cref="EditModeEndedEventArgs"/>
        public event EventHandler<EditModeEndedEventArgs> EditModeEnded
        {
            add
            {
                base.AddHandler( DataPresenterBase.EditModeEndedEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.EditModeEndedEvent, value );
            }
        }

        #endregion //EditModeEnded

        #region EditModeEnding

        /// <summary>
        /// Raises the EditModeEnding event.
        /// </summary>
        /// <param name="args">A <see cref="EditModeEndingEventArgs"/> event instance containing event parameters.</param>
        protected virtual void OnEditModeEnding(EditModeEndingEventArgs args)
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseEditModeEnding( EditModeEndingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.EditModeEndingEvent;
            args.Source = this;

            this.OnEditModeEnding(args);
        }

        /// <summary>
        /// Occurs before the active cell ends edit mode.
        /// </summary>
        /// <seealso cref="DataPresenterBase.EditModeStarting"/>
        /// <seealso cref="EditModeEndingEventArgs"/>
        /// <seealso cref="DataPresenterBase.EditModeStarted"/>
        /// <seealso cref="DataPresenterBase.EditModeEnded"/>
        public event EventHandler<EditModeEndingEventArgs> EditModeEnding
        {
            add
            {
                base.AddHandler( DataPresenterBase.EditModeEndingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.EditModeEndingEvent, value );
            }
        }

        #endregion //EditModeEnding

        #region EditModeStarted

        /// <summary>
        /// Raises the EditModeStarted event.
        /// </summary>
        /// <param name="args">A <see cref="EditModeStartedEventArgs"/> event instance containing event parameters.</param>
        protected virtual void OnEditModeStarted(EditModeStartedEventArgs args)
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseEditModeStarted( EditModeStartedEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.EditModeStartedEvent;
            args.Source = this;

            this.OnEditModeStarted(args);
        }

        /// <summary>
        /// Occurs after edit mode is turned on for the active cell.
        /// </summary>
        /// <seealso cref="DataPresenterBase.EditModeEnding"/>
        /// <seealso cref="EditModeStartedEventArgs"/>
        /// <seealso cref="DataPresenterBase.EditModeStarting"/>
        /// <seealso cref="DataPresenterBase.EditModeEnded"/>
        public event EventHandler<EditModeStartedEventArgs> EditModeStarted
        {
            add
            {
                base.AddHandler( DataPresenterBase.EditModeStartedEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.EditModeStartedEvent, value );
            }
        }

        #endregion //EditModeStarted

        #region EditModeStarting

        /// <summary>
        /// Raises the EditModeStarting event.
        /// </summary>
        /// <param name="args">A <see cref="EditModeStartingEventArgs"/> event instance containing event parameters.</param>
        protected virtual void OnEditModeStarting(EditModeStartingEventArgs args)
        {
            this.RaiseEventHelper( args );
        }

        internal void RaiseEditModeStarting( EditModeStartingEventArgs args )
        {
            args.RoutedEvent = DataPresenterBase.EditModeStartingEvent;
            args.Source = this;

            this.OnEditModeStarting(args);
        }

        /// <summary>
        /// Occurs before edit mode is turned on for the active cell.
        /// </summary>
        /// <seealso cref="DataPresenterBase.EditModeEnding"/>
        /// <seealso cref="EditModeStartingEventArgs"/>
        /// <seealso cref="DataPresenterBase.EditModeStarted"/>
        /// <seealso cref="DataPresenterBase.EditModeEnded"/>
        public event EventHandler<EditModeStartingEventArgs> EditModeStarting
        {
            add
            {
                base.AddHandler( DataPresenterBase.EditModeStartingEvent, value );
            }
            remove
            {
                base.RemoveHandler( DataPresenterBase.EditModeStartingEvent, value );
            }
        }

        #endregion //EditModeStarting

        #region EditModeValidationError

        /// <summary>
        /// Raises the EditModeValidationError event.
        /// </summary>
        /// <param name="args">A <see cref="EditModeValidationErrorEventArgs"/> event instance containing event parameters.</param>
        protected virtual void OnEditModeValidationError(EditModeValidationErrorEventArgs args)
        {
            this.RaiseEventHelper( args );
        }

        #endregion //EditModeValidationError

        #endregion //DataPresenterBase-level Events
    }
}
