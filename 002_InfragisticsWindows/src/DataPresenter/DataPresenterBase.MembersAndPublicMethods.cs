/*
 * Gathers private and internal helpers of the data presenter together with its public methods for
 * scrolling items into view, clearing customizations and undo history, and running commands.
 * Several version counters are stored as dependency properties. ScrollCountRecalcVersion is read
 * from a field that a property-changed callback keeps up to date. BringCellIntoView checks its
 * argument, scrolls the cell's record into view, forces a layout pass, and then asks the cell
 * panel and view panel to create and show the cell. Every ExecuteCommand overload ends in
 * ExecuteCommandImpl with events raised.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls; // Panel
using Infragistics.Windows.Controls;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Reporting;


namespace Infragistics.Windows.DataPresenter 
{

	/// <summary>
	/// Base class for Infragistics data presenters.
	/// </summary>
	/// <remarks>
	/// This control serves as a base class for several Infragistics controls that display data to the user.
	/// All data presenting controls derive from this class and expose a common API for presenting the data and interacting with
	/// it.
	/// </remarks>
	/// <seealso cref="XamDataGrid"/>
	/// <seealso cref="XamDataTree"/>
	/// <seealso cref="XamDataCarousel"/>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, IWeakEventListener, ISelectionHost,
		ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IEmbeddedVisualPaginatorFactory
	{
		#region Private Members

		/// <summary>
		/// Stores the new value in the field that the ScrollCountRecalcVersion getter returns, so
		/// reads skip GetValue. The cached value is correct only if this runs on every change of
		/// the property.
		/// </summary>
		private static void OnScrollCountRecalcVersionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dataPresenter = (DataPresenterBase)dependencyObject;
			dataPresenter._cachedScrollCountRecalcVersion = (int)e.NewValue;
		}

		/// <summary>
		/// False when no view is current. Otherwise true only when the view's supported display
		/// mode is FlattenedHierarchical.
		/// </summary>
		internal bool IsFlatView
		{
			get
			{
				ViewBase view = this.CurrentViewInternal;
				return null != view && DataDisplayMode.FlattenedHierarchical == view.SupportedDataDisplayMode;
			}
		}


		/// <summary>
		/// Gets the first data record in the overall scroll record collection.
		/// </summary>
		private DataRecord FirstOverallDataRecord
		{
			get
			{
				// Scans scroll positions upward from 0 and skips any record that is not a data
				// record. For example, if positions 0 and 1 hold other record types and position 2
				// holds a data record, the record at position 2 is returned. The result is null
				// when ScrollCount is 0 or no data record exists.
				ViewableRecordCollection scrollRecords = this.ViewableRecords;

				int numScrollRecords = scrollRecords.ScrollCount;

				for ( int i = 0; i < numScrollRecords; i++ )
				{
					Record record = scrollRecords.GetRecordAtScrollPosition( i );

					if (GridUtilities.IsRecordOfType(record, RecordType.DataRecord))
						return record as DataRecord;
				}

				return null;
			}
		}

		private ScrollBarVisibility HorizontalScrollBarVisibility
		{
			get
			{
				return (ScrollBarVisibility)this.GetValue(HorizontalScrollBarVisibilityProperty);
			}
		}


		/// <summary>
		/// Gets the last data record in the overall scroll record collection.
		/// </summary>
		private DataRecord LastOverallDataRecord
		{
			get
			{
				// Mirrors FirstOverallDataRecord, scanning from ScrollCount - 1 down to 0, so it
				// returns the data record nearest the end, or null.
				ViewableRecordCollection scrollRecords = this.ViewableRecords;

				int numScrollRecords = scrollRecords.ScrollCount;

				for ( int i = numScrollRecords - 1; i >= 0; i-- )
				{
					Record record = scrollRecords.GetRecordAtScrollPosition( i );

					if (GridUtilities.IsRecordOfType(record, RecordType.DataRecord))
						return record as DataRecord;
				}

				return null;
			}
		}

		private void RaiseEventHelper(RoutedEventArgs args)
		{
			// A suppressed routed event is dropped silently, and its handlers never see it.
			if (this.IsEventSuppressed(args.RoutedEvent))
				return;

			this.RaiseEvent(args);
		}

		private void SetPivotMember<T>(ref T member, T newValue) where T : ISelectableItem
		{
			// object.Equals treats two nulls as equal, so reassigning the same item, or null
			// again, does not notify the helper. The old value is captured before assignment so
			// the helper receives both values.
			if (!object.Equals(member, newValue))
			{
				T oldValue = member;
				member = newValue;

				this._fixedScrollHelper.OnPivotItemChanged(oldValue, newValue);
			}
		}

		private ScrollBarVisibility VerticalScrollBarVisibility
		{
			get
			{
				return (ScrollBarVisibility)this.GetValue(VerticalScrollBarVisibilityProperty);
			}
		}

		#endregion //Private Members

		#region Internal Members

		internal virtual bool IsSynchronousControl
		{
			get { return false; }
		}

		internal ItemsPanelTemplate ItemsPanel
		{
			get { return (ItemsPanelTemplate)this.GetValue(ItemsPanelProperty); }
		}

		internal Size LastMeasureSize
		{
			get { return _lastMeasureSize; }
		}

		internal int OverallSortVersion
		{
			get
			{
				return (int)this.GetValue(OverallSortVersionProperty);
			}
			set
			{
				this.SetValue(OverallSortVersionProperty, value);
			}
		}

		private static ListBoxPanelSettings GetPanelSettings(DependencyObject d)
		{
			return (ListBoxPanelSettings)d.GetValue(PanelSettingsProperty);
		}

		private static void SetPanelSettings(DependencyObject d, ListBoxPanelSettings value)
		{
			d.SetValue(PanelSettingsProperty, value);
		}

		internal RecordPresenter PendingActiveRecordPresenter
		{
			get { return _pendingActiveRecordPresenter; }
			set { _pendingActiveRecordPresenter = value; }
		}

		internal int RecordsInViewVersion
		{
			get { return (int)this.GetValue(RecordsInViewVersionProperty); }
		}


		internal int RenderVersion
		{
			get { return _renderVersion; }
		}

		/// <summary>
		/// returns the root RecordListControl (internal)
		/// </summary>
		internal RecordListControl RootRecordListControl
		{
			get { return _rootRecordListControl; }
		}


		internal int ScrollableRecordCountVersion
		{
			get { return (int)this.GetValue(ScrollableRecordCountVersionProperty); }
			set { this.SetValue(ScrollableRecordCountVersionProperty, value); }
		}

		internal int ScrollCountRecalcVersion
		{
			// Returns the field kept by OnScrollCountRecalcVersionChanged, while the setter writes
			// the dependency property.
			get 
			{ 
				// contains cached value
				return _cachedScrollCountRecalcVersion;
			}
			set { this.SetValue(ScrollCountRecalcVersionProperty, value); }
		}

		internal void BumpScrollCountRecalcVersion()
		{
			// The ++ reads through the cached getter and writes through the SetValue setter, which
			// in turn updates the cache through the change callback.
			this.ScrollCountRecalcVersion++;
		}

		internal int ScrollVersion
		{
			get { return (int)this.GetValue(ScrollVersionProperty); }
			set { this.SetValue(ScrollVersionProperty, value); }
		}

		private SelectedItemHolder SelectionSnapshot
		{
			get
			{
				// initialize the selection snapshot
				if ( null == this._selectionSnapshot )
					this._selectionSnapshot = new SelectedItemHolder( this );

				return this._selectionSnapshot;
			}
		}

		internal bool ShouldRaiseCellsInViewChanged
		{
			get
			{
				// True only when at least one handler is attached, so callers can skip work for an
				// event nobody listens to.
				return ( null != this._cellsInViewChangedEventHandler );
			}
		}

		// We need to be able to suppress exceptions.
		//
		internal bool SuppressExportingDataSourceException
		{
			set
			{
				_suppressExportingDataSourceException = value;
			}
			get
			{
				return _suppressExportingDataSourceException;
			}
		}

		#endregion // Internal Members

		#region Public Methods

		public void BringCellIntoView(Cell cell)
		{
			// Arguments are checked in order: null, then a cell missing a field, record or field
			// owner, then a cell belonging to another presenter.
			if (cell == null)
				throw new ArgumentNullException("cell");

			if (cell.Field == null || cell.Record == null || cell.Field.Owner == null)
				throw new ArgumentException(GetString("LE_ArgumentException_4"));

			if (cell.DataPresenter != this)
				throw new ArgumentException(GetString("LE_ArgumentException_5"));

			// The edit state is captured once, so Resume runs only when Suspend ran, even if
			// scrolling changes IsInEditMode. The finally block resumes even when
			// BringCellIntoViewImpl throws.
			bool isInEditMode = cell.IsInEditMode;

			try
			{
				if (isInEditMode)
					this.SuspendEndEditOnScroll();

				this.BringCellIntoViewImpl(cell);
			}
			finally
			{
				if (isInEditMode)
					this.ResumeEndEditOnScroll();
			}
		}

		private void BringCellIntoViewImpl(Cell cell)
		{
			this.BringRecordIntoView(cell.Record);
			// The layout pass makes the record's presenter exist before AssociatedRecordPresenter
			// is read. Without it, a record that was just scrolled in may have no presenter yet.
			this.UpdateLayout();

			DataRecordPresenter recordPresenter = cell.Record.AssociatedRecordPresenter as DataRecordPresenter;

			// Cells are created on demand by the virtualizing cell panel, so the cell is realized
			// before the view panel tries to make it visible. This step is skipped when the
			// record's content is not displayed.
			if (recordPresenter != null && recordPresenter.ShouldDisplayRecordContent)
			{
				DataRecordCellArea cellArea = (DataRecordCellArea)Utilities.GetDescendantFromType(recordPresenter, typeof(DataRecordCellArea), true);
				VirtualizingDataRecordCellPanel cellPanel = cellArea != null ? cellArea.Content as VirtualizingDataRecordCellPanel : null;

				if (cellPanel != null)
					cellPanel.EnsureCellIsCreated(cell);
			}

			IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

			if (viewPanel != null)
				viewPanel.EnsureCellIsVisible(cell);
		}

		public void BringDataItemIntoView(object dataItem, bool recursive)
		{
			if (dataItem == null)
				throw new ArgumentNullException("dataItem");

			// recursive is passed on to the lookup. When no record matches the item, the method
			// returns without error.
			DataRecord record = this.GetRecordFromDataItem(dataItem, recursive);

			if (record == null)
				return;

			this.BringRecordIntoView(record);
		}

		public void BringRecordIntoView(Record record)
		{
			if (record == null)
				throw new ArgumentNullException("record");

			if (record.DataPresenter != this)
				throw new ArgumentException(GetString("LE_ArgumentException_6"));

			// Pending generated-style invalidation is applied before UpdateLayout so that the
			// layout, and the scroll position based on it, reflect current styles.
			if (this._invalidateGeneratedStylesPending)
				this.OnInvalidateGeneratedStyles();

			this.UpdateLayout();

			IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

			if (viewPanel != null)
				viewPanel.EnsureRecordIsVisible(record);
		}

		public void ClearCustomizations(CustomizationType customizations)
		{
			this.CustomizationsManager.ClearCustomizations(customizations);
		}

		public void ClearUndoHistory()
		{
			// Nothing happens when no undo history has been created yet.
			if (this._history != null)
				this._history.Clear();
		}

		public bool ExecuteCommand(CommandWrapper commandWrapper)
		{
			if (commandWrapper == null)
				throw new ArgumentNullException("commandWrapper");

			// Only the wrapped command is used, and it runs with a null parameter.
			return this.ExecuteCommand(commandWrapper.Command, null);
		}

		public bool ExecuteCommand(RoutedCommand command)
		{
			return this.ExecuteCommandImpl(command, null, true);
		}

		public bool ExecuteCommand(RoutedCommand command, object parameter)
		{
			return this.ExecuteCommandImpl(command, parameter, true);
		}

		private bool ExecuteCommandImpl(RoutedCommand command, object commandParameter, bool raiseEvents)
		{
			// Wraps the command and parameter in an ExecuteCommandInfo with a null third argument.
			// The public overloads always pass true for raiseEvents.
			return this.ExecuteCommandImpl(new ExecuteCommandInfo(command, commandParameter, null), raiseEvents);
		}

		#endregion // Public Methods
	}
}
