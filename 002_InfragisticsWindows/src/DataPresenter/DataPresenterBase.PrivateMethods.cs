/*
 * Private helpers of the data presenter control that handle selection ranges, building the content
 * site, view-state changes, deferred field auto-sizing and load/unload wiring. The selection
 * helpers work from the pivot fields (_pivotRecord, _pivotCell, _pivotField) and from
 * SelectedItems. Auto-sizing runs through shared state: SetupAsyncAutoSize queues
 * OnPerformFieldAutoSize on the dispatcher and wires OnLayoutUpdated. Both of those lead to
 * ProcessPendingAutoSizeOperations, which drains _fieldLayoutsAutoSizePending under the
 * _processingFieldAutoSize guard. VerifyContentSiteGrid builds the template's grid rows and a
 * fresh _dataAreaGrid, then initializes the record manager. InitializeRecordListControlPanel later
 * swaps the record list control into that grid through ReplaceDataAreaContent.
 */
namespace Infragistics.Windows.DataPresenter
{
	public abstract partial class DataPresenterBase : Infragistics.Windows.Controls.IGControlBase, System.Windows.IWeakEventListener, Infragistics.Windows.Resizing.IResizeHost, Infragistics.Windows.Resizing.IAutoResizeHost, Infragistics.Windows.Selection.ISelectionHost, Infragistics.Windows.Commands.ICommandHost, Infragistics.Windows.Scrolling.IDeferredScrollHost, IViewPanelInfo, Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
	{
        #region Methods

        #region Private methods

        #region GetNearestCompatibleRecordPresenter

        /// <summary>
        /// Finds the record presenter nearest to pt among presenters whose records belong to the
        /// pivot's parent collection. For a Field item it returns the presenter of the record that
        /// holds the pivot field's last selectable label. Otherwise it scans realized records from
        /// the top scroll position and measures the distance along the view's logical orientation.
        /// It returns null when there is no pivot record, no top record, no realized candidate, or
        /// the view has no logical orientation.
        /// </summary>
        private RecordPresenter GetNearestCompatibleRecordPresenter(Infragistics.Windows.Selection.ISelectableItem item, System.Windows.Point pt)
        {
            RecordPresenter closest = null;
            // The pivot record defaults to _pivotRecord; when a cell is being selected and there
            // is a pivot cell, that cell's record is used instead.
            Record pivotRecord = _pivotRecord;
            if (item is Cell)
            {
                if (_pivotCell != null)
                {
                    pivotRecord = _pivotCell.Record;
                }
            }
            else if (item is Field)
            {
                if (_pivotField != null)
                {
                    if (_pivotField.Owner != null)
                        closest = Utilities.GetAncestorFromType(_pivotField.Owner.LastSelectableItemLabel, typeof(RecordPresenter), true, this) as RecordPresenter;
                    if (closest != null)
                    {
                        pivotRecord = closest.Record;
                        HeaderRecord headerRecord = pivotRecord as HeaderRecord;
                        // A label that lives in a header record is mapped to the record the header
                        // is attached to, so the pivot refers to the data-level record.
                        if (headerRecord != null)
                            pivotRecord = headerRecord.AttachedToRecord;
                    }
                }
            }
            // Field selection ends here with no distance search; a null pivot record yields null.
            if (item is Field)
            {
                return pivotRecord != null ? pivotRecord.AssociatedRecordPresenter : null;
            }
            if (pivotRecord == null)
                return null;

            FieldLayout fieldLayout = pivotRecord.FieldLayout;
            IViewPanelInfo vpi = this;
            // Starts from the record currently at the top of the scroll area.
            Record topRecord = vpi.GetRecordAtOverallScrollPosition(vpi.OverallScrollPosition);
            if (topRecord == null)
                return null;

            // Climbs the top record's parent chain to the ancestor that sits in the pivot's
            // collection. For example, if the top record is a child of record R and R is a sibling
            // of the pivot, record1 becomes R.
            Record record1 = topRecord.GetRecordInParentChainContainedInCollection(pivotRecord.ParentCollection);
            // If the top record is not under the pivot's collection, later scroll positions are
            // tried in turn. Null records are skipped, and the scan stops at the first record that
            // has no associated presenter.
            if (record1 == null)
            {
                ViewableRecordCollection rc = this.ViewableRecords;
                int totalRecords = rc.ScrollCount;
                for (int i = topRecord.OverallScrollPosition + 1; record1 == null && i < totalRecords; i++)
                {
                    Record record = rc.GetRecordAtScrollPosition(i);
                    if (record == null)
                        continue;
                    if (record.AssociatedRecordPresenter == null)
                        break;
                    record1 = record.GetRecordInParentChainContainedInCollection(pivotRecord.ParentCollection);
                }
            }
            if (record1 == null)
                return null;

            closest = record1.AssociatedRecordPresenter;
            if (closest == null)
                return null;

            // NaN means no distance has been recorded yet, so the first presenter with a matching
            // field layout always becomes the approximate result.
            double closestDistance = double.NaN;
            RecordPresenter approximate = null;

            var currentView = this.CurrentViewInternal;
            // Only views with a logical orientation search by distance; any other view leaves
            // approximate null and the method returns null.
            if (currentView.HasLogicalOrientation)
            {
                // Seeds the result with the first candidate, so it is returned even if no
                // candidate shares the pivot's field layout.
                approximate = closest;
                ViewableRecordCollection rc = this.ViewableRecords;
                int totalRecords = rc.ScrollCount;
                // The bound i <= totalRecords lets the last candidate be measured before the i ==
                // totalRecords check ends the loop.
                for (int i = record1.OverallScrollPosition + 1; closest != null && i <= totalRecords; ++i)
                {
                    // Both corners are translated into this control's coordinates so they can be
                    // compared with pt.
                    System.Windows.Point closestTopLeft = closest.TranslatePoint(new System.Windows.Point(0, 0), this);
                    System.Windows.Point closestBottomRight = closest.TranslatePoint(new System.Windows.Point(closest.ActualWidth, closest.ActualHeight), this);
                    // Candidates with a different field layout are not measured, but the scan
                    // still moves past them.
                    if (closest.FieldLayout == fieldLayout)
                    {
                        double distance;
                        // For a vertical orientation, a point inside the presenter's vertical
                        // extent returns that presenter at once. Example: the presenter spans Y
                        // 100 to 120; pt.Y = 130 gives distance 10, and pt.Y = 90 also gives 10.
                        if (currentView.LogicalOrientation == System.Windows.Controls.Orientation.Vertical)
                        {
                            if (pt.Y >= closestTopLeft.Y && pt.Y <= closestBottomRight.Y)
                                return closest;

                            if (pt.Y < closestTopLeft.Y)
                                distance = closestTopLeft.Y - pt.Y;
                            else
                                distance = pt.Y - closestBottomRight.Y;
                        }
                        else
                        {
                            if (pt.X >= closestTopLeft.X && pt.X <= closestBottomRight.X)
                                return closest;

                            if (pt.X < closestTopLeft.X)
                                distance = closestTopLeft.X - pt.X;
                            else
                                distance = pt.X - closestBottomRight.X;
                        }
                        // Keeps the smallest distance seen; on a tie, the earlier presenter stays.
                        if (double.IsNaN(closestDistance) || distance < closestDistance)
                        {
                            closestDistance = distance;
                            approximate = closest;
                        }
                    }
                    if (i == totalRecords)
                        break;

                    // Moves to the next scroll position. A missing record or a record without a
                    // presenter ends the search with the best match so far.
                    Record record = rc.GetRecordAtScrollPosition(i);
                    if (record == null || record.AssociatedRecordPresenter == null )
                        break;

                    // Consecutive child records under the same ancestor map to the same ancestor,
                    // so the same presenter can be measured more than once.
                    record1 = record.GetRecordInParentChainContainedInCollection(pivotRecord.ParentCollection);
                    if (record1 != null)
                        closest = record1.AssociatedRecordPresenter;
                    else
                        closest = null;
                }
            }
            return approximate;
        }

