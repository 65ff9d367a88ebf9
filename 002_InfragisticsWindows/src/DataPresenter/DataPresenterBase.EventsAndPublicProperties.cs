using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Infragistics.Windows;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Reporting;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase

	/// <summary>
	/// The base class from which XamDataGrid and XamDataCarousel derive.
	/// </summary>
	public abstract partial class DataPresenterBase :
			IGControlBase,
			IResizeHost,
			Infragistics.Windows.Selection.ISelectionHost,
			ICommandHost,
			IDeferredScrollHost,
			IViewPanelInfo,
			IAutoResizeHost,
			System.Windows.IWeakEventListener,
			IEmbeddedVisualPaginatorFactory
	{
		#region RecordsInViewChangedDirect

		public event EventHandler<RecordsInViewChangedEventArgs> RecordsInViewChangedDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this._recordsInViewChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this._recordsInViewChangedHandler -= value;
			}
		}
		#endregion //RecordsInViewChangedDirect

		#region RecordUpdateCanceling

		/// <summary>
		/// Called when RecordUpdateCancelingEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnRecordUpdateCanceling(RecordUpdateCancelingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseRecordUpdateCanceling(RecordUpdateCancelingEventArgs args)
		{
			args.RoutedEvent = RecordUpdateCancelingEvent;
			args.Source = this;
			this.OnRecordUpdateCanceling(args);
		}

		/// <summary>
		/// Raised when a record is about to exit edit mode without any changes being saved.
		/// </summary>
		/// <seealso cref="RecordUpdateCanceled"/>
		/// <seealso cref="XamDataGrid.RecordUpdateCanceling"/>
		/// <seealso cref="RecordUpdating"/>
		public event EventHandler<RecordUpdateCancelingEventArgs> RecordUpdateCanceling
		{
			add
			{
				base.AddHandler(DataPresenterBase.RecordUpdateCancelingEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.RecordUpdateCancelingEvent, value);
			}
		}
		#endregion //RecordUpdateCanceling

		#region RecordUpdateCanceled

		/// <summary>
		/// Called when RecordUpdateCanceledEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnRecordUpdateCanceled(RecordUpdateCanceledEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseRecordUpdateCanceled(RecordUpdateCanceledEventArgs args)
		{
			args.RoutedEvent = RecordUpdateCanceledEvent;
			args.Source = this;
			this.OnRecordUpdateCanceled(args);
		}

		/// <summary>
		/// Raised when a record exits edit mode without any changes being saved.
		/// </summary>
		/// <seealso cref="RecordUpdateCanceling"/>
		/// <seealso cref="XamDataGrid.RecordUpdateCanceled"/>
		/// <seealso cref="RecordUpdated"/>
		public event EventHandler<RecordUpdateCanceledEventArgs> RecordUpdateCanceled
		{
			add
			{
				base.AddHandler(DataPresenterBase.RecordUpdateCanceledEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.RecordUpdateCanceledEvent, value);
			}
		}
		#endregion //RecordUpdateCanceled	
	
		#region RecordUpdating

		/// <summary>
		/// Called when RecordUpdatingEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnRecordUpdating(RecordUpdatingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseRecordUpdating(RecordUpdatingEventArgs args)
		{
			args.RoutedEvent = RecordUpdatingEvent;
			args.Source = this;
			this.OnRecordUpdating(args);
		}

		/// <summary>
		/// Raised when a record is about to be updated.
		/// </summary>
		/// <seealso cref="RecordUpdated"/>
		/// <seealso cref="XamDataGrid.RecordUpdating"/>
		/// <seealso cref="RecordUpdateCanceling"/>
		public event EventHandler<RecordUpdatingEventArgs> RecordUpdating
		{
			add
			{
				base.AddHandler(DataPresenterBase.RecordUpdatingEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.RecordUpdatingEvent, value);
			}
		}
		#endregion //RecordUpdating

		#region RecordUpdated

		/// <summary>
		/// Called when RecordUpdatedEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnRecordUpdated(RecordUpdatedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseRecordUpdated(RecordUpdatedEventArgs args)
		{
			args.RoutedEvent = RecordUpdatedEvent;
			args.Source = this;
			this.OnRecordUpdated(args);
		}

		/// <summary>
		/// Raised when a record is updated.
		/// </summary>
		/// <seealso cref="RecordUpdating"/>
		/// <seealso cref="XamDataGrid.RecordUpdated"/>
		/// <seealso cref="RecordUpdateCanceled"/>
		public event EventHandler<RecordUpdatedEventArgs> RecordUpdated
		{
			add
			{
				base.AddHandler(DataPresenterBase.RecordUpdatedEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.RecordUpdatedEvent, value);
			}
		}
		#endregion //RecordUpdated	
	
		#region SelectedItemsChanged

		/// <summary>
		/// Called when SelectedItemsChangedEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSelectedItemsChanged(SelectedItemsChangedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseSelectedItemsChangedAsync(Type type)
		{
			if (this._selectedItemsChangePending != null)
				return;

			this._selectedItemsChangePending = type;
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new GridUtilities.MethodDelegate(this.ProcessSelectedItemsChanged));
		}

		internal void ProcessSelectedItemsChanged()
		{
			if (null == this._selectedItemsChangePending)
				return;

			this.RaiseSelectedItemsChanged(new SelectedItemsChangedEventArgs(this._selectedItemsChangePending));
		}

		internal void RaiseSelectedItemsChanged(SelectedItemsChangedEventArgs args)
		{
			this._selectedItemsChangePending = null;
			args.RoutedEvent = SelectedItemsChangedEvent;
			args.Source = this;
			this.OnSelectedItemsChanged(args);

			IViewPanel viewPanel = this.CurrentPanel as IViewPanel;
			if (viewPanel != null)
				viewPanel.OnSelectedItemsChanged();
		}

		/// <summary>
		/// Raised when the selection changes.
		/// </summary>
		/// <seealso cref="SelectedItemsChanging"/>
		/// <seealso cref="XamDataGrid.SelectedItemsChanged"/>
		public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged
		{
			add
			{
				base.AddHandler(DataPresenterBase.SelectedItemsChangedEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.SelectedItemsChangedEvent, value);
			}
		}
		#endregion //SelectedItemsChanged	
    
		#region SelectedItemsChanging

		/// <summary>
		/// Called when SelectedItemsChangingEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSelectedItemsChanging(SelectedItemsChangingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseSelectedItemsChanging(SelectedItemsChangingEventArgs args)
		{
			args.RoutedEvent = SelectedItemsChangingEvent;
			args.Source = this;
			this.OnSelectedItemsChanging(args);
		}

		/// <summary>
		/// Raised before the selection changes.
		/// </summary>
		/// <seealso cref="SelectedItemsChanged"/>
		/// <seealso cref="XamDataGrid.SelectedItemsChanging"/>
		public event EventHandler<SelectedItemsChangingEventArgs> SelectedItemsChanging
		{
			add
			{
				base.AddHandler(DataPresenterBase.SelectedItemsChangingEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.SelectedItemsChangingEvent, value);
			}
		}
		#endregion //SelectedItemsChanging	
    
		#region Sorting

		/// <summary>
		/// Called when SortingEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSorting(SortingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseSorting(SortingEventArgs args)
		{
			args.RoutedEvent = SortingEvent;
			args.Source = this;
			this.OnSorting(args);
		}

		/// <summary>
		/// Raised before records are re-sorted.
		/// </summary>
		/// <seealso cref="Sorted"/>
		/// <seealso cref="XamDataGrid.Sorting"/>
		public event EventHandler<SortingEventArgs> Sorting
		{
			add
			{
				base.AddHandler(DataPresenterBase.SortingEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.SortingEvent, value);
			}
		}
		#endregion //Sorting	
    
		#region Sorted

		/// <summary>
		/// Called when SortedEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSorted(SortedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseSorted(SortedEventArgs args)
		{
			args.RoutedEvent = SortedEvent;
			args.Source = this;
			this.OnSorted(args);
		}

		/// <summary>
		/// Raised after records are re-sorted.
		/// </summary>
		/// <seealso cref="Sorting"/>
		/// <seealso cref="XamDataGrid.Sorted"/>
		public event EventHandler<SortedEventArgs> Sorted
		{
			add
			{
				base.AddHandler(DataPresenterBase.SortedEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.SortedEvent, value);
			}
		}
		#endregion //Sorted
    
        #region SummaryResultChanged

        /// <summary>
        /// Called when SummaryResultChangedEvent is raised on the control. 
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected virtual void OnSummaryResultChanged(SummaryResultChangedEventArgs args)
        {
            this.RaiseEventHelper(args);
        }
        internal void RaiseSummaryResultChanged(SummaryResultChangedEventArgs args)
        {
            args.RoutedEvent = SummaryResultChangedEvent;
            args.Source = this;
            this.OnSummaryResultChanged(args);
        }

        /// <summary>
        /// Raised when a SummaryResult has changed.
        /// </summary>
        /// <seealso cref="XamDataGrid.SummaryResultChanged"/>
        /// <seealso cref="SummaryResult"/>
        public event EventHandler<SummaryResultChangedEventArgs> SummaryResultChanged
        {
            add
            {
                base.AddHandler(DataPresenterBase.SummaryResultChangedEvent, value);
            }
            remove
            {
                base.RemoveHandler(DataPresenterBase.SummaryResultChangedEvent, value);
            }
        }
        #endregion //SummaryResultChanged	
    
		#region SummarySelectionControlClosed

		/// <summary>
		/// Called when SummarySelectionControlClosedEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSummarySelectionControlClosed(SummarySelectionControlClosedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseSummarySelectionControlClosed(SummarySelectionControlClosedEventArgs args)
		{
			args.RoutedEvent = SummarySelectionControlClosedEvent;
			args.Source = this;
			this.OnSummarySelectionControlClosed(args);
		}

		/// <summary>
		/// Raised after the summary selection control is closed.
		/// </summary>
		/// <seealso cref="XamDataGrid.SummarySelectionControlClosed"/>
		/// <seealso cref="SummarySelectionControlOpening"/>
		public event EventHandler<SummarySelectionControlClosedEventArgs> SummarySelectionControlClosed
		{
			add
			{
				base.AddHandler(DataPresenterBase.SummarySelectionControlClosedEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.SummarySelectionControlClosedEvent, value);
			}
		}
		#endregion //SummarySelectionControlClosed	
    
		#region SummarySelectionControlOpening

		/// <summary>
		/// Called when SummarySelectionControlOpeningEvent is raised on the control. 
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnSummarySelectionControlOpening(SummarySelectionControlOpeningEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		internal void RaiseSummarySelectionControlOpening(SummarySelectionControlOpeningEventArgs args)
		{
			args.RoutedEvent = SummarySelectionControlOpeningEvent;
			args.Source = this;
			this.OnSummarySelectionControlOpening(args);
		}

		/// <summary>
		/// Raised before the summary selection control is opened.
		/// </summary>
		/// <seealso cref="XamDataGrid.SummarySelectionControlOpening"/>
		/// <seealso cref="SummarySelectionControlClosed"/>
		public event EventHandler<SummarySelectionControlOpeningEventArgs> SummarySelectionControlOpening
		{
			add
			{
				base.AddHandler(DataPresenterBase.SummarySelectionControlOpeningEvent, value);
			}
			remove
			{
				base.RemoveHandler(DataPresenterBase.SummarySelectionControlOpeningEvent, value);
			}
		}
		#endregion //SummarySelectionControlOpening	

		#region ActiveDataItem

		private static object CoerceActiveDataItem(DependencyObject target, object value)
		{
			DataPresenterBase dp = target as DataPresenterBase;
			return dp.SynchDataItemValue(value);
		}

		private static void OnActiveDataItemChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			Debug.Assert(dependencyObject is DataPresenterBase, "Invalid instance of 'dependencyObject'");

			DataPresenterBase dataPresenter = (DataPresenterBase)dependencyObject;
			dataPresenter.SynchDataItemValue(e.NewValue);
		}

		private object SynchDataItemValue(object value)
		{
			DataRecord activeRecord = this.ActiveRecord as DataRecord;

			if (null == value)
			{
				if (activeRecord != null && activeRecord.DataItem != null)
				{
					this.ActiveRecord = null;
				}
				else
				{
					return value;
				}
			}
			else
			{
				// compare the cached data item for comparison with the new value
				if (null != activeRecord && null != activeRecord.DataItemForComparison
					&& activeRecord.DataItemForComparison == DataBindingUtilities.GetObjectForComparison(value))
				{
					return value;
				}

				DataRecord record = this.GetRecordFromDataItem(value, true) as DataRecord;
				if (record != null && !object.ReferenceEquals(record, this.ActiveRecord))
				{
					this.ActiveRecord = record;
				}
			}

			activeRecord = this.ActiveRecord as DataRecord;
			return null != activeRecord ? activeRecord.DataItem : null;
        }

		/// <summary>
		/// Returns or sets the data item of the active record.
		/// </summary>
		/// <seealso cref="ActiveRecord"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ActiveDataItem
		{
			get
			{
				return this.GetValue(DataPresenterBase.ActiveDataItemProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.ActiveDataItemProperty, value);
			}
		}
		#endregion //ActiveDataItem

		#region ActiveCell

		private static void OnActiveCellChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			Debug.Assert(dependencyObject is DataPresenterBase, "Invalid instance of 'dependencyObject'");

			DataPresenterBase dataPresenter = (DataPresenterBase)dependencyObject;
			Cell newValue = (Cell)e.NewValue;

			if (null == newValue &&
				DependencyProperty.UnsetValue == dataPresenter.ReadLocalValue(DataPresenterBase.ActiveCellProperty))
			{
				OnCoerceActiveCell(dataPresenter, null);

				if (null != dataPresenter._activeCell)
					dataPresenter.ActiveCell = dataPresenter._activeCell;
			}
		}

		private static object OnCoerceActiveCell(DependencyObject target, object value)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;

			if (null != dataPresenter)
			{
				if (null == value && dataPresenter._clearingActiveCell)
				{
					dataPresenter._activeCell = null;
					return null;
				}

				dataPresenter._cachedLastActiveCell = dataPresenter._activeCell;

				dataPresenter.SetActiveCell(value as Cell);

				dataPresenter._cachedLastActiveCell = null;

				return dataPresenter._activeCell;
			}

			return null;
		}

		/// <summary>
		/// Returns or sets the currently active cell.
		/// </summary>
		/// <seealso cref="DataPresenterBase.ActiveRecord"/>
		/// <seealso cref="FieldSettings.AllowEditing"/>
		/// <seealso cref="FieldSettings.CellClickAction"/>
		/// <seealso cref="Record.IsActive"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Cell ActiveCell
		{
			get
			{
				this.VerifyActiveRecordNotDeleted();
				return this._activeCell;
			}
			set
			{
				base.SetValue(DataPresenterBase.ActiveCellProperty, value);
			}
		}
		#endregion //ActiveCell

		#region ActiveRecord

		private static void OnActiveRecordChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			Debug.Assert(dependencyObject is DataPresenterBase, "Invalid instance of 'dependencyObject'");

			DataPresenterBase dataPresenter = (DataPresenterBase)dependencyObject;
			Record newValue = (Record)e.NewValue;

			if (null == newValue &&
				DependencyProperty.UnsetValue == dataPresenter.ReadLocalValue(DataPresenterBase.ActiveRecordProperty))
			{
				OnCoerceActiveRecord(dataPresenter, null);

				if (null != dataPresenter._activeRecord)
					dataPresenter.ActiveRecord = dataPresenter._activeRecord;
			}

			DataRecord activeRecord = dataPresenter.ActiveRecord as DataRecord;
			dataPresenter.ActiveDataItem = null != activeRecord ? activeRecord.DataItem : null;

			dataPresenter.ClearPendingActiveRecordPresenter();
		}

		private static object OnCoerceActiveRecord(DependencyObject target, object value)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;

			if (null != dataPresenter)
			{
				dataPresenter.SetActiveRecord(value as Record, true);

				return dataPresenter._activeRecord;
			}

			return null;
		}


		/// <summary>
		/// Returns or sets the currently active record.
		/// </summary>
		/// <seealso cref="ActiveDataItem"/>
		/// <seealso cref="Record.IsActive"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Record ActiveRecord
		{
			get
			{
				this.VerifyActiveRecordNotDeleted();
				return this._activeRecord;
			}
			set
			{
				base.SetValue(DataPresenterBase.ActiveRecordProperty, value);
			}
		}

		internal Record ActiveRecordInternal
		{
			get
			{
				return this._activeRecord;
			}
		}
		#endregion //ActiveRecord	
        
		#region AutoFit

		private static void OnAutoFitChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
            DataPresenterBase dataPresenter = target as DataPresenterBase;
            if (null != dataPresenter)
            {
                bool? newValue = (bool?)e.NewValue;
				dataPresenter._cachedAutoFit = newValue;
                dataPresenter.UpdateScrollBarVisibility();

                // Updating the AutoFit requires regenerating the styles since the autofit
                // is passed into the field styles.
                //
                dataPresenter.InvalidateGeneratedStylesAsync();

            }
		}
        
		/// <summary>
		/// Returns or sets a value that determines if the fields will automatically stretch to fill the width of the container.
		/// </summary>
		/// <seealso cref="AutoFitResolved"/>
		[TypeConverter(typeof(Infragistics.Windows.Helpers.NullableConverter<bool>))]
		[Bindable(true)]
		public bool? AutoFit
		{
            get
            {
				return this._cachedAutoFit;
            }
			set
			{
				base.SetValue(DataPresenterBase.AutoFitProperty, value);
			}
		}

        /// <summary>
        /// Returns a value indicating whether the fields will fill the width of the area 
        /// in which the control appears.
        /// </summary>
		/// <seealso cref="AutoFit" />
        public bool AutoFitResolved
		{
            get
            {
				if (this._cachedAutoFit == null)
                    return this.CurrentViewInternal.DefaultAutoFit;

				return this._cachedAutoFit.Value;
            }
        }

		#endregion //AutoFit

		#region BindToSampleData

		private static void OnBindToSampleDataChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;
			if (null != dataPresenter)
			{
				if ((bool)e.NewValue)
				{
					dataPresenter.DataSource = DataBindingUtilities.GetSampleData();
				}
				else
				{
					if (dataPresenter.DataSource == DataBindingUtilities.GetSampleData())
						dataPresenter.DataSource = null;
				}
			}
		}

		/// <summary>
		/// Returns or sets a value indicating whether the control should be bound to sample data
		/// as opposed to actual data.
		/// </summary>
		/// <seealso cref="DataSource"/>
		[DefaultValue(false)]
		public bool BindToSampleData
		{
			get
			{
				return (bool)this.GetValue(DataPresenterBase.BindToSampleDataProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.BindToSampleDataProperty, value);
			}
		}
		#endregion //BindToSampleData
        
		#region CellContainerGenerationMode
        
		private static void OnCellContainerGenerationModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dataPresenter = dependencyObject as DataPresenterBase;
			CellContainerGenerationMode generationMode = (CellContainerGenerationMode)e.NewValue;

			dataPresenter._cachedCellContainerGenerationMode = generationMode;

			dataPresenter.InvalidateGeneratedStyles(true, false);
		}

		/// <summary>
		/// Returns or sets how cell containers are generated.
		/// </summary>
		public CellContainerGenerationMode CellContainerGenerationMode
		{
			get
			{
				return (CellContainerGenerationMode)this.GetValue(DataPresenterBase.CellContainerGenerationModeProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.CellContainerGenerationModeProperty, value);
			}
		}
		#endregion //CellContainerGenerationMode	

		#region ClipboardCellDelimiter

		/// <summary>
		/// Returns or sets a string with which to surround each cell value when exporting to the Clipboard.
		/// </summary>
		/// <seealso cref="ClipboardRecordSeparator"/>
		/// <seealso cref="ClipboardCellSeparator"/>
		[Bindable(true)]
		public string ClipboardCellDelimiter
		{
			get
			{
				return (string)this.GetValue(DataPresenterBase.ClipboardCellDelimiterProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.ClipboardCellDelimiterProperty, value);
			}
		}

		#endregion //ClipboardCellDelimiter

		#region ClipboardCellSeparator

		/// <summary>
		/// Returns or sets a string with which to delimit cell values when exporting to the Clipboard.
		/// </summary>
		/// <seealso cref="ClipboardRecordSeparator"/>
		/// <seealso cref="ClipboardCellDelimiter"/>
		[Bindable(true)]
		public string ClipboardCellSeparator
		{
			get
			{
				return (string)this.GetValue(DataPresenterBase.ClipboardCellSeparatorProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.ClipboardCellSeparatorProperty, value);
			}
		}
		#endregion //ClipboardCellSeparator

		#region ClipboardRecordSeparator

		/// <summary>
		/// Returns or sets a string with which to delimit data records when exporting to the Clipboard.
		/// </summary>
		/// <seealso cref="ClipboardCellSeparator"/>
		/// <seealso cref="ClipboardCellDelimiter"/>
		[Bindable(true)]
		public string ClipboardRecordSeparator
		{
			get
			{
				return (string)this.GetValue(DataPresenterBase.ClipboardRecordSeparatorProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.ClipboardRecordSeparatorProperty, value);
			}
		}
		#endregion //ClipboardRecordSeparator

		#region CurrentView

		#region GetCurrentView Method
		/// <summary>
		/// Returns the current view.
		/// </summary>
		/// <param name="d">Dependency object on which to retrieve the property value from</param>
		/// <returns>The value of the resolved property.</returns>
		/// <remarks>
		/// <para class="body">Note: this method has been exposed for data binding purposes. Client should not call or have a reason to call this method.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ViewBase GetCurrentView(DependencyObject d)
		{
			return (ViewBase)d.GetValue(DataPresenterBase.CurrentViewProperty);
		}
		#endregion //GetCurrentView Method

		#region SetCurrentView Method

		/// <summary>
		/// Sets the value of the CurrentView attached property on the specified object.
		/// </summary>
		/// <param name="d">Dependency object on which to set the property</param>
		/// <param name="value">Value to set</param>
		/// <remarks>
		/// <para class="body">Note: this method has been exposed for data binding purposes. Client should not call or have a reason to call this method.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetCurrentView(DependencyObject d, ViewBase value)
		{
			d.SetValue(DataPresenterBase.CurrentViewProperty, value);
		}
		#endregion //SetCurrentView Method

		#endregion //CurrentView

		#region DataItems

		/// <summary>
		/// Returns the collection of data items that were added directly to the control.
		/// </summary>
		/// <seealso cref="RecordManager.Records"/>
		/// <seealso cref="RecordManager.ViewableRecords"/>
		/// <seealso cref="DataPresenterBase.DataSource"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataItemsCollection DataItems
		{
			get
			{
				if (null == this._dataItems)
				{
					this._dataItems = new DataPresenterBase.DataItemsCollection(this);
				}

				return this._dataItems;
			}
		}
		#endregion //DataItems		
    
		#region DataSource
		
		/// <summary>
		/// Returns or sets the data source of the control.
		/// </summary>
		/// <seealso cref="DataPresenterBase.DataItems"/>
		/// <seealso cref="DataSourceResetBehavior"/>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnumerable DataSource
		{
			get
			{
				return (IEnumerable)this.GetValue(DataPresenterBase.DataSourceProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.DataSourceProperty, value);
			}
		}
		#endregion //DataSource	
    
		#region DataSourceResetBehavior

		/// <summary>
		/// Returns or sets the behavior to be taken when the DataSource is reset.
		/// </summary>
		/// <seealso cref="DataSource"/>
		/// <seealso cref="DataPresenterBase.ActiveDataItem"/>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataSourceResetBehavior DataSourceResetBehavior
		{
			get
			{
				return (DataSourceResetBehavior)this.GetValue(DataSourceResetBehaviorProperty);
			}
			set
			{
				this.SetValue(DataSourceResetBehaviorProperty, value);
			}
		}
		#endregion //DataSourceResetBehavior	
    
		#region DefaultFieldLayout

		/// <summary>
		/// Returns or sets the field layout that should be used by default.
		/// </summary>
		/// <seealso cref="FieldLayout"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FieldLayout DefaultFieldLayout
		{
			get
			{
				if (null == this._defaultLayout &&
					null != this._fieldLayouts &&
					this._fieldLayouts.Count > 0)
				{
                    // If the record manager already has a field layout use that one.
                    //
                    if ( this.RecordManager != null && this.RecordManager.FieldLayout != null )
                        return this.RecordManager.FieldLayout;

					return this._fieldLayouts.GetDefaultFieldLayout();
				}

				return this._defaultLayout;
			}
			set
			{
				if (null != value && false == this.FieldLayouts.Contains(value))
					throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_3"));

				this._defaultLayout = value;
			}

		}
		#endregion //DefaultFieldLayout		

		#region FieldLayouts

		/// <summary>
        /// Returns the collection of field layouts.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FieldLayoutCollection FieldLayouts
        {
            get
            {
                if (null == this._fieldLayouts)
                    this._fieldLayouts = new FieldLayoutCollection(this);

                return this._fieldLayouts;
            }
        }

		internal FieldLayoutCollection FieldLayoutsIfAllocated
		{
			get { return this._fieldLayouts; }
		}

		/// <summary>
        /// Determines if the FieldLayouts should be serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeFieldLayouts()
        {
            return null != this._fieldLayouts && this._fieldLayouts.ShouldSerialize();
        }

        /// <summary>
        /// Clears the FieldLayouts when they need to be serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFieldLayouts()
        {
            if (this.ShouldSerializeFieldLayouts())
                this._fieldLayouts.Clear();
        }
		#endregion //FieldLayouts

		#region FieldLayoutSettings

		private static object CoerceFieldLayoutSettings(DependencyObject target, object value)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;
			if (value == null && !DesignerProperties.GetIsInDesignMode(dataPresenter))
				return dataPresenter.FieldLayoutSettings;

			return value;
		}

		private void OnFieldLayoutSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (null != this._fieldLayouts)
				foreach (FieldLayout fl in this._fieldLayouts)
					FieldLayout.ProcessFieldLayoutSettingsPropertyChanged(e, this._x_FieldLayoutSettings, this, false, fl, this);

			FieldLayout.ProcessFieldLayoutSettingsPropertyChanged(e, this._x_FieldLayoutSettings, this, true, null, this);
		}

		/// <summary>
		/// Returns an object containing <see cref="FieldLayout"/> settings.
		/// </summary>
		public FieldLayoutSettings FieldLayoutSettings
		{
			get
			{
				if (null == this._x_FieldLayoutSettings &&
					!DesignerProperties.GetIsInDesignMode(this))
				{
					this._x_FieldLayoutSettings = new FieldLayoutSettings();
                    PropertyChangedEventManager.AddListener(this._x_FieldLayoutSettings, this, string.Empty);
                }

				return this._x_FieldLayoutSettings;
			}
			set
			{
				this.SetValue(DataPresenterBase.FieldLayoutSettingsProperty, value);
			}
		}

		internal FieldLayoutSettings FieldLayoutSettingsIfAllocated
		{
			get { return this._x_FieldLayoutSettings; }
		}

		/// <summary>
		/// Determines if the FieldLayoutSettings should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFieldLayoutSettings()
		{
			return null != this._x_FieldLayoutSettings && this._x_FieldLayoutSettings.ShouldSerialize();
		}

		/// <summary>
		/// Resets the FieldLayoutSettings when it is no longer needed to be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFieldLayoutSettings()
		{
			if (this.ShouldSerializeFieldLayoutSettings())
			{
				if (DesignerProperties.GetIsInDesignMode(this))
					this.ClearValue(DataPresenterBase.FieldLayoutSettingsProperty);
				else
					this.FieldLayoutSettings = new FieldLayoutSettings();
			}
		}
		#endregion //FieldLayoutSettings	
    
		#region FieldSettings

		private static object CoerceFieldSettings(DependencyObject target, object value)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;
			if (value == null && !DesignerProperties.GetIsInDesignMode(dataPresenter))
				return dataPresenter.FieldSettings;

			return value;
		}

		private void OnFieldSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (null != this._fieldLayouts)
			{
				foreach (FieldLayout fl in this._fieldLayouts)
				{
					FieldCollection fields = fl.FieldsIfAllocated;

					if (null != fields)
					{
						foreach (Field field in fields)
						{
							Field.ProcessFieldSettingsPropertyChanged(e, this._x_FieldSettings, this, false, false, field, fl, this);
						}
					}

					Field.ProcessFieldSettingsPropertyChanged(e, this._x_FieldSettings, this, false, true, null, fl, this);
				}
			}

			Field.ProcessFieldSettingsPropertyChanged(e, this._x_FieldSettings, this, true, false, null, null, this);
		}

		/// <summary>
		/// Returns an object containing <see cref="Field"/> settings.
		/// </summary>
		public FieldSettings FieldSettings
		{
			get
			{
				if (null == this._x_FieldSettings &&
					!DesignerProperties.GetIsInDesignMode(this))
				{
					this._x_FieldSettings = new FieldSettings();
                    PropertyChangedEventManager.AddListener(this._x_FieldSettings, this, string.Empty);
                }

				return this._x_FieldSettings;
			}
			set
			{
				this.SetValue(DataPresenterBase.FieldSettingsProperty, value);
			}
		}

		internal FieldSettings FieldSettingsIfAllocated
		{
			get { return this._x_FieldSettings; }
		}

		/// <summary>
		/// Determines if the FieldSettings should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFieldSettings()
		{
			return null != this._x_FieldSettings && this._x_FieldSettings.ShouldSerialize();
		}

		/// <summary>
		/// Resets the FieldSettings when it is no longer needed to be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFieldSettings()
		{
			if (this.ShouldSerializeFieldSettings())
			{
				if (DesignerProperties.GetIsInDesignMode(this))
					this.ClearValue(DataPresenterBase.FieldSettingsProperty);
				else
					this.FieldSettings = new FieldSettings();
			}
		}
		#endregion //FieldSettings	
            
		#region GroupByArea

        private static void OnGroupByAreaChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;
			if (dataPresenter != null)
			{
				GroupByArea oldArea = e.OldValue as GroupByArea;
				if (null != oldArea)
				{
					oldArea.InitializeDataPresenter(null);

					if (object.ReferenceEquals(oldArea.Parent, dataPresenter))
						dataPresenter.InternalRemoveLogicalChild(oldArea);
				}

				dataPresenter._groupByArea = e.NewValue as GroupByArea;

				if (null != dataPresenter._groupByArea)
				{
					dataPresenter._groupByArea.InitializeDataPresenter(dataPresenter);

					if (dataPresenter.IsInitialized && null == dataPresenter._groupByArea.Parent)
						dataPresenter.InternalAddLogicalChild(dataPresenter._groupByArea);
				}

				dataPresenter.SetGroupByAreaStyle();
				dataPresenter.VerifyGroupByAreaLocation();
			}
		}

        private void SetGroupByAreaStyle()
		{
			if (null == this._groupByArea)
				return;

			Style ss = this.GroupByAreaStyle;
			if (null != ss && ss != this._groupByArea.Style)
				this._groupByArea.Style = ss;
		}

		/// <summary>
		/// Returns or sets the <see cref="GroupByArea"/> control associated with this DataPresenter.
		/// </summary>
		/// <seealso cref="GroupByAreaProperty"/>
		/// <seealso cref="GroupByAreaLocation"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleSelector"/>
		/// <seealso cref="GroupByAreaFieldLabelStyle"/>
		/// <seealso cref="GroupByAreaMode"/>
		[Bindable(true)]
		public GroupByArea GroupByArea
		{
			get
			{
				return this._groupByArea;
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaProperty, value);
			}
		}

		/// <summary>
		/// Returns or sets the Style of the field labels inside the GroupByArea.
		/// </summary>
		/// <seealso cref="GroupByAreaFieldLabelStyleSelector"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleProperty"/>
		/// <seealso cref="GroupByArea"/>
		/// <seealso cref="GroupByAreaLocation"/>
		/// <seealso cref="GroupByAreaMode"/>
		[Bindable(true)]
		[DefaultValue(null)]
		public Style GroupByAreaFieldLabelStyle
		{
			get
			{
				return (Style)this.GetValue(DataPresenterBase.GroupByAreaFieldLabelStyleProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaFieldLabelStyleProperty, value);
			}
		}

		/// <summary>
		/// Returns or sets a custom style selector for the field labels inside the GroupByArea.
		/// </summary>
		/// <seealso cref="GroupByAreaFieldLabelStyle"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleProperty"/>
		/// <seealso cref="GroupByArea"/>
		/// <seealso cref="GroupByAreaLocation"/>
		/// <seealso cref="GroupByAreaMode"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleSelector GroupByAreaFieldLabelStyleSelector
		{
			get
			{
				return (StyleSelector)this.GetValue(DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty, value);
			}
		}
		#endregion //GroupByArea

		#region GroupByAreaLocation

		/// <summary>
		/// Returns or sets a value that determines the location of the GroupBy area.
		/// </summary>
		/// <seealso cref="GroupByArea"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleSelector"/>
		/// <seealso cref="GroupByAreaFieldLabelStyle"/>
		/// <seealso cref="GroupByAreaMode"/>
		[Bindable(true)]
		[DefaultValue(GroupByAreaLocation.AboveDataArea)]
		public GroupByAreaLocation GroupByAreaLocation
		{
			get
			{
				return (GroupByAreaLocation)this.GetValue(DataPresenterBase.GroupByAreaLocationProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaLocationProperty, value);
			}
		}
		#endregion //GroupByAreaLocation	

		#region GroupByAreaMode

        private static void OnGroupByAreaModeChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;
			if (dataPresenter != null)
			{
				dataPresenter.VerifyGroupByAreaLocation();

				// GroupBy change the layout of headers in the FieldLayout.FieldHeaderAreaPanel
				// refresh the style version so styles can be reloaded.
                if (dataPresenter.IsInitialized && dataPresenter.DataSource != null)
					dataPresenter.BumpGroupByAreaStyleVersion();
			}
		}

		/// <summary>
		/// Returns or sets a value indicating how the GroupByArea will be displayed.
		/// </summary>
		/// <seealso cref="GroupByArea"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleSelector"/>
		/// <seealso cref="GroupByAreaFieldLabelStyle"/>
		/// <seealso cref="GroupByAreaLocation"/>
		public GroupByAreaMode GroupByAreaMode
		{
			get
			{
				return (GroupByAreaMode)this.GetValue(DataPresenterBase.GroupByAreaModeProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaModeProperty, value);
			}
		}
		#endregion //GroupByAreaMode
    }

	#endregion //DataPresenterBase
}
