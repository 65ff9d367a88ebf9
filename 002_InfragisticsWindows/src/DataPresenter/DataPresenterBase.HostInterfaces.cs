using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Markup;

using Infragistics.Shared;

using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Internal;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Controls;


using System.Windows.Automation;
using System.Windows.Automation.Peers;

using System.Windows.Media;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

using System.Xml.Xsl;
using System.Drawing.Imaging;
using System.Drawing.Printing;



namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
	/// Abstract control to provide base class for XamDataGrid and XamDataTree.
	/// </summary>
	public abstract partial class DataPresenterBase : Infragistics.Windows.Controls.IGControlBase,
		IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo
        , IAutoResizeHost
        , IWeakEventListener
        , IEmbeddedVisualPaginatorFactory
	{
        #region Methods

		#region Private Methods

		private void VerifyGroupByAreaLocation()
		{
			ViewBase view = this.CurrentViewInternal;

			if (null != _contentSiteGrid && view != null)
			{
				bool noGroupByArea = !view.IsGroupBySupported || this.GroupByAreaLocation == GroupByAreaLocation.None;
				GroupByAreaBase groupByArea = noGroupByArea ? null : this.GetGroupByAreaResolved(this.IsInitialized);
				UIElement[] children = new UIElement[_contentSiteGrid.Children.Count];
				_contentSiteGrid.Children.CopyTo(children, 0);
				bool groupByAreaFoundAndReused = false;

				foreach (UIElement child in children)
				{
					GroupByAreaBase groupByArea2 = child as GroupByAreaBase;
					if (groupByArea2 != null)
					{
						if (groupByArea2 == groupByArea && !noGroupByArea)
						{
							groupByAreaFoundAndReused = true;
						}
						else
						{
							_contentSiteGrid.Children.Remove(groupByArea2);

							if (null == groupByArea2.Parent)
								this.InternalAddLogicalChild(groupByArea2);
						}
					}
				}

				if (noGroupByArea == false)
				{
					if (groupByArea == null)
						return;

					int groupByAreaRow = 0;
					int dataRow = 1;

					this.GetGroupByAndDataAreaRows(ref groupByAreaRow, ref dataRow);

					// We should not call AddLogicalChild unless we are in the OnApplyTemplate.
					// The Parent property will only allow it to be changed when the new parent
					// is the template parent. And since we are not removing the element from
					// the visual parent, then it should avoid having to call AddLogicalChild in
					// the first place which allows us to avoid some of the other side-effects
					// associated with OnVisualParentChanged.
					//
					if (!groupByAreaFoundAndReused &&
						VisualTreeHelper.GetParent(groupByArea) == null)
					{
						// If the groupbyarea is a child of another element, simply remove it,
						// otherwise use non-virtualizing apis to remove the groupbyarea if it 
						// is parented by this presenter to prevent the OnLogicalParentChanged
						// on the GroupByArea from being invoked and it trying to restore its
						// focus after it was only moved to the Template.
						//
						if (groupByArea.Parent == this)
							this.InternalRemoveLogicalChild(groupByArea);

						_contentSiteGrid.Children.Add(groupByArea);
					}

					if (this.GroupByAreaLocation == GroupByAreaLocation.AboveDataArea)
					{
						this._contentSiteGrid.RowDefinitions[0].Height = GridLength.Auto;
						this._contentSiteGrid.RowDefinitions[1].Height = new GridLength(1.0, GridUnitType.Star);
					}
					else
					{
						this._contentSiteGrid.RowDefinitions[0].Height = new GridLength(1.0, GridUnitType.Star);
						this._contentSiteGrid.RowDefinitions[1].Height = GridLength.Auto;
					}

					if (_contentSiteGrid.Children.Contains(groupByArea) && groupByArea != null)
					{
						Grid.SetRow(groupByArea, groupByAreaRow);
					}

					if (null != _dataAreaGrid)
						Grid.SetRow(_dataAreaGrid, dataRow);
				}
			}
		}

		#region WireDataSourceRootList

		private void WireDataSourceRootList(IEnumerable rootList)
		{
			if (_dataSourceRootList == rootList)
				return;

			UnwireDataSourceRootList();
			_dataSourceRootList = rootList;

			if (_dataSourceRootListChangeListener == null)
				_dataSourceRootListChangeListener = new DataSourceRootListChangeListener(this);

			var notifyCollectionChanged = _dataSourceRootList as System.Collections.Specialized.INotifyCollectionChanged;

			if (notifyCollectionChanged != null)
				System.Collections.Specialized.CollectionChangedEventManager.AddListener(notifyCollectionChanged, _dataSourceRootListChangeListener);

			var bindingList = _dataSourceRootList as System.ComponentModel.IBindingList;
			if (bindingList != null)
				Infragistics.Windows.Helpers.BindingListChangedEventManager.AddListener(bindingList, _dataSourceRootListChangeListener);
		}
		#endregion //WireDataSourceRootList	
    
		#endregion // Private Methods

        #endregion // Methods

        #region Event Handlers

        #region IAutoResizeHost.PerformAutoSize
        bool IAutoResizeHost.PerformAutoSize(FrameworkElement resizableItem, bool resizeInXAxis)
        {
            IResizableElement resizableElement = resizableItem as IResizableElement;
            Field resizableField = null != resizableElement ? resizableElement.ResizeContext as Field : null;
            FieldLayout fl = null != resizableField ? resizableField.Owner : null;

            if (null == resizableField || null == fl)
                return false;

            // Ignore inappropriate resizer checks.
            //
            if (resizeInXAxis ? fl.IsHorizontal : !fl.IsHorizontal)
                return false;

            FieldAutoSizeOptions autoSizeOptions = resizableField.AutoSizeOptionsResolved;

            if (FieldAutoSizeOptions.None == autoSizeOptions)
                return false;

            VirtualizingDataRecordCellPanel panel = Utilities.GetAncestorFromType(resizableItem, typeof(VirtualizingDataRecordCellPanel), true) as VirtualizingDataRecordCellPanel;

            if (panel == null)
                return false;

            RecordManager rm = GridUtilities.GetFieldRecordManager(resizableItem, resizableField, false);

            if (rm == null)
                return false;

            bool isLabel = resizableItem is LabelPresenter;

            IList<FieldLayoutItemBase> layoutItems = this.GetAllResizableFieldItems(panel, resizableField, isLabel, resizeInXAxis, true);

            if (null == layoutItems || 0 == layoutItems.Count)
                return false;

            Dictionary<Field, AutoSizeFieldSettings> fields = new Dictionary<Field, AutoSizeFieldSettings>();
            bool useCellPresenters = resizableField.Owner.UseCellPresenters;

            foreach (FieldLayoutItemBase fieldLayoutItem in layoutItems)
            {
                Field field = fieldLayoutItem.Field;
                FieldAutoSizeOptions fieldOptions = field.AutoSizeOptionsResolved;

                if (useCellPresenters)
                {
                    if (fieldLayoutItem.IsLabel)
                        fieldOptions &= FieldAutoSizeOptions.Label;
                    else
                        fieldOptions &= ~FieldAutoSizeOptions.Label;
                }

                AutoSizeFieldSettings fieldSettings;

                if (!fields.TryGetValue(field, out fieldSettings))
                {
                    fieldSettings = new AutoSizeFieldSettings(fieldOptions, field.AutoSizeScopeResolved);
                }
                else
                {
                    fieldSettings.Options |= fieldOptions;
                }

                fields[fieldLayoutItem.Field] = fieldSettings;
            }

            AutoSizeFieldHelper fieldAutoSizeHelper = new AutoSizeFieldHelper(fields, resizableField.Owner);

            // Calculate nested record count.
            //
            int nestedDepth = AutoSizeFieldHelper.GetNestingDepth(rm);

            AutoSizeCalculationFlags calculationFlags = AutoSizeCalculationFlags.RecalculateRecords;

            if ((fieldAutoSizeHelper.ExitEditModeIfNeeded() &&
                fieldAutoSizeHelper.Calculate(this.Records, nestedDepth, calculationFlags, null)) == false)
            {
                return true;
            }

            CalcSizeLayoutContainer calcSizeLayoutContainer = (CalcSizeLayoutContainer)CalcSizeLayoutContainer.Instance;
            FieldGridBagLayoutManager layoutManager = panel.GetResizeLayoutManager();
            Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, Size> preferredSizes = fieldAutoSizeHelper.GetPreferredSizes(layoutManager, layoutItems);

            // Nothing to do
            //
            if (preferredSizes.Count == 0)
                return false;

            Rect containerBounds = new Rect(panel.LayoutManagerSize);
            Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> widthChanged;
            Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> heightChanged;
            Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, Size> adjustedSizes = layoutManager.PerformAutoSize(calcSizeLayoutContainer, containerBounds, preferredSizes, fl.IsGridBagAutoFitWidth, fl.IsGridBagAutoFitHeight, out widthChanged, out heightChanged);

            this._initialResizeIsPending = false;

            if (layoutManager.ResizeItems(adjustedSizes, resizeInXAxis, null, true, ItemSizeType.AutoSized, resizeInXAxis ? widthChanged : heightChanged))
                return true;
         
            return false;
        }

        #endregion // IAutoResizeHost.PerformAutoSize

        #region IResizeHost

        void IResizeHost.AddResizerBar(FrameworkElement resizerBar)
        {
            this.AddVisualChild(resizerBar);
        }

        ResizeController IResizeHost.Controller
        {
            get
            {
                if (null == this._resizeController)
                {
                    this._resizeController = new ResizeController(this);
					this.InitializeSpacingOnResizeController();
                }

                return this._resizeController;
            }
        }

        bool IResizeHost.CanResize(FrameworkElement resizableItem, bool resizeInXAxis)
        {
            if (resizableItem == null)
                return false;

            ViewBase view = this.CurrentViewInternal;

            if (view == null)
                return false;

            // Check for element implementing IResizableElement. DataView
            // will check for some criterias for its pseudo fields and either
            // implement or not accordingly.
            //
            IResizableElement resizableElement = resizableItem as IResizableElement;

            if (null == resizableElement)
                return false;

			// Single Record Presenter
			// Took the code from the CardView.CanResizeCore and moved it here.
			// 
			if ( this.CurrentViewInternal is CardView && resizableItem is CardViewCard )
			{
				if ( ((CardViewCard)resizableItem).IsCollapsed )
					return false;

				var viewSettings = ((CardView)this.CurrentViewInternal).ViewSettings;

				if ( resizeInXAxis )
					return viewSettings.AllowCardWidthResizing;
				else
					return viewSettings.AllowCardHeightResizing;
			}

			// Row Layout Functionality
			// CanResize needs to return false for label presenters in the group by field
			// chooser. Also because they are pseudo label presenters, we can't check the
			// field's resize settings for label presenters.
			//
			LabelPresenter resizableItemAsLabelPresenter = resizableItem as LabelPresenter;

			if ( null != resizableItemAsLabelPresenter )
				if ( resizableItemAsLabelPresenter.IsInGroupByArea || resizableItemAsLabelPresenter.IsInFieldChooser )
					return false;

            Field resizableField = resizableElement.ResizeContext as Field;

            if (null == resizableField || null == resizableField.Owner)
                return false;

			// Since the OuterDataSource is used to prevent expandable fields
			// from being displayed we should also prevent them from being resized.
			//
			if (resizableField.IsExpandableResolved)
				return false;

            FieldLayout fl = resizableField.Owner;

            if (resizeInXAxis ? fl.IsHorizontal : !fl.IsHorizontal)
            {
                // Ignore inappropriate resizers
                //
                if (null != resizableItemAsLabelPresenter)
                    return false;

                if (false == view.IsLogicalFieldHeightResizingAllowed)
                    return false;

                switch (fl.DataRecordSizingModeResolved)
                {
                    case DataRecordSizingMode.IndividuallySizable:
                    case DataRecordSizingMode.SizedToContentAndIndividuallySizable:
                    case DataRecordSizingMode.SizableSynchronized:
                        return true;
                    case DataRecordSizingMode.SizedToContentAndFixed:
                    default:
                        return false;
                }
            }
            else
            {
                if (false == view.IsLogicalFieldWidthResizingAllowed)
                    return false;

                if (false == resizableField.AllowResizeResolved)
                    return false;
                
                if (resizeInXAxis && fl.IsAutoFitWidth ||
                    !resizeInXAxis && fl.IsAutoFitHeight)
                {
                    FrameworkElement resizeArea = ((IResizeHost)this).GetResizeAreaForItem(resizableItem);
                    ResizeConstraints constraints = new ResizeConstraints(null, resizeArea, resizeInXAxis);

                    ((IResizeHost)this).InitializeResizeConstraints(resizeArea, resizableItem, constraints);

                    if (constraints.MinExtent == constraints.MaxExtent)
                        return false;
                }
            }

            return true;
        }

        FrameworkElement IResizeHost.GetResizeAreaForItem(FrameworkElement resizableItem)
        {
            return this;
        }

        Cursor IResizeHost.GetResizeCursor(FrameworkElement resizableItem, bool resizeInXAxis, Cursor cursor)
        {
            return cursor;
        }

        void IResizeHost.InitializeResizeConstraints(FrameworkElement resizeArea, FrameworkElement resizableItem, ResizeConstraints constraints)
        {
            this._initialResizeIsPending = true;
            constraints.ResizeWhileDragging = false;

			// Single Record Presenter
			// Set up the constraints for Card resizing.
			//
			if ( resizableItem is CardViewCard )
			{
				CardViewPanel cardViewPanel = this.CurrentPanel as CardViewPanel;
				if ( null == cardViewPanel )
					return;

				ScrollContentPresenter scp = Utilities.GetAncestorFromType(
					resizableItem, typeof( ScrollContentPresenter ), true ) as ScrollContentPresenter;


				CardViewSettings cvs = cardViewPanel.ViewSettings;

				Point pt = resizableItem.TranslatePoint( new Point( 0, 0 ), cardViewPanel );

				double defaultMinLen = 50;

				if ( constraints.ResizeInXAxis )
				{
					double minLen = double.IsNaN( resizableItem.DesiredSize.Width ) ? defaultMinLen : Math.Min( defaultMinLen, resizableItem.DesiredSize.Width );
					constraints.MinExtent = Math.Max( minLen, resizableItem.MinWidth );

					double maxLen = null != scp ? scp.ActualWidth : cardViewPanel.ActualWidth;

					constraints.MaxExtent = maxLen - ( cvs.Padding.Left + cvs.Padding.Right + pt.X ) - 4;
				}
				else
				{
					double minLen = double.IsNaN( resizableItem.DesiredSize.Height ) ? defaultMinLen : Math.Min( defaultMinLen, resizableItem.DesiredSize.Height );
					constraints.MinExtent = Math.Max( minLen, resizableItem.MinHeight );

					double maxLen = null != scp ? scp.ActualHeight : cardViewPanel.ActualHeight;

					constraints.MaxExtent = maxLen - ( cvs.Padding.Top + cvs.Padding.Bottom + pt.Y ) - 4;
				}

				return;
			}

            ResizingMode possibleResizingMode = ResizingMode.Default;

            if (resizableItem is IResizableElement)
            {
                Field field = ((IResizableElement)resizableItem).ResizeContext as Field;
                FieldLayout fl = null != field ? field.Owner : null;

                if (null != field && null != fl)
                {
                    possibleResizingMode = fl.ResizingModeResolved;

                    VirtualizingDataRecordCellPanel panel = Utilities.GetAncestorFromType(resizableItem, typeof(VirtualizingDataRecordCellPanel), true) as VirtualizingDataRecordCellPanel;

                    if (null != panel)
                    {
                        FieldGridBagLayoutManager layoutManager = panel.GetResizeLayoutManager();
                        bool isLabel = resizableItem is LabelPresenter;
                        FieldLayoutItemBase item = layoutManager.GetLayoutItem(field, isLabel);

                        if (item != null)
                        {
                            IList<FieldLayoutItemBase> layoutItems = this.GetAllResizableFieldItems(panel, field, isLabel, constraints.ResizeInXAxis, false);
                            Rect containerBounds = new Rect(panel.LayoutManagerSize);
                            double min, max, minPerp, maxPerp;

                            layoutManager.GetResizeRange(CalcSizeLayoutContainer.Instance, containerBounds, item, out min, out max, out minPerp, out maxPerp, fl.IsGridBagAutoFitWidth, fl.IsGridBagAutoFitHeight, FieldGridBagLayoutManager.ConvertLayoutItems(layoutItems));

                            if (constraints.ResizeInXAxis)
                            {
                                constraints.MinExtent = Math.Min(resizableItem.ActualWidth - min, resizableItem.ActualWidth);
                                constraints.MaxExtent = Math.Max(resizableItem.ActualWidth + max, resizableItem.ActualWidth);
                            }
                            else
                            {
                                constraints.MinExtent = Math.Min(resizableItem.ActualHeight - minPerp, resizableItem.ActualHeight);
                                constraints.MaxExtent = Math.Max(resizableItem.ActualHeight + maxPerp, resizableItem.ActualHeight);
                            }
                        }
                    }
                }
            }

            switch (possibleResizingMode)
            {
                case ResizingMode.Deferred:
                    constraints.ResizeWhileDragging = false;
                    break;
                case ResizingMode.Immediate:
                    constraints.ResizeWhileDragging = true;
                    break;
            }
        }

        FrameworkElement IResizeHost.RootElement
        {
            get { return this; }
        }

        void IResizeHost.RemoveResizerBar(FrameworkElement resizerBar)
        {
            this.RemoveVisualChild(resizerBar);
        }

        void IResizeHost.Resize(FrameworkElement resizableItem, bool resizeInXAxis, double delta)
        {
            if (resizableItem == null || 0 == delta)
                return;

            IResizableElement resizableElement = resizableItem as IResizableElement;

            if (null == resizableElement)
                return;

			// Single Record Presenter
			// 
			if ( resizableItem is CardViewCard )
			{
				CardView cardView = this.CurrentViewInternal as CardView;
				if ( null != cardView )
				{
					if ( resizeInXAxis )
						cardView.ViewSettings.CardWidth = resizableItem.ActualWidth + delta;
					else
						cardView.ViewSettings.CardHeight = resizableItem.ActualHeight + delta;
				}
				return;
			}

            Field resizableField = resizableElement.ResizeContext as Field;

            if (null == resizableField || null == resizableField.Owner)
                return;

            FieldLayout fieldLayout = resizableField.Owner;

            bool isLabel = resizableItem is LabelPresenter;
            bool resizingFieldSize = resizeInXAxis ? fieldLayout.IsHorizontal : !fieldLayout.IsHorizontal;

            VirtualizingDataRecordCellPanel panel = Utilities.GetAncestorFromType(resizableItem, typeof(VirtualizingDataRecordCellPanel), true) as VirtualizingDataRecordCellPanel;

            if (panel == null)
                return;

            FieldGridBagLayoutManager layoutManager = panel.GetResizeLayoutManager();
            FieldLayoutItemBase item = layoutManager.GetLayoutItem(resizableField, isLabel);

			// Row Layout Functionality
			// In cases of Field case we need to make sure that when we resize a particular Field in a
			// fixed field setup, the resize applies to the field within the fixed field where the field
			// label or cell presenter was, as opposed to applying to the field wholey. This would cause
			// misalignments because with the initial item, there would be fields for that field id in both
			// the fixed and unfixed areas.
			//
			Record associatedRecord = null;

            if ( item != null )
            {
				Rect containerBounds = new Rect( panel.LayoutManagerSize );

				// If it's a cell and resizing along the y axis (records are stacked down the y axis)
				// then determine if the record uses a uniform height approach, and if not,
				// then the use its layout manager
				//
                // Use the value from the item's layout manager, not its field since they can be different
                if ( false == isLabel && resizingFieldSize && GridUtilities.IsVariableHeightRecordMode( item.RecordSizingMode ) )
				{
					// Row Layout Functionality
					// See the previous comment.
					//
					CellValuePresenter cvp = resizableItem as CellValuePresenter ?? Utilities.GetDescendantFromType(resizableItem, typeof(CellValuePresenter), true) as CellValuePresenter;

					// This should never happen
					//
					if ( null == cvp )
						return;

					// Row Layout Functionality
					// Record is no longer resize context of the cell value presenter because multiple
					// cv presenters can be paired with the same Cell.
					//
					Record record = cvp.Record;

					layoutManager = record.GetLayoutManager( true );

					item = layoutManager.GetLayoutItem(resizableField, isLabel);

					// This shouldn't happen.
					//
					if (null == item)
						return;

					// Row Layout Functionality
					// If resizing the height on the row of cells and the record uses one height, then
					// apply the resize to the corresponding field in the fixed area as well.
					//
					associatedRecord = record;

					layoutManager.InitializePanelReference( panel );
					panel.InitializeCachedDimensions( );
                    
                    // Invalidate the layout before calling LayoutContainer so that the field layout element sizes used to load the field element
                    // locations are up-to-date. 
                    ((Infragistics.Controls.Layouts.Primitives.LayoutManagerBase)layoutManager).InvalidateLayout();

					((Infragistics.Controls.Layouts.Primitives.LayoutManagerBase)layoutManager).LayoutContainer(CalcSizeLayoutContainer.Instance, containerBounds);
                }

				IList<FieldLayoutItemBase> layoutItems = this.GetAllResizableFieldItems( panel, resizableField, isLabel, resizeInXAxis, false );

				Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> widthChanged;
				Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, bool> heightChanged;
				Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, Size> result = layoutManager.ResizeItem( CalcSizeLayoutContainer.Instance, containerBounds, item, resizeInXAxis ? delta : 0, resizeInXAxis ? 0 : delta, fieldLayout.IsGridBagAutoFitWidth, fieldLayout.IsGridBagAutoFitHeight,
					FieldGridBagLayoutManager.ConvertLayoutItems( layoutItems ), out widthChanged, out heightChanged );

				bool isInitial = this._initialResizeIsPending;
				this._initialResizeIsPending = false;

                // Use the value from the item's layout manager, not its field since they can be different
                if ( false == isLabel && resizingFieldSize && GridUtilities.IsVariableHeightRecordMode( item.RecordSizingMode ) )
				{
					panel.ReleaseCachedDimensions( );
					layoutManager.InitializePanelReference( null );
                }

                // Row Layout Functionality
				// If the associated record is not null, then resize the corresponding items for that
				// Field in the fixed field.
				//
				// Pass in the bool flag indicating whether the resizing is the initial resizing operation.
				//
				// ------------------------------------------------------------------------------------------
				layoutManager.ResizeItems( result, resizeInXAxis, associatedRecord, isInitial, ItemSizeType.AllSizes, resizeInXAxis ? widthChanged : heightChanged );
				// ------------------------------------------------------------------------------------------
			}
        }

        #endregion // IResizeHost

        #region ISelectionHost

        FrameworkElement ISelectionHost.RootElement
        {
            get { return this; }
        }

        bool ISelectionHost.ActivateItem(ISelectableItem item, bool preventScrollItemIntoView)
        {
			// Optimizations
			// 
			this._bypassScrollIntoView = preventScrollItemIntoView;

			// Optimizations
			// Only update _itemPendingScrollItemIntoView if the passed in item is different from the one
			// pending to be scrolled into view.
			//
			if ( item != this._itemPendingScrollItemIntoView )
				this._itemPendingScrollItemIntoView = this._bypassScrollIntoView ? item : null;

			try
			{
				Cell cell = item as Cell;

				if (cell != null)
				{
					if (cell.DataPresenter != this)
						return false;

					if (cell.Record != this.ActiveRecord)
					{
						this.ActiveRecord = cell.Record;
					}

					// If the cell's record is active, activate the cell
					//
					if (cell.Record == this.ActiveRecord)
						this.ActiveCell = cell;

					return this.ActiveCell == cell;
				}

				Record record = item as Record;

				if (record != null)
				{
					if (record.DataPresenter != this)
						return false;

					this.ActiveRecord = record;
					return this.ActiveRecord == record;
				}

				// Column Chooser
				// Added a way to bring a particular field or an item on the FieldLayout into view.
				//
				Field field = item as Field;
				if ( null != field )
				{
					this.BringFieldIntoView( field );
					return true;
				}
			}
			finally
			{
				this._bypassScrollIntoView = false;
			}

            return false;
        }

        void ISelectionHost.ClearSnapshot()
        {
            this.SelectionSnapshot.SetCells(null);
			this.SelectionSnapshot.SetFields( null );
            this.SelectionSnapshot.SetRecords(null);
        }

		// Use the same core method for both deselecting and selecting cells. That ensures that we behave the same both
		// when selecting and deselecting.
		// 
		bool ISelectionHost.DeselectItem( ISelectableItem item )
		{
			return this.InternalSelectItem( item, false, false );
		}

		bool ISelectionHost.DeselectRange( ISelectableItem item )
		{
			return this.InternalSelectRange( item, false, false );
		}

        void ISelectionHost.DoAutoScrollHorizontal(ISelectableItem item, ScrollDirection direction, ScrollSpeed speed)
        {
            IScrollInfo scrollInfo = this.CurrentPanel as IScrollInfo;

            if (null == scrollInfo)
                return;

            ViewBase view = this.CurrentViewInternal;

            if (false == view.HasLogicalOrientation)
                return;

            double offset;
			if ( view.LogicalOrientation == Orientation.Vertical )
			{
				offset = this.CalculateScrollOffsetFactorInPixels( speed, scrollInfo.ViewportWidth );
			}
			else
				offset = this.CalculateScrollOffsetFactorInRecords( speed, scrollInfo.ViewportWidth );

			if ( direction != ScrollDirection.Increment )
				offset *= -1;

            scrollInfo.SetHorizontalOffset(Math.Max(Math.Min(scrollInfo.HorizontalOffset + offset, scrollInfo.ExtentWidth - scrollInfo.ViewportWidth), 0));

            if ( view.LogicalOrientation != Orientation.Vertical )
                base.UpdateLayout();
        }

        void ISelectionHost.DoAutoScrollVertical(ISelectableItem item, ScrollDirection direction, ScrollSpeed speed)
        {
            IScrollInfo scrollInfo = this.CurrentPanel as IScrollInfo;

            if (null == scrollInfo)
                return;

            ViewBase view = this.CurrentViewInternal;

            if (false == view.HasLogicalOrientation)
                return;

			double offset;
			if ( view.LogicalOrientation == Orientation.Vertical )
				offset = this.CalculateScrollOffsetFactorInRecords( speed, scrollInfo.ViewportHeight );
			else
			{
				offset = this.CalculateScrollOffsetFactorInPixels( speed, scrollInfo.ViewportHeight );
			}

			if ( direction != ScrollDirection.Increment )
				offset *= -1;

            scrollInfo.SetVerticalOffset(Math.Max(Math.Min(scrollInfo.VerticalOffset + offset, scrollInfo.ExtentHeight - scrollInfo.ViewportHeight), 0));

            if ( view.LogicalOrientation != Orientation.Vertical )
                base.UpdateLayout();
        }

        void ISelectionHost.EnterSnakingMode(ISelectableItem item)
        {
            Cell cell = item as Cell;

            if (null == cell)
                return;

            // get the pivot item
            //
            ISelectableItem selItem = ((ISelectionHost)this).GetPivotItem(item);
            Cell pivotCell = selItem as Cell;

            if (null == pivotCell)
                return;

            if (null == this.CurrentViewInternal)
                return;

            // cells are at the same tier, no snaking need
            //
            if (pivotCell.IsOnSameTier(cell, this.CurrentViewInternal.LogicalOrientation))
                _snaking = false;
            else
                _snaking = true;

            return;
        }

        AutoScrollInfo ISelectionHost.GetAutoScrollInfo(ISelectableItem item)
        {
            IScrollInfo scrollInfo = this.CurrentPanel as IScrollInfo;
            ViewBase view = this.CurrentViewInternal;

            if (null == scrollInfo || false == view.HasLogicalOrientation)
                return new AutoScrollInfo(this, false, false, false, false);

            bool verticalScroll = scrollInfo.CanVerticallyScroll && scrollInfo.VerticalOffset + scrollInfo.ViewportHeight < scrollInfo.ExtentHeight;
            bool verticalScrollUp = scrollInfo.CanVerticallyScroll && scrollInfo.VerticalOffset > 0;
            bool horizontalScrollRight = scrollInfo.CanHorizontallyScroll && scrollInfo.HorizontalOffset + scrollInfo.ViewportWidth < scrollInfo.ExtentWidth;
            bool horizontalScrollLeft = scrollInfo.CanHorizontallyScroll && scrollInfo.HorizontalOffset > 0;

            if (view.LogicalOrientation == Orientation.Vertical)
            {
                if (item is Record)
                {
                    horizontalScrollLeft = false;
                    horizontalScrollRight = false;
                }
                else if (item is Field)
                {
                    verticalScroll = false;
                    verticalScrollUp = false;
                }
            }
            else
            {
                if (item is Record)
                {
                    verticalScroll = false;
                    verticalScrollUp = false;
                }
                else if (item is Field)
                {
                    horizontalScrollLeft = false;
                    horizontalScrollRight = false;
                }
            }

            AutoScrollInfo info = new AutoScrollInfo(this, verticalScroll, horizontalScrollLeft, horizontalScrollRight, verticalScrollUp);

            if (verticalScroll || horizontalScrollLeft || horizontalScrollRight || verticalScrollUp)
                info.AdjustScrollInfoCallback = new AdjustScrollInfoCallback(_fixedScrollHelper.AdjustScrollInfoCallback);

            return info;
        }

        ISelectableItem ISelectionHost.GetNearestCompatibleItem(ISelectableItem item, MouseEventArgs e)
        {
            if (null == item)
                return null;

            Point point = e.MouseDevice.GetPosition(this);

            // remember the starting point
            //
            if ( false == _selectionPoint.HasValue )
                this._selectionPoint = point;

            DependencyObject itemUnderMouse = this.InputHitTest(point) as DependencyObject;

            RecordPresenter recordPresenter = null;

            // if found, return the item if it's compatible
            //
            if (null != itemUnderMouse)
            {
                ISelectableElement nearestItem = this.GetCompatibleSelectableElement(item, itemUnderMouse);

                nearestItem = this._fixedScrollHelper.VerifyNearestCompatibleItem(nearestItem, item, e);

                if (nearestItem != null)
                    return nearestItem.SelectableItem;

                recordPresenter = Utilities.GetAncestorFromType(itemUnderMouse as Visual, typeof(RecordPresenter), true, this ) as RecordPresenter;

                // When the item under the mouse is a fixed-area record presenter, then
                // there is no need to search any further for a compatible item.
                //
				// Added support for selection split bars on xamDataGrid/xamDataTree.
				// 
				if ( null != recordPresenter && item is Cell && null != Utilities.GetAncestorFromType( itemUnderMouse as Visual, typeof( FixedFieldSplitter ), true, recordPresenter ) )
					return null;

				// To suppport record selection. If the record presenter is under the cursor then
				// select the record presenter's record if the starting record is not null. Otherwise
				// try for finding cells.
				//
				if ( null != recordPresenter )
				{
					// Don't autoselect or autoscroll to another record if
					// selecting records
					//
					if (item is Record)
						return null;

					if (item is Cell && false == ((Cell)item).Record.IsSiblingOf(recordPresenter.Record))
						return this.GetNearestCompatibleCell(item, point);
					else if ( item is Field )
					{
						// Added support for dragging selection of fields.
						// 
						if ( ((Field)item).Owner != recordPresenter.Record.FieldLayout )
							return null;
						
						return this.GetNearestCompatibleField( item, point, recordPresenter );
					}
				}

				// Fixed Cell Support
				// Search under fixed record presenters too.
				//
				recordPresenter = GetCompatibleRecordPresenter( item, itemUnderMouse );
            }

            // if the starting item is a cell, search for the nearest compatible cell
            //
            if (item is Cell)
                return this.GetNearestCompatibleCell(item, point);
			else if ( item is Field )
				return this.GetNearestCompatibleField( item, point, null );

			// Added for supporting record selection
			// If the record presenter is null, then get the nearest record presenter
			// to the mouse.
			//
			if ( null == recordPresenter )
				recordPresenter = this.GetNearestCompatibleRecordPresenter( item, point );

			// Return if still null.
			//
			if ( null == recordPresenter )
				return null;

			if ( item is Record )
				return recordPresenter.Record;

            return null;
        }

        ISelectableItem ISelectionHost.GetPivotItem( ISelectableItem item )
        {
            // This is the element we will use to move focus rectangle with respect to
            //
            if (item is Cell)
                return _pivotCell;

            if ( item is Record )
                return _pivotRecord;

			// Save field as pivot when shift arrow navigation needs to be supported.
			// 
			if ( item is Field )
				return _pivotField;

            return null;
        }

        #endregion // ISelectionHost

        #endregion // Event Handlers
    }





}