        #endregion //GetNearestCompatibleRecordPresenter

		#region GetRecord

		/// <summary>
		/// Resolves the record a command acts on. A Record parameter is used directly. When there
		/// is no parameter, the record comes from the originating element or from its nearest
		/// RecordPresenter ancestor. A non-null parameter that is not a Record yields null.
		/// </summary>
		private static Record GetRecord( Infragistics.Windows.Commands.ExecuteCommandInfo commandInfo )
		{
			Record record = commandInfo.Parameter as Record;

			// The fallback to the source element applies only when the parameter is null.
			if ( record == null && null == commandInfo.Parameter )
			{
				System.Windows.DependencyObject sourceObj = commandInfo.OriginalSource as System.Windows.DependencyObject;
				if ( null != sourceObj )
				{
					RecordPresenter rp = sourceObj as RecordPresenter ??
						Utilities.GetAncestorFromType( sourceObj, typeof( RecordPresenter ), true ) as RecordPresenter;

					if ( null != rp )
						record = rp.Record;
				}
			}

			return record;
		}
		#endregion //GetRecord

		#region GetRecordsForSelection
		/// <summary>
		/// Builds the records for a range selection inside the pivot's parent collection. It walks
		/// by Index from the pivot toward EndOfRangeRecord, in the direction given by their overall
		/// selection positions. It keeps only records that are selectable, visible and share the
		/// pivot's field layout. The pivot itself is left out of the walk and then inserted at
		/// index 0.
		/// </summary>
		private SelectedRecordCollection GetRecordsForSelection( bool select, RangeSelectionEvaluator evaluator )
		{
			SelectedRecordCollection records = new SelectedRecordCollection( this );

			Record pivotRecord = evaluator.PivotRecord;
			Record lastRecord = evaluator.EndOfRangeRecord;
			long endOverallPos = lastRecord.OverallSelectionPosition;
			long startOverallPos = pivotRecord.OverallSelectionPosition;
			FieldLayout fl = pivotRecord.FieldLayout;
			if ( endOverallPos != startOverallPos && select )
			{
				// Both indices shift one step in the walk direction, so the loop starts just past
				// the pivot and includes lastRecord. Example: pivot index 2 and last index 5 going
				// forward give i = 3, 4, 5 with endIndex 6; backward from 5 to 2 gives i = 4, 3,
				// 2.
				int startIndex = pivotRecord.Index;
				int endIndex = lastRecord.Index;
				int step;
				if ( endOverallPos > startOverallPos )
				{
					startIndex += 1;
					endIndex += 1;
					step = 1;
				}
				else
				{
					startIndex -= 1;
					endIndex -= 1;
					step = -1;
				}

				RecordCollectionBase recordCollection = pivotRecord.ParentCollection;
				int recordCount = recordCollection.Count;

				for ( int i = startIndex; i != endIndex; i += step )
				{
					// Leaving the bounds of the pivot's collection ends the walk.
					if ( i < 0 || i >= recordCount )
						break;

					Record record = recordCollection[ i ];
					if ( record.FieldLayout == fl && ((Infragistics.Windows.Selection.ISelectableItem)record).IsSelectable && record.VisibilityResolved == System.Windows.Visibility.Visible )
						records.InternalAdd( record );

					// Reaching lastRecord ends the walk even if the index arithmetic would
					// continue.
					if ( record == lastRecord )
						break;
				}
			}
			// When deselecting, the pivot is kept only for a cell range; otherwise the collection
			// comes back empty. When the pivot and end positions are equal, only the pivot can be
			// returned.
			if ( select || evaluator.IsRangeOfCells )
			{
				//Make sure the PivotRecord is always the first item in the list
				if (pivotRecord.IsSelectable)
					records.InternalInsert( 0, pivotRecord );
			}

			return records;
		}
		#endregion //GetRecordsForSelection

		#region InitializeRecordManagerDataSource
		/// <summary>
		/// Sets up the record manager's data source and then the items panel. It does nothing while
		/// the content site grid is missing, unless initialization has already happened once;
		/// VerifyContentSiteGrid calls it again once that grid exists.
		/// </summary>
		private void InitializeRecordManagerDataSource( )
		{
			// We need to bail if the content site grid isn't created yet. This method will
			// get called later on.
			//
			if ( _contentSiteGrid == null && !this._isRecordManagerDataSourceInitialized )
				return;

			this.VerifyRecordManagerDataSource();

			this.InitializeItemsPanel();
		}
		#endregion //InitializeRecordManagerDataSource
		
		#region InitializeRecordListControlPanel
		/// <summary>
		/// Creates an items panel template for panelType and places rlc in the data-area row. It
		/// applies the record list control style of the default field layout. Outside export it
		/// binds the control's ItemsSource to InternalRecords, then swaps the control into the data
		/// area. The returned template is not assigned to rlc here.
		/// </summary>
		private System.Windows.Controls.ItemsPanelTemplate InitializeRecordListControlPanel( RecordListControl rlc, System.Type panelType )
		{
			System.Windows.Controls.ItemsPanelTemplate template = new System.Windows.Controls.ItemsPanelTemplate();
			System.Windows.FrameworkElementFactory factory = new System.Windows.FrameworkElementFactory( panelType );

			template.VisualTree = factory;

			// An empty path binds each generated panel to the source object itself. The view is
			// fixed when the template is built, so a later view change needs a new template.
			factory.SetBinding( DataPresenterProperty, Utilities.CreateBindingObject( string.Empty, System.Windows.Data.BindingMode.OneTime, this ) );
			factory.SetBinding( CurrentViewProperty, Utilities.CreateBindingObject( string.Empty, System.Windows.Data.BindingMode.OneTime, this.CurrentViewInternal ) );

			// The defaults 0 and 1 are replaced by GetGroupByAndDataAreaRows, the same call
			// VerifyContentSiteGrid uses, so the control lands in the row built for the data area.
			int groupByAreaRow = 0, dataAreaRow = 1;
			this.GetGroupByAndDataAreaRows( ref groupByAreaRow, ref dataAreaRow );

			System.Windows.Controls.Grid.SetRow( rlc, dataAreaRow );

			System.Windows.Style recordListControlStyle = this.GetRecordListControlStyle( this.DefaultFieldLayout );
			if ( recordListControlStyle != null )
				rlc.Style = recordListControlStyle;

			// Causes the RecordManager to generate its viewable records
			if ( this.ViewableRecords != null )
			{
				int viewableRecordCount = this.RecordManager.ViewableRecords.Count;
			}

			// don't expose items control items source in export
			if (this.IsExportControl == false)
			{
				// ensure we have an internal records
				this.VerifyInternalRecords();

				// A OneWay binding to InternalRecordsProperty makes the list control follow
				// whatever collection that property holds.
				rlc.SetBinding(RecordListControl.ItemsSourceProperty, Utilities.CreateBindingObject(InternalRecordsProperty, System.Windows.Data.BindingMode.OneWay, this));
			}

			// Puts rlc at the child index the previous data-area content occupied.
			this.ReplaceDataAreaContent( rlc );

			return template;
		}
		#endregion //InitializeRecordListControlPanel

		#region InitializeSpacingOnResizeController
		/// <summary>
		/// Copies the current view's inter-record spacing onto the resize controller. It is a no-op
		/// when there is no resize controller or no view.
		/// </summary>
		private void InitializeSpacingOnResizeController()
		{
            if (_resizeController == null)
            {
                return;
            }
			ViewBase view = this.CurrentViewInternal;
            if ( null == view )
				return;

            this._resizeController.InterItemSpacingX = view.InterRecordSpacingX;
            this._resizeController.InterItemSpacingY = view.InterRecordSpacingY;
		}
		#endregion //InitializeSpacingOnResizeController

		#region ApplyAsyncCommand

		/// <summary>
		/// Applies a deferred page command only if it is still the latest one stored in
		/// _asyncCommand; older commands are ignored. The field is cleared before the loaded and
		/// visible checks, so a command that arrives while the control is hidden is dropped.
		/// RecordPageAbove and RecordPageLeft select the first displayed record; any other command
		/// selects the last one, with no shift or ctrl modifiers.
		/// </summary>
		private void ApplyAsyncCommand(AsyncPageCommand apc)
		{
			if (apc != _asyncCommand)
				return;

			_asyncCommand = null;

            if (base.IsLoaded == false || base.IsVisible == false)
                return;

			System.Windows.Input.RoutedCommand cmd = apc.Command;

            this.SelectFirstOrLastDisplayedRecord( cmd == DataPresenterCommands.RecordPageAbove || cmd == DataPresenterCommands.RecordPageLeft, false, false );
		}
		#endregion //ApplyAsyncCommand

		#region OnChildRecordsDisplayOrderChanged
		/// <summary>
		/// Bumping the scroll-count version marks scroll counts for recalculation before the scroll
		/// bars are refreshed.
		/// </summary>
		internal void OnChildRecordsDisplayOrderChanged( )
		{
			this.BumpScrollCountRecalcVersion( );
			this.UpdateScrollBarVisibility( );
		}
		#endregion //OnChildRecordsDisplayOrderChanged

		#region OnCurrentViewStateChanged
		/// <summary>
		/// Maps each view-state action to the matching invalidation. Every action except
		/// InvalidateArrange also refreshes the resize spacing. Scroll bar visibility is updated
		/// for every action, including ones not listed.
		/// </summary>
		private void OnCurrentViewStateChanged(object sender, Infragistics.Windows.DataPresenter.Events.ViewStateChangedEventArgs e)
		{
			switch ( e.Action )
			{
				case ViewStateChangedAction.InvalidateArrange:
					this.InvalidateArrange();
					break;
				case ViewStateChangedAction.InvalidateFieldLayouts:
					this.BumpScrollCountRecalcVersion();
                    this.OnFormatSettingsInvalidated( );

					// Verify spacing whenever invalidating field layouts
					//
					this.InitializeSpacingOnResizeController();
					break;
				case ViewStateChangedAction.InvalidateMeasure:
                    this.InvalidateMeasure();

					this.InitializeSpacingOnResizeController();
					break;
				case ViewStateChangedAction.InvalidateRender:
                    this.InvalidateVisual();

					this.InitializeSpacingOnResizeController();
					break;
			}

            this.UpdateScrollBarVisibility( );
		}
		#endregion //OnCurrentViewStateChanged

		#region OnInvalidateGeneratedStyles
		/// <summary>
		/// Runs the generated-style invalidation only while _invalidateGeneratedStylesPending is
		/// set, then clears the flag. Repeated requests between two runs therefore cause a single
		/// invalidation.
		/// </summary>
		private void OnInvalidateGeneratedStyles()
		{
			if ( _invalidateGeneratedStylesPending )
			{
				this.InvalidateGeneratedStyles( true, false );

				_invalidateGeneratedStylesPending = false;
			}
		}
		#endregion //OnInvalidateGeneratedStyles

		#region OnLayoutUpdated
		/// <summary>
		/// Drains the queue of record presenters waiting for nested content, then processes pending
		/// auto-size work.
		/// </summary>
		private void OnLayoutUpdated()
		{
			var queue = _recordsPendingNestedContentInitialization;
			if ( null != queue )
			{
				// The queue is detached before it is drained, so presenters queued while nested
				// content initializes go into a new queue for a later pass.
				_recordsPendingNestedContentInitialization = null;

				while ( queue.Count > 0 )
				{
					Infragistics.Windows.DataPresenter.RecordPresenter rp = queue.Dequeue();

					// Presenters that are no longer visible are dropped from the queue without
					// being initialized.
					if ( rp.IsVisible )
						rp.InitializeNestedDataContent();
				}

				//Remove any deactivated rp's in the panel.
				Infragistics.Windows.Virtualization.RecyclingItemsPanel panel = this.CurrentPanel as Infragistics.Windows.Virtualization.RecyclingItemsPanel;
				// Deactivated containers are removed only on passes that had a queue to drain.
				if (null != panel)
					panel.RemoveAllDeactivatedContainers();
			}

			this.ProcessPendingAutoSizeOperations();
		}
		#endregion //OnLayoutUpdated

		#region OnUnloaded
		/// <summary>
		/// Re-arms OnLoaded only when the control sits in a Page that is no longer loaded, so
		/// returning to that page refreshes the field layout. Other unloads leave the handlers as
		/// they are.
		/// </summary>
		private void OnUnloaded( object sender, System.Windows.RoutedEventArgs e )
		{
            var page = Utilities.GetAncestorFromType(this, typeof(System.Windows.Controls.Page), true) as System.Windows.Controls.Page;
			if ( page != null && page.IsLoaded == false )
			{
                this.Unloaded -= new System.Windows.RoutedEventHandler(OnUnloaded);
                this.Loaded += new System.Windows.RoutedEventHandler(OnLoaded); 
			}
		}
		#endregion //OnUnloaded

		#region OnLoaded
		/// <summary>
		/// OnLoaded and OnUnloaded hand the subscription back and forth, so at most one of them is
		/// attached at any time after the first load.
		/// </summary>
		private void OnLoaded( object sender, System.Windows.RoutedEventArgs e )
		{
            // We need to disassociate our OnLoaded event after the initial load since otherwise all future
            // unloads and loads will result in us regenerating all our styles.
            //
            this.Loaded -= new System.Windows.RoutedEventHandler(OnLoaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(OnUnloaded);

            this.RefreshFieldLayout();
		}
		#endregion //OnLoaded

		#region OnPerformFieldAutoSize
		/// <summary>
		/// Dispatcher callback queued by SetupAsyncAutoSize; the null return is the callback's
		/// unused result.
		/// </summary>
		private object OnPerformFieldAutoSize(object parameter)
		{
			ProcessPendingAutoSizeOperations();

			return null;
		}
		#endregion //OnPerformFieldAutoSize

		#region OnProcessSortCriteria
		/// <summary>
		/// Called when the fieldlayout it's processing sort and group by criteria.
		/// </summary>
		/// <param name="fieldLayout">Fieldlayout from where the sorting originated.</param>
		private void OnProcessSortCriteria(FieldLayout fieldLayout)
		{
			// Ignore the call if this is an embedded paginator instance
			if (_currentRecordListControl == null && ( false == IsExportControl || IsReportControl ) || this._recordManager == null)
				return;

			// Stays 0 when there is no default field layout or it has no sorted fields. Comparing
			// it with _groupbyVersion detects a group-by change.
			int groupByVersion = 0;

			if (this.DefaultFieldLayout != null && this.DefaultFieldLayout.HasSortedFields)
			{
				groupByVersion = this.DefaultFieldLayout.SortedFields.GroupbyVersion;
			}

			// The overall sort version is bumped on every call that gets past the guard, whether
			// or not grouping changed.
			this.BumpOverallSortVersion();
				
			// A group-by change resets the scroll position to the first record before the sort is
			// verified. Both branches verify the sort.
			if (groupByVersion != this._groupbyVersion)
			{
				_groupbyVersion = groupByVersion;

				// Reset the scroll position to the first record.
				//
				((IViewPanelInfo)this).OverallScrollPosition = 0;

				this._recordManager.VerifySort();
			}
			else
			{
				this._recordManager.VerifySort();
			}
        }
		#endregion //OnProcessSortCriteria

		#region OnRequestBringIntoView
		/// <summary>
		/// Handles only bring-into-view requests raised by the presenter itself with an empty
		/// target rectangle, and only after a preview mouse-down was recorded. The request is
		/// replaced by bringing the element under the mouse-down point into view, clipped to the
		/// presenter. The stored mouse args are used once and cleared. The event is marked handled
		/// even when no element is found.
		/// </summary>
		private static void OnRequestBringIntoView( object sender, System.Windows.RequestBringIntoViewEventArgs e )
		{
			if ( e.OriginalSource == sender )
			{
				DataPresenterBase dp = sender as DataPresenterBase;

				// Cannot set a cell active if it is not visible.
				if ( e.TargetRect.IsEmpty == true && null != dp._previewMouseDownArgs )
				{
					System.Windows.Point mouseDownPoint = dp._previewMouseDownArgs.GetPosition(dp);
					dp._previewMouseDownArgs = null;

					System.Windows.DependencyObject sourceObj = dp.InputHitTest( mouseDownPoint ) as System.Windows.DependencyObject;

					if ( null != sourceObj )
					{
						// Get the element at the point.
						while ( sourceObj is System.Windows.ContentElement )
							sourceObj = System.Windows.LogicalTreeHelper.GetParent( sourceObj );

						// Holds the nearest focusable element met on the walk up. It is used only
						// if the walk passes the top of the tree without reaching one of the stop
						// types.
						System.Windows.DependencyObject firstVisibleSubElement = null;

						// Go up the visual tree until we:
						//  1) Find the cell.
						//  2) Find the record presenter.
						//  3) Get to the data presenter itself.
						// We should respect focus rules, and if we hit an element (such as a button)
						// that is focusable, we want to select its parent instead.
						while ( null != sourceObj )
						{
							// The walk stops at the first cell, label, record or group-by area
							// element, or at the presenter itself.
							if ( sourceObj is CellValuePresenter || sourceObj is LabelPresenter ||
								sourceObj is CellPresenterBase || sourceObj is RecordCellAreaBase ||
								sourceObj is RecordPresenter || sourceObj is GroupByAreaBase || sourceObj == dp )
								break;

							if ( firstVisibleSubElement == null )
							{
								System.Windows.IInputElement inputElement = sourceObj as System.Windows.IInputElement;

								if ( inputElement != null && inputElement.Focusable )
								{
									firstVisibleSubElement = sourceObj;
								}
							}

							sourceObj = Utilities.GetParent( sourceObj, false );
						}

						if ( null == sourceObj )
							sourceObj = firstVisibleSubElement;

						System.Windows.UIElement uiElement = sourceObj as System.Windows.UIElement;

						// Nothing is brought into view when the walk ended at the presenter
						// itself.
						if ( null != uiElement && uiElement != dp )
						{
							System.Windows.Media.GeneralTransform transform = uiElement.TransformToAncestor(dp);

							if ( null != transform )
							{
								System.Windows.Rect bounds = transform.TransformBounds(new System.Windows.Rect(uiElement.RenderSize));
								// Clips the element's bounds to the presenter's area; an element
								// fully outside gives an empty rectangle and is skipped.
								bounds.Intersect(new System.Windows.Rect(dp.RenderSize));

								if ( bounds.IsEmpty == false )
								{
									dp.BringIntoView(bounds);
								}
							}
						}
					}

					// The request has been handled
					e.Handled = true;
				}
			}
		}
		#endregion //OnRequestBringIntoView

        #region OnScrollViewerScrollChanged

        /// <summary>
        /// Increments ScrollVersion once for every scroll-changed event that reaches a data
        /// presenter.
        /// </summary>
        private static void OnScrollViewerScrollChanged(object sender, System.Windows.RoutedEventArgs e)
        {
			DataPresenterBase dp = sender as DataPresenterBase;
			if ( null != dp )
				dp.ScrollVersion++;
        }

        #endregion // OnScrollViewerScrollChanged

		#region ProcessPendingAutoSizeOperations()

		/// <summary>
		/// Runs queued field auto-size operations. Reentrant calls return at once because
		/// calculations higher in the call stack are still in flux.
		/// </summary>
		private void ProcessPendingAutoSizeOperations()
		{
			if (_fieldLayoutsAutoSizePending == null || _fieldLayoutsAutoSizePending.Count == 0)
				return;

			//if we are underneath someone on the call stack it means all
			//of our calculations are still in flux, so we should just
			//wait for the operation to be signaled again
			if (this._processingFieldAutoSize)
				return;

			this._processingFieldAutoSize = true;

			try
			{
				// The pending layouts walk their record items and transfer viewable records before
				// the viewable record list is forced to generate.
				AutoSizeFieldLayoutInfo.WalkAllRecordItems(_fieldLayoutsAutoSizePending);

				AutoSizeFieldLayoutInfo.TransferViewableRecords(_fieldLayoutsAutoSizePending);

				//force the generation of the ViewableRecords
				int scrollCount = this.ViewableRecords.ScrollCount;

				// A queued dispatcher run is aborted because the work is being done now.
				if (this._pendingFieldAutoSize != null && this._pendingFieldAutoSize.Status == System.Windows.Threading.DispatcherOperationStatus.Pending)
					this._pendingFieldAutoSize.Abort();
				
				// The pending list is detached before processing, so operations queued during
				// processing collect in a new list.
				var list = this._fieldLayoutsAutoSizePending;
				this._fieldLayoutsAutoSizePending = null;
				RecordsInViewHelper recordsInViewHelper = new RecordsInViewHelper(this);

				AutoSizeFieldLayoutInfo.ProcessPendingOperations(list, recordsInViewHelper);
			}
			finally
			{
				// The finally block resets both flags even when processing throws, so later
				// requests can be scheduled again.
				this._processingFieldAutoSize = false;
				this._pendingFieldAutoSize = null;
			}

			// Schedules another pass for anything queued while this one ran.
			this.SetupAsyncAutoSize();
		}

		#endregion //ProcessPendingAutoSizeOperations()

		#region RaiseCellsInViewChangedAsyncHelper

		/// <summary>
		/// Coalesces cells-in-view notifications: at most one handler call waits at Background
		/// priority, and no call is queued while ShouldRaiseCellsInViewChanged is false.
		/// </summary>
		internal void RaiseCellsInViewChangedAsyncHelper()
		{
			if ( _pendingRaiseCellsInViewChangedAsyncHelperHandler || this.ShouldRaiseCellsInViewChanged == false )
				return;

			var dispatcher = this.Dispatcher;
			if ( dispatcher != null )
			{
				dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Background, new GridUtilities.MethodDelegate( this.RaiseCellsInViewChangedAsyncHelperHandler ) );
				_pendingRaiseCellsInViewChangedAsyncHelperHandler = true;
			}
		}

		/// <summary>
		/// Clears the pending flag first so new requests can queue, then checks the condition again
		/// because it may have changed while the call waited.
		/// </summary>
		private void RaiseCellsInViewChangedAsyncHelperHandler()
		{
			_pendingRaiseCellsInViewChangedAsyncHelperHandler = false;
			if ( this.ShouldRaiseCellsInViewChanged )
			{
				VisibleDataBlock.RaiseCellsInViewChanged( this );
			}
		}

		#endregion //RaiseCellsInViewChangedAsyncHelper

        #region RefocusActiveCell

        /// <summary>
        /// Refocuses the active cell only while the presenter itself has keyboard focus.
        /// </summary>
        private void RefocusActiveCell()
        {
            Cell cell = this.ActiveCell;

            // Don't do all of this if we don't have the focus
            if (cell != null && this.IsFocused)
            {
                cell.FocusIfActive( );
            }
        }

        #endregion //RefocusActiveCell

        #region RefreshFieldLayout

        /// <summary>
        /// Without a default field layout nothing is refreshed; otherwise all sort versions are
        /// bumped and generated styles are invalidated asynchronously.
        /// </summary>
        private void RefreshFieldLayout()
        {
            FieldLayout dfl = this.DefaultFieldLayout;

            if (dfl != null)
            {
                this.FieldLayouts.BumpSortVersions();

                this.InvalidateGeneratedStylesAsync();
            }
        }

        #endregion //RefreshFieldLayout

		#region RemoveFromSelectedCollection
		/// <summary>
		/// Removes the item from the collection that matches its type; any other item type is
		/// ignored.
		/// </summary>
		private void RemoveFromSelectedCollection(SelectedItemHolder selected, Infragistics.Windows.Selection.ISelectableItem item)
		{
			if (item is Record)
				selected.Records.Remove(item as Record);
			else if (item is Cell)
				selected.Cells.Remove(item as Cell);
			else if (item is Field)
				selected.Fields.Remove(item as Field);
		}
		#endregion //RemoveFromSelectedCollection

		#region ReplaceDataAreaContent

		/// <summary>
		/// Swaps the data-area content while keeping its child index. If the old content was not in
		/// _dataAreaGrid, the new element is only stored and not added.
		/// </summary>
		private void ReplaceDataAreaContent(System.Windows.FrameworkElement newDataAreaContent)
		{
			int index = _dataAreaGrid.Children.IndexOf(_contentSiteDataAreaContent);

			if (index >= 0)
				_dataAreaGrid.Children.Remove( _contentSiteDataAreaContent );

			_contentSiteDataAreaContent = newDataAreaContent;

			// Restore it in the same index.
			//
			if (index >= 0)
				_dataAreaGrid.Children.Insert(index, _contentSiteDataAreaContent);
		}

		#endregion // ReplaceDataAreaContent

		#region SelectFirstOrLastDisplayedRecord
		/// <summary>
		/// Selects the first or last record shown by the current panel as if by keyboard, using the
		/// selection strategy for that record. It does nothing when the panel is not an IViewPanel,
		/// no record is displayed or no strategy is found.
		/// </summary>
		private void SelectFirstOrLastDisplayedRecord( bool first, bool shiftKeyDown, bool ctlKeyDown ) 
		{
			IViewPanel panel = this.CurrentPanel as IViewPanel;
			if ( panel == null )
				return;

			Record activeRecord;

			if ( first )
				activeRecord = panel.GetFirstDisplayedRecord( typeof(Record) );
			else
				activeRecord = panel.GetLastDisplayedRecord( typeof(Record) );

			Infragistics.Windows.Selection.SelectionStrategyBase strategy = null != activeRecord ? ((Infragistics.Windows.Selection.ISelectionHost)this).GetSelectionStrategyForItem( activeRecord ) : null;
			if ( null != strategy )
				strategy.SelectItemViaKeyboard( activeRecord, shiftKeyDown, ctlKeyDown, false );
		}
		#endregion //SelectFirstOrLastDisplayedRecord

		#region SetupAsyncAutoSize

		/// <summary>
		/// Schedules one deferred auto-size pass at Normal priority. It also wires OnLayoutUpdated,
		/// so the pass runs from whichever fires first; ProcessPendingAutoSizeOperations aborts the
		/// other if it is still pending. It does nothing during processing, with no pending work,
		/// or with a pass already scheduled.
		/// </summary>
		private void SetupAsyncAutoSize()
		{
			if (this._processingFieldAutoSize)
				return;

			// Check to see if we have any operations
			if (this._fieldLayoutsAutoSizePending == null || this._fieldLayoutsAutoSizePending.Count == 0)
				return;

			// If we already have a pending operation, no need to schedule another one.
			if (this._pendingFieldAutoSize != null)
				return;

			// Turn on AutoSize
			this._pendingFieldAutoSize = this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
				new System.Windows.Threading.DispatcherOperationCallback(this.OnPerformFieldAutoSize), null);

			WireLayoutUpdated(new GridUtilities.MethodDelegate(this.OnLayoutUpdated));
		}

		#endregion //SetupAsyncAutoSize

        #region ShouldResizeSiblingField

        /// <summary>
        /// Decides whether a sibling field item resizes along with the item being resized. Along X,
        /// a sibling resizes when its column span ends where the target's ends. It also resizes
        /// when it starts at or before the target and ends past it, but then its rendered bounds
        /// must cover the resizable item's full width. Example: target Column 2 with ColumnSpan 1
        /// ends at 3; a sibling at Column 1 with span 2 also ends at 3 and resizes. A sibling at
        /// Column 0 with span 4 gets the bounds check. The Y axis applies the same rules to rows.
        /// </summary>
        private bool ShouldResizeSiblingField(System.Windows.FrameworkElement resizableItem, DataItemPresenter siblingFieldItem, bool resizeInXAxis, ref Field.FieldGridPosition targetPosition, ref Field.FieldGridPosition siblingPosition)
        {
            bool shouldResize = false;
            bool containanize = false;

            // if we are resizing in the X axis, we should only resize fieldItems in the record that
            // left in line with the resizableItem or extend past the resizableItem
            if (resizeInXAxis)
            {
                // if the fieldItem starts in the same column as the resizableItem, resize it
                if (siblingPosition.Column + siblingPosition.ColumnSpan == targetPosition.Column + targetPosition.ColumnSpan)
                {
                    shouldResize = true;
                }
                else if ((siblingPosition.Column <= targetPosition.Column) &&
                    (siblingPosition.Column + siblingPosition.ColumnSpan > targetPosition.Column + targetPosition.ColumnSpan))
                {
                    shouldResize = true;
                    containanize = true;
                }
            }
            else // if we are resizing in the Y axis, we should only resize fieldItems in the column that
            // sits above in line with the column beneath the resizableItem or extends past the resizableItem
            {
                // if the fieldItem starts in the same column as the resizableItem, resize it
                if (siblingPosition.Row + siblingPosition.RowSpan == targetPosition.Row + targetPosition.RowSpan)
                {
                    shouldResize = true;
                }
                else if (siblingPosition.Row <= targetPosition.Row &&
                    siblingPosition.Row + siblingPosition.RowSpan > targetPosition.Row + targetPosition.RowSpan)
                {
                    shouldResize = true;
                    containanize = true;
                }
            }
            if (shouldResize)
            {
                if (containanize)
                {
                    System.Windows.Point topLeft = new System.Windows.Point();
                    System.Windows.Point bottomRight = new System.Windows.Point(resizableItem.ActualWidth, resizableItem.ActualHeight);

                    // The sibling's corners are translated into the resizable item's coordinates,
                    // where that item spans from 0 to its actual size.
                    System.Windows.Point fieldTopLeft = siblingFieldItem.TranslatePoint(new System.Windows.Point(), resizableItem);
                    System.Windows.Point fieldBottomRight = siblingFieldItem.TranslatePoint(new System.Windows.Point(siblingFieldItem.ActualWidth, siblingFieldItem.ActualHeight), resizableItem);

                    if ( resizeInXAxis )
                    {
                        // if our origin field's Left is passed the resizableItem's Left
                        if (fieldTopLeft.X <= topLeft.X && fieldBottomRight.X >= bottomRight.X)
                            return (true);
                        else
                            return (false);
                    }
                    else // if our origin field's Top is passed the resizableItem's Top
                    {
                        if (fieldTopLeft.Y <= topLeft.Y && fieldBottomRight.Y >= bottomRight.Y)
                            return (true);
                        else
                            return (false);
                    }
                }
                else
                    return (true);
            }
            return (false);
        }

        #endregion //ShouldResizeSiblingField		

        #region UnwireDataSourceRootList

        /// <summary>
        /// Removes the change listener from whichever weak event managers match the root list's
        /// interfaces; a list implementing both has both removed. Only the list reference is
        /// cleared, not the listener. When either field is null nothing changes.
        /// </summary>
        private void UnwireDataSourceRootList()
        {
            if (_dataSourceRootList == null || _dataSourceRootListChangeListener == null)
                return;

            if (_dataSourceRootList is System.Collections.Specialized.INotifyCollectionChanged)
                System.Collections.Specialized.CollectionChangedEventManager.RemoveListener(_dataSourceRootList as System.Collections.Specialized.INotifyCollectionChanged, _dataSourceRootListChangeListener);

            if (_dataSourceRootList is System.ComponentModel.IBindingList)
                Infragistics.Windows.Helpers.BindingListChangedEventManager.RemoveListener(_dataSourceRootList as System.ComponentModel.IBindingList, _dataSourceRootListChangeListener);

			_dataSourceRootList = null;
		}

        #endregion //UnWireDataSourceRootList 

		#region UpdateScrollBarVisibility
		/// <summary>
		/// Copies the current view's scroll bar visibilities into the read-only properties; with no
		/// view they keep their values.
		/// </summary>
		private void UpdateScrollBarVisibility( )
		{
			ViewBase view = this.CurrentViewInternal;
            if ( null == view )
				return;

			var newHVisibility = view.HorizontalScrollBarVisibility;
			var newVVisibility = view.VerticalScrollBarVisibility;

            this.SetValue(HorizontalScrollBarVisibilityPropertyKey, KnownBoxes.FromValue(newHVisibility));
            this.SetValue(VerticalScrollBarVisibilityPropertyKey, KnownBoxes.FromValue(newVVisibility));
		}
		#endregion //UpdateScrollBarVisibility

		#region UpdateSelectedItems
		/// <summary>
		/// Makes SelectedItems match selected and updates each item's selected state. The old
		/// selection is copied only when automation listeners exist, so selection events can be
		/// raised afterward.
		/// </summary>
		private void UpdateSelectedItems(SelectedItemHolder selected)
		{
			SelectedItemHolder oldSelection = null;
			if (System.Windows.Automation.Peers.AutomationPeer.ListenerExists(System.Windows.Automation.Peers.AutomationEvents.SelectionPatternOnInvalidated) ||
				System.Windows.Automation.Peers.AutomationPeer.ListenerExists(System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementAddedToSelection) ||
				System.Windows.Automation.Peers.AutomationPeer.ListenerExists(System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection) ||
				System.Windows.Automation.Peers.AutomationPeer.ListenerExists(System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementSelected))
			{
				// retain old selection
				oldSelection = new SelectedItemHolder(this);
				if (this.SelectedItems.HasCells)
					oldSelection.Cells.InternalAddRange(this.SelectedItems.Cells);
				if (this.SelectedItems.HasRecords)
					oldSelection.Records.InternalAddRange(this.SelectedItems.Records);
				if (this.SelectedItems.HasFields)
					oldSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
			}

			// Cells and records are handled in two passes. Current items missing from the new set
			// are deselected, then every item in the new set is selected, so items in both are
			// never deselected.
			if ( this.SelectedItems.HasCells )
			{
				SelectedCellCollection cells = this.SelectedItems.Cells;

				for ( int i = 0; i < cells.Count; i++)
				{
					Cell cell = cells[i];

					if ( false == selected.HasCells || false == selected.Cells.Contains( cell ) )
						cell.InternalSelect( false );
				}
			}

			if ( selected.HasCells )
			{
				foreach ( Cell cell in selected.Cells )
					cell.InternalSelect( true );
			}

			if ( this.SelectedItems.HasRecords )
			{
				SelectedRecordCollection records = this.SelectedItems.Records;

				for ( int i = 0; i < records.Count; i++ )
				{
					Record record = this.SelectedItems.Records[ i ];

					if ( false == selected.HasRecords || false == selected.Records.Contains( record ) )
						record.InternalSelect( false );
				}
			}

			if ( selected.HasRecords )
			{
				foreach ( Record record in selected.Records )
					record.InternalSelect( true );
			}

			// Fields are handled as a whole: if the field selection differs, every currently
			// selected field is deselected before the new ones are selected.
			if ( this.SelectedItems.HasFields && false == this.SelectedItems.IsSelectionSameForItemType( typeof( Field ), selected ) )
			{
				for ( int i = 0; i < this.SelectedItems.Fields.Count; i++ )
				{
					Field field = this.SelectedItems.Fields[ i ];

					field.InternalSelect( false );
				}
			}

			if ( selected.HasFields )
			{
				for ( int i = 0; i < selected.Fields.Count; i++ )
				{
					Field field = selected.Fields[ i ];
					field.InternalSelect( true );
				}
			}

			// The collections' contents are replaced only after all selection flags have been
			// updated.
			this.SelectedItems.Records.InternalSetList( selected.Records );
			this.SelectedItems.Cells.InternalSetList( selected.Cells );
			this.SelectedItems.Fields.InternalSetList( selected.Fields );

			if (oldSelection != null)
				Infragistics.Windows.Automation.Peers.DataPresenter.ListAutomationPeerHelper.RaiseAutomationSelectionEvents(oldSelection, this.SelectedItems);
		}

		#endregion //UpdateSelectedItems

		#region VerifyActiveRecordNotDeleted
		/// <summary>
		/// When the active record is a deleted DataRecord, the active cell and then the active
		/// record are cleared, in both their fields and their properties. Other record types are
		/// left as they are.
		/// </summary>
		private void VerifyActiveRecordNotDeleted()
		{
			DataRecord dr = _activeRecord as DataRecord;
			if ( null != dr && dr.IsDeleted )
			{
				if ( null != _activeCell )
				{
					_activeCell = null;
					this.ActiveCell = null;
				}
				_activeRecord = null;
				this.ActiveRecord = null;
			}
		}
		#endregion //VerifyActiveRecordNotDeleted

		#region VerifyContentSiteGrid
		/// <summary>
		/// Rebuilds the content site from the template's PART_ContentSiteGrid part. The previous
		/// grid is first removed from the logical children. If the part is missing the method
		/// returns; if the part is not a Grid it throws NotSupportedException.
		/// </summary>
		private void VerifyContentSiteGrid()
		{
			if ( null != _contentSiteGrid )
				this._logicalChildren.Remove( _contentSiteGrid );

			System.Windows.DependencyObject contentSiteGrid = this.GetTemplateChild( "PART_ContentSiteGrid" );

			if ( null == contentSiteGrid )
				return;

			System.Windows.Controls.Grid newContentSiteGrid = contentSiteGrid as System.Windows.Controls.Grid;

			if ( null == newContentSiteGrid )
				throw new System.NotSupportedException(GetString("LE_NotSupportedException_4", new object[] { "Grid", "PART_ContentSiteGrid", "DataPresenterBase", contentSiteGrid.GetType().Name }));

			System.Windows.Controls.Grid oldContentSiteGrid = _contentSiteGrid;
			_contentSiteGrid = newContentSiteGrid;

			_contentSiteGrid.RowDefinitions.Clear();

			/* Build up the row definitions... */ 
			int groupByAreaRow = 0, dataAreaRow = 1;
			this.GetGroupByAndDataAreaRows( ref groupByAreaRow, ref dataAreaRow );

			// Two rows are built: the group-by row is Auto and the other row is Star. Example:
			// groupByAreaRow 0 gives an Auto row 0 and a Star row 1; groupByAreaRow 1 gives a Star
			// row 0 and an Auto row 1.
			if ( groupByAreaRow == 0 )
				_contentSiteGrid.RowDefinitions.Add( new System.Windows.Controls.RowDefinition( ) { Height = System.Windows.GridLength.Auto } );
			else
				_contentSiteGrid.RowDefinitions.Add( new System.Windows.Controls.RowDefinition( ) { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) } );

			if ( groupByAreaRow == 1 )
				_contentSiteGrid.RowDefinitions.Add( new System.Windows.Controls.RowDefinition( ) { Height = System.Windows.GridLength.Auto } );
			else
				_contentSiteGrid.RowDefinitions.Add( new System.Windows.Controls.RowDefinition( ) { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) } );

			// A new data-area grid is created on every call and placed in the data-area row.
			_dataAreaGrid = new System.Windows.Controls.Grid();

			System.Windows.Controls.Grid.SetRow( _dataAreaGrid, dataAreaRow );

			_contentSiteGrid.Children.Add( _dataAreaGrid );

			/* Add content */
			RecordListControl rlc = this.CurrentRecordListControl;

			if ( rlc != null )
				_dataAreaGrid.Children.Add( rlc );

			_contentSiteDataAreaContent = rlc;

			// If there is a GroupByArea that is in the old container from an unresolved area
			// then make sure it is detached from that container.
			System.Windows.Controls.Grid containingGrid = null;

			GroupByAreaBase currentGroupByArea = this.GetGroupByAreaResolved( false );

            if (currentGroupByArea != null)
				containingGrid = currentGroupByArea.Parent as System.Windows.Controls.Grid;

			// The group-by area is detached only when it still sits in the previous content site
			// grid.
			if (containingGrid != null && containingGrid != _contentSiteGrid && containingGrid == oldContentSiteGrid)
				containingGrid.Children.Remove(currentGroupByArea);

			/* Update the grouping area */
			this.VerifyGroupByAreaLocation();

			/* If a datasource was set we can now correctly initialize the recordmanager */
			// Also when the items are initialized we may be binding to an item from this.
			//
			if ( this.DataSource != null || this._dataItems != null && this._dataItems.Count > 0 )
				this.InitializeRecordManagerDataSource( );
		}
		#endregion VerifyContentSiteGrid
		#endregion //Private methods
		#endregion //Methods
	}
}
