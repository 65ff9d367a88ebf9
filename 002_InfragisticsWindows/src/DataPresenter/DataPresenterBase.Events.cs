using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using Infragistics.Shared;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;
using Microsoft.Win32;

namespace Infragistics.Windows.DataPresenter 
{
	/// <summary>
	/// Base class for a data presenters.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region RaiseEditModeValidationError

		internal void RaiseEditModeValidationError(EditModeValidationErrorEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.EditModeValidationErrorEvent;
			args.Source = this;

			this.OnEditModeValidationError(args);
		}

		/// <summary>
		/// Raised when a validation failure occurs while checking with the dataitem belonging to the currently active record of the the datapresenter that data from an edited cell can be commited.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="EditModeValidationError"/> event is raised when a validation failure occurs while checking with the dataitem belonging to the currently active record of the the datapresenter that data from an edited cell can be commited.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterBase"/>
		/// <seealso cref="EditCellStartingEvent"/>
		/// <seealso cref="EditCellEndingEvent"/>
		/// <seealso cref="EditCellEvent"/>
		/// <seealso cref="EditModeEndedEvent"/>
		/// <seealso cref="CancelModeEndedEvent"/>
		/// <seealso cref="DataPresenterCommands.CancelUpdate"/>
		/// <seealso cref="DataPresenterCommands.EndEditModeAndAccept"/>
		public event EventHandler<EditModeValidationErrorEventArgs> EditModeValidationError
		{
			add
			{
				this.AddHandler(DataPresenterBase.EditModeValidationErrorEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.EditModeValidationErrorEvent, value);
			}
		} 
		#endregion //EditModeValidationError

		#region RaiseExecutingCommand

		/// <summary>
		/// Called before the command is executed.
		/// </summary>
		/// <remarks>
		/// <p class="body">This event will be raised before a command is executed. It can be cancelled to prevent the action from taking place.</p>
		/// </remarks>
		/// <seealso cref="P:Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs.Command"/>
		/// <seealso cref="ExecutedCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Commands.ICommandHost.ExecuteCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Controls.UltraControlBase.Commands"/>
		protected virtual void OnExecutingCommand(ExecutingCommandEventArgs args)
		{
			// first raise the routed event
			this.RaiseEventHelper(args);

			// next invoke any directly subscribed event handlers
			if (this.IsExecutingCommandDirectHandled != null)
				this.IsExecutingCommandDirectHandled(this, args);
		}

		internal bool RaiseExecutingCommand(ExecutingCommandEventArgs args)
		{
			// set the event so we can reference it off the args
			args.RoutedEvent = DataPresenterBase.ExecutingCommandEvent;
			args.Source = this;

			this.OnExecutingCommand(args);
			return !args.Cancel;
		}

		/// <summary>
		/// Called before the command is executed.
		/// </summary>
		/// <seealso cref="OnExecutingCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs.Command"/>
		/// <seealso cref="ExecutedCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Commands.ICommandHost.ExecuteCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Controls.UltraControlBase.Commands"/>
		public event EventHandler<ExecutingCommandEventArgs> ExecutingCommand
		{
			add
			{
				// write in terms of AddHandler. Will be more efficient if
				// marked handledEventsToo
				this.AddHandler(DataPresenterBase.ExecutingCommandEvent, value);
			}
			remove
			{
				// write in terms of RemoveHandler. Will be more efficient if
				// marked handledEventsToo
				this.RemoveHandler(DataPresenterBase.ExecutingCommandEvent, value);
			}
		}

		private event EventHandler<ExecutingCommandEventArgs> IsExecutingCommandDirectHandled;

		/// <summary>
		/// Occurs after the ExecutingCommand routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The ExecutingCommandDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the ExecutingCommand event had an opportunity to handle it themselves.</p>
		/// </remarks>
		/// <seealso cref="ExecutingCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Commands.ICommandHost.ExecuteCommand"/>
		public event EventHandler<ExecutingCommandEventArgs> ExecutingCommandDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsExecutingCommandDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsExecutingCommandDirectHandled -= value;
			}
		}

		#endregion //RaiseExecutingCommand

		#region RaiseExecutedCommand

		/// <summary>
		/// Called after a command has been executed.
		/// </summary>
		/// <remarks>
		/// <p class="body">This event will be raised after the command has been processed.</p>
		/// </remarks>
		/// <seealso cref="P:Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs.Command"/>
		/// <seealso cref="ExecutingCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Commands.ICommandHost.ExecuteCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Controls.UltraControlBase.Commands"/>
		protected virtual void OnExecutedCommand(ExecutedCommandEventArgs args)
		{
			// first raise the routed event
			this.RaiseEventHelper(args);

			// next invoke any directly subscribed event handlers
			if (this.IsExecutedCommandDirectHandled != null)
				this.IsExecutedCommandDirectHandled(this, args);
		}

		internal void RaiseExecutedCommand(ExecutedCommandEventArgs args)
		{
			// set the event so we can reference it off the args
			args.RoutedEvent = DataPresenterBase.ExecutedCommandEvent;
			args.Source = this;

			this.OnExecutedCommand(args);
		}

		/// <summary>
		/// Called after a command has been executed.
		/// </summary>
		/// <seealso cref="OnExecutedCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs.Command"/>
		/// <seealso cref="ExecutingCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Commands.ICommandHost.ExecuteCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Controls.UltraControlBase.Commands"/>
		public event EventHandler<ExecutedCommandEventArgs> ExecutedCommand
		{
			add
			{
				// write in terms of AddHandler. Will be more efficient if
				// marked handledEventsToo
				this.AddHandler(DataPresenterBase.ExecutedCommandEvent, value);
			}
			remove
			{
				// write in terms of RemoveHandler. Will be more efficient if
				// marked handledEventsToo
				this.RemoveHandler(DataPresenterBase.ExecutedCommandEvent, value);
			}
		}

		private event EventHandler<ExecutedCommandEventArgs> IsExecutedCommandDirectHandled;

		/// <summary>
		/// Occurs after the ExecutedCommand routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The ExecutedCommandDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the ExecutedCommand event had an opportunity to handle it themselves.</p>
		/// </remarks>
		/// <seealso cref="ExecutedCommand"/>
		/// <seealso cref="P:Infragistics.Windows.Commands.ICommandHost.ExecuteCommand"/>
		public event EventHandler<ExecutedCommandEventArgs> ExecutedCommandDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsExecutedCommandDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsExecutedCommandDirectHandled -= value;
			}
		}

		#endregion //RaiseExecutedCommand

		#region RaiseFieldChooserOpening
		/// <summary>
		/// Occurs before the field chooser is displayed.
		/// </summary>
		/// <remarks>
		/// <para class="body">This event is raised before the FieldChooserControl is displayed.</para>
		/// </remarks>
		/// <seealso cref="P:Infragistics.Windows.DataPresenter.Events.FieldChooserOpeningEventArgs.Cancel"/>
		protected virtual void OnFieldChooserOpening(FieldChooserOpeningEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseFieldChooserOpening(FieldChooserOpeningEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.FieldChooserOpeningEvent;
			args.Source = this;
			this.OnFieldChooserOpening(args);
		}


		/// <summary>
		/// Occurs before the field chooser is displayed.
		/// </summary>
		/// <seealso cref="P:Infragistics.Windows.DataPresenter.Events.FieldChooserOpeningEventArgs.Cancel"/>
		public event EventHandler<FieldChooserOpeningEventArgs> FieldChooserOpening
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldChooserOpeningEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldChooserOpeningEvent, value);
			}
		}
		#endregion //FieldChooserOpening

		#region RaiseFieldLayoutInitializingEvent
		internal void RaiseFieldLayoutInitializingEvent(FieldLayout layout)
		{
			FieldLayoutInitializingEventArgs args = new FieldLayoutInitializingEventArgs(layout);
			args.RoutedEvent = DataPresenterBase.FieldLayoutInitializingEvent;
			args.Source = this;
			this.OnFieldLayoutInitializing(args);
		}

		/// <summary>
		/// Invoked when a <see cref="FieldLayout"/> has been created but before it has been initialized for a controls.
		/// </summary>
		/// <remarks>
		/// <p class="body">The <see cref="FieldLayoutInitializingEventArgs"/> provides access to the <see cref="FieldLayout"/> that is about to be initialized.</p>
		/// <seealso cref="FieldLayoutInitializedEvent"/>
		/// <seealso cref="FieldLayoutInitializingEventArgs"/>
		/// </remarks>
		protected virtual void OnFieldLayoutInitializing(FieldLayoutInitializingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		/// <summary>
		/// Invoked when a <see cref="FieldLayout"/> has been created but before it has been initialized for a controls.
		/// </summary>
		/// <remarks>
		/// <p class="body">The <see cref="FieldLayoutInitializingEventArgs"/> provides access to the <see cref="FieldLayout"/> that is about to be initialized.</p>
		/// <seealso cref="FieldLayoutInitializedEvent"/>
		/// <seealso cref="FieldLayoutInitializingEventArgs"/>
		/// </remarks>
		public event EventHandler<FieldLayoutInitializingEventArgs> FieldLayoutInitializing
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldLayoutInitializingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldLayoutInitializingEvent, value);
			}
		}
		#endregion //RaiseFieldLayoutInitializingEvent

		#region RaiseFieldLayoutInitializedEvent
		internal void RaiseFieldLayoutInitializedEvent(FieldLayout layout)
		{
			FieldLayoutInitializedEventArgs args = new FieldLayoutInitializedEventArgs(layout);
			args.RoutedEvent = DataPresenterBase.FieldLayoutInitializedEvent;
			args.Source = this;
			this.OnFieldLayoutInitialized(args);
		}

		/// <summary>
		/// Invoked when a <see cref="FieldLayout"/> has been initialized for a controls.
		/// </summary>
		/// <remarks>
		/// <p class="body">The <see cref="FieldLayoutInitializedEventArgs"/> provides access to the <see cref="FieldLayout"/> that has been initialized.</p>
		/// <seealso cref="FieldLayoutInitializingEvent"/>
		/// <seealso cref="FieldLayoutInitializedEventArgs"/>
		/// </remarks>
		protected virtual void OnFieldLayoutInitialized(FieldLayoutInitializedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}
		/// <summary>
		/// Invoked when a <see cref="FieldLayout"/> has been initialized for a controls.
		/// </summary>
		/// <remarks>
		/// <p class="body">The <see cref="FieldLayoutInitializedEventArgs"/> provides access to the <see cref="FieldLayout"/> that has been initialized.</p>
		/// <seealso cref="FieldLayoutInitializingEvent"/>
		/// <seealso cref="FieldLayoutInitializedEventArgs"/>
		/// </remarks>
		public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldLayoutInitializedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldLayoutInitializedEvent, value);
			}
		}

		#endregion //RaiseFieldLayoutInitializedEvent

		#region RaiseFieldPositionChanged

		/// <summary>
		/// Invoked when the position of a field has been changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="FieldPositionChanged"/> event is fired when the position of a field has been changed in the user-interface, either via drag-n-drop in the column header area or in the field chooser UI; to initiate this operation yourself, you should use <see cref="DataPresenterCommandWrapper"/> to invoke commands such as <see cref="DataPresenterCommands.MoveFieldEnd"/>, <see cref="DataPresenterCommands.MoveFieldLeft"/> and <see cref="DataPresenterCommands.MoveFieldRight"/>.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterCommands.MoveFieldEnd"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldLeft"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldRight"/>
		/// <seealso cref="DataPresenterCommands.MoveField"/>
		/// <seealso cref="FieldPositionChangedEventArgs"/>
		/// <seealso cref="FieldPositionChangingEvent"/>
		/// <seealso cref="FieldLayout.FixedFieldLocation"/>
		/// <seealso cref="FixedFieldLocation"/>
		protected virtual void OnFieldPositionChanged(FieldPositionChangedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseFieldPositionChanged(FieldPositionChangedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.FieldPositionChangedEvent;
			args.Source = this;
			this.OnFieldPositionChanged(args);
		}

		/// <summary>
		/// Invoked when the position of a field has been changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="FieldPositionChanged"/> event is fired when the position of a field has been changed in the user-interface, either via drag-n-drop in the column header area or in the field chooser UI; to initiate this operation yourself, you should use <see cref="DataPresenterCommandWrapper"/> to invoke commands such as <see cref="DataPresenterCommands.MoveFieldEnd"/>, <see cref="DataPresenterCommands.MoveFieldLeft"/> and <see cref="DataPresenterCommands.MoveFieldRight"/>.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterCommands.MoveFieldEnd"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldLeft"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldRight"/>
		/// <seealso cref="DataPresenterCommands.MoveField"/>
		/// <seealso cref="FieldPositionChangedEventArgs"/>
		/// <seealso cref="FieldPositionChangingEvent"/>
		/// <seealso cref="FieldLayout.FixedFieldLocation"/>
		/// <seealso cref="FixedFieldLocation"/>
		public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldPositionChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldPositionChangedEvent, value);
			}
		} 
		#endregion //RaiseFieldPositionChanged

		#region RaiseFieldPositionChanging

		/// <summary>
		/// Invoked when the position of a field is about to be changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="FieldPositionChanging"/> event is raised when the position of a field is being changed in the user-interface, either via drag-n-drop in the column header area or in the field chooser UI; to initiate this operation yourself, you should use <see cref="DataPresenterCommandWrapper"/> to invoke commands such as <see cref="DataPresenterCommands.MoveFieldEnd"/>, <see cref="DataPresenterCommands.MoveFieldLeft"/> and <see cref="DataPresenterCommands.MoveFieldRight"/>.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterCommands.MoveFieldEnd"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldLeft"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldRight"/>
		/// <seealso cref="DataPresenterCommands.MoveField"/>
		/// <seealso cref="FieldPositionChangingEventArgs"/>
		/// <seealso cref="FieldPositionChangedEvent"/>
		/// <seealso cref="FieldLayout.FixedFieldLocation"/>
		/// <seealso cref="FixedFieldLocation"/>
		protected virtual void OnFieldPositionChanging(FieldPositionChangingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseFieldPositionChanging(FieldPositionChangingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.FieldPositionChangingEvent;
			args.Source = this;
			this.OnFieldPositionChanging(args);
		}

		/// <summary>
		/// Invoked when the position of a field is about to be changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="FieldPositionChanging"/> event is raised when the position of a field is being changed in the user-interface, either via drag-n-drop in the column header area or in the field chooser UI; to initiate this operation yourself, you should use <see cref="DataPresenterCommandWrapper"/> to invoke commands such as <see cref="DataPresenterCommands.MoveFieldEnd"/>, <see cref="DataPresenterCommands.MoveFieldLeft"/> and <see cref="DataPresenterCommands.MoveFieldRight"/>.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterCommands.MoveFieldEnd"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldLeft"/>
		/// <seealso cref="DataPresenterCommands.MoveFieldRight"/>
		/// <seealso cref="DataPresenterCommands.MoveField"/>
		/// <seealso cref="FieldPositionChangingEventArgs"/>
		/// <seealso cref="FieldPositionChangedEvent"/>
		/// <seealso cref="FieldLayout.FixedFieldLocation"/>
		/// <seealso cref="FixedFieldLocation"/>
		public event EventHandler<FieldPositionChangingEventArgs> FieldPositionChanging
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldPositionChangingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldPositionChangingEvent, value);
			}
		}

		#endregion //RaiseFieldPositionChanging

		#region RaiseGrouping

		/// <summary>
		/// Occurs just before grouping operations occur.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="Grouping"/> event is raised before the <see cref="FieldLayout.SortedFields"/> are grouped and sorted. After the groupings and sorting occur, the <see cref="Grouped"/> event will be raised.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterBase.AllowGroupBy"/>
		/// <seealso cref="DataPresenterBase.GroupByAreaLocation"/>
		/// <seealso cref="FieldLayout.SortedFields"/>
		/// <seealso cref="GroupingEventArgs.Cancel"/>
		/// <seealso cref="GroupingEventArgs.Source"/>
		/// <seealso cref="Grouped"/>
		protected virtual void OnGrouping(GroupingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseGrouping(GroupingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.GroupingEvent;
			args.Source = this;
			this.OnGrouping(args);
		}

		/// <summary>
		/// Occurs just before grouping operations occur.
		/// </summary>
		/// <seealso cref="DataPresenterBase.AllowGroupBy"/>
		/// <seealso cref="DataPresenterBase.GroupByAreaLocation"/>
		/// <seealso cref="FieldLayout.SortedFields"/>
		/// <seealso cref="GroupingEventArgs.Cancel"/>
		/// <seealso cref="GroupingEventArgs.Source"/>
		/// <seealso cref="Grouped"/>
		public event EventHandler<GroupingEventArgs> Grouping
		{
			add
			{
				this.AddHandler(DataPresenterBase.GroupingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.GroupingEvent, value);
			}
		}
		#endregion //RaiseGrouping

		#region RaiseGrouped

		/// <summary>
		/// Occurs after grouping operations occur.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="Grouped"/> event is raised after the <see cref="FieldLayout.SortedFields"/> are grouped and sorted. Before the groupings and sorting occur, the <see cref="Grouping"/> event will be raised.</para>
		/// </remarks>
		/// <seealso cref="DataPresenterBase.AllowGroupBy"/>
		/// <seealso cref="DataPresenterBase.GroupByAreaLocation"/>
		/// <seealso cref="FieldLayout.SortedFields"/>
		/// <seealso cref="GroupingEventArgs.Source"/>
		/// <seealso cref="Grouping"/>
		protected virtual void OnGrouped(GroupedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseGrouped(GroupedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.GroupedEvent;
			args.Source = this;
			this.OnGrouped(args);
		}

		/// <summary>
		/// Occurs after grouping operations occur.
		/// </summary>
		/// <seealso cref="DataPresenterBase.AllowGroupBy"/>
		/// <seealso cref="DataPresenterBase.GroupByAreaLocation"/>
		/// <seealso cref="FieldLayout.SortedFields"/>
		/// <seealso cref="GroupingEventArgs.Source"/>
		/// <seealso cref="Grouping"/>
		public event EventHandler<GroupedEventArgs> Grouped
		{
			add
			{
				this.AddHandler(DataPresenterBase.GroupedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.GroupedEvent, value);
			}
		}
		#endregion //RaiseGrouped

		#region RaiseInitializeCellValuePresenter

		/// <summary>
		/// Invoked when a specific <see cref="CellValuePresenter"/> object is about to be displayed.
		/// </summary>
		/// <seealso cref="InitializeCellValuePresenter"/>
		/// <seealso cref="InitializeCellValuePresenterEventArgs"/>
		protected virtual void OnInitializeCellValuePresenter(InitializeCellValuePresenterEventArgs args)
		{
			this.RaiseEventHelper(args);

			if (this.IsInitializedCellValuePresenterDirectHandled != null)
				this.IsInitializedCellValuePresenterDirectHandled(this, args);
		}

		internal void RaiseInitializeCellValuePresenter(InitializeCellValuePresenterEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.InitializeCellValuePresenterEvent;
			args.Source = this;
			this.OnInitializeCellValuePresenter(args);
		}

		/// <summary>
		/// Invoked when a specific <see cref="CellValuePresenter"/> object is about to be displayed.
		/// </summary>
		/// <seealso cref="InitializeCellValuePresenter"/>
		/// <seealso cref="InitializeCellValuePresenterEventArgs"/>
		public event EventHandler<InitializeCellValuePresenterEventArgs> InitializeCellValuePresenter
		{
			add
			{
				this.AddHandler(DataPresenterBase.InitializeCellValuePresenterEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.InitializeCellValuePresenterEvent, value);
			}
		}

		private event EventHandler<InitializeCellValuePresenterEventArgs> IsInitializedCellValuePresenterDirectHandled;

		/// <summary>
		/// Occurs after the InitializeCellValuePresenter routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The InitializeCellValuePresenterDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the InitializeCellValuePresenter event had an opportunity to handle it themselves.</p>
		/// </remarks>
		/// <seealso cref="InitializeCellValuePresenter"/>
		public event EventHandler<InitializeCellValuePresenterEventArgs> InitializeCellValuePresenterDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsInitializedCellValuePresenterDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsInitializedCellValuePresenterDirectHandled -= value;
			}
		} 
		#endregion //RaiseInitializeCellValuePresenter

		#region RaiseInitializeRecord

		/// <summary>
		/// Invoked when a data record has been loaded and is about to be initialized
		/// </summary>
		/// <remarks>
		/// <para class="body">A <b>Data Record</b> appears whenever a new source data row of information is found.</para>
		/// </remarks>
		/// <seealso cref="InitializeRecord"/>
		/// <seealso cref="DataRecord"/>
		protected internal virtual void OnInitializeRecord(InitializeRecordEventArgs args)
		{
			this.RaiseEventHelper(args);

			if (this.IsInitializedRecordDirectHandled != null)
				this.IsInitializedRecordDirectHandled(this, args);
		}

		/// <summary>
		/// Invoked when a record is about to be initialized.
		/// </summary>
		/// <seealso cref="InitializeRecord"/>
		/// <seealso cref="DataRecord"/>
		public event EventHandler<InitializeRecordEventArgs> InitializeRecord
		{
			add
			{
				this.AddHandler(DataPresenterBase.InitializeRecordEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.InitializeRecordEvent, value);
			}
		}

		private event EventHandler<InitializeRecordEventArgs> IsInitializedRecordDirectHandled;

		/// <summary>
		/// Occurs after the InitializeRecord routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The InitializeRecordDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the InitializeRecord event had an opportunity to handle it themselves.</p>
		/// </remarks>
		/// <seealso cref="InitializeRecord"/>
		public event EventHandler<InitializeRecordEventArgs> InitializeRecordDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsInitializedRecordDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsInitializedRecordDirectHandled -= value;
			}
		}

		internal void RaiseInitializeRecord( Record record, bool reInitialize, bool sortvalueChanged )
		{
			// DataChangeWorkItem can raise this notification so it may be raised
			// on teh header records. Skip in that case
			if ( record is HeaderRecord )
				return;

			if ( this.SuspendInitializeRecordFor( record ) )
				return;

			try
			{
				InitializeRecordEventArgs args = new InitializeRecordEventArgs( record, reInitialize, sortvalueChanged );

				args.RoutedEvent = DataPresenterBase.InitializeRecordEvent;
				args.Source = this;

				this.OnInitializeRecord( args );
			}
			finally
			{
				this.ResumeInitializeRecordFor( record );
			}
		}

		#endregion //RaiseInitializeRecord

		#region RaiseInitializeTemplateAddRecord
		/// <summary>
		/// Invoked when a record that represents a new data item which doesn't yet exist in the underlying data source is about to be initialized.
		/// </summary>
		/// <seealso cref="InitializeTemplateAddRecordEvent"/>
		protected internal virtual void OnInitializeTemplateAddRecord(InitializeTemplateAddRecordEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		/// <summary>
		/// Invoked when a record that represents a new data item which doesn't yet exist in the underlying data source is about to be initialized.
		/// </summary>
		/// <seealso cref="InitializeTemplateAddRecordEvent"/>
		public event EventHandler<InitializeTemplateAddRecordEventArgs> InitializeTemplateAddRecord
		{
			add
			{
				this.AddHandler(DataPresenterBase.InitializeTemplateAddRecordEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.InitializeTemplateAddRecordEvent, value);
			}
		}

		internal void RaiseInitializeTemplateAddRecord(DataRecord record)
		{
			InitializeTemplateAddRecordEventArgs args = new InitializeTemplateAddRecordEventArgs(record);
			args.RoutedEvent = DataPresenterBase.InitializeTemplateAddRecordEvent;
			args.Source = this;
			this.OnInitializeTemplateAddRecord(args);
		}
		#endregion //RaiseInitializeTemplateAddRecord

		#region RaiseRecordActivated
		/// <summary>
		/// Invoked immediately after a record has been activated.
		/// </summary>
		/// <remarks>
		/// <para class="body">When this event is raised, the specified record is the record that has become activated. If the specific record was not previously activated, the <see cref="RecordActivatingEvent"/> event will be raised before the RecordActivated event.</para>
		/// </remarks>
		/// <seealso cref="RecordActivating"/>
		/// <seealso cref="DataPresenterBase.ActiveRecord"/>
		protected virtual void OnRecordActivated(RecordActivatedEventArgs args)
		{
			this.RaiseEventHelper(args);

			if (this.IsRecordActivatedDirectHandled != null)
				this.IsRecordActivatedDirectHandled(this, args);
		}

		internal void RaiseRecordActivated(RecordActivatedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordActivatedEvent;
			args.Source = this;
			this.OnRecordActivated(args);
		}

		/// <summary>
		/// Invoked immediately after a record has been activated.
		/// </summary>
		/// <seealso cref="RecordActivating"/>
		/// <seealso cref="DataPresenterBase.ActiveRecord"/>
		public event EventHandler<RecordActivatedEventArgs> RecordActivated
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordActivatedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordActivatedEvent, value);
			}
		}

		private event EventHandler<RecordActivatedEventArgs> IsRecordActivatedDirectHandled;

		/// <summary>
		/// Occurs after the RecordActivated routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The RecordActivatedDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the RecordActivated event had an opportunity to handle it themselves.</p>
		/// </remarks>
		/// <seealso cref="RecordActivated"/>
		public event EventHandler<RecordActivatedEventArgs> RecordActivatedDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsRecordActivatedDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsRecordActivatedDirectHandled -= value;
			}
		}
		#endregion //RaiseRecordActivated

		#region RaiseRecordActivating
		/// <summary>
		/// Invoked before a record is about to be activated.
		/// </summary>
		/// <remarks>
		/// <para class="body">When this event is raised, the specified record is the record that is about to become activated. If another record currently has an activate appearance, the <see cref="RecordDeactivatingEvent"/> event will be raised immediately before the RecordActivating event for this record.</para>
		/// </remarks>
		/// <seealso cref="RecordActivated"/>
		protected virtual void OnRecordActivating(RecordActivatingEventArgs args)
		{
			this.RaiseEventHelper(args);

			if (this.IsRecordActivatingDirectHandled != null)
				this.IsRecordActivatingDirectHandled(this, args);
		}

		internal void RaiseRecordActivating(RecordActivatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordActivatingEvent;
			args.Source = this;
			this.OnRecordActivating(args);
		}


		/// <summary>
		/// Invoked before a record is about to be activated.
		/// </summary>
		/// <seealso cref="RecordActivated"/>
		public event EventHandler<RecordActivatingEventArgs> RecordActivating
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordActivatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordActivatingEvent, value);
			}
		}

		private event EventHandler<RecordActivatingEventArgs> IsRecordActivatingDirectHandled;

		/// <summary>
		/// Occurs after the RecordActivating routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The RecordActivatingDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the RecordActivating event had an opportunity to handle it themselves.</p>
		/// </remarks>
		/// <seealso cref="RecordActivated"/>
		public event EventHandler<RecordActivatingEventArgs> RecordActivatingDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsRecordActivatingDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsRecordActivatingDirectHandled -= value;
			}
		}
		#endregion //RaiseRecordActivating

		#region RaiseRecordAdding
		/// <summary>
		/// Invoked before a new data item has been created as a result of the user adding a new record via the troughed in UI.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordAdding event will only be raised when a new data item (i.e. a new Customer if you were binding your app to a Customer List) is created by the End-User in the Data Presenter UI. It is exclusive to the RecordAdded event.</para>
		/// </remarks>
		/// <seealso cref="RecordAdded"/>
		protected virtual void OnRecordAdding(RecordAddingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordAdding(RecordAddingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordAddingEvent;
			args.Source = this;
			this.OnRecordAdding(args);
		}

		/// <summary>
		/// Invoked before a new data item has been created as a result of the user adding a new record via the troughed in UI.
		/// </summary>
		public event EventHandler<RecordAddingEventArgs> RecordAdding
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordAddingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordAddingEvent, value);
			}
		}
		#endregion //RaiseRecordAdding

		#region RaiseRecordAdded
		/// <summary>
		/// Invoked after a new data item has been created as a result of the user adding a new record via the troughed in UI.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordAdded event will only be raised when a new data item (i.e. a new Customer if you were binding your app to a Customer List) is created by the End-User in the Data Presenter UI. It is exclusive to the RecordAdding event.</para>
		/// </remarks>
		/// <seealso cref="RecordAdding"/>
		protected virtual void OnRecordAdded(RecordAddedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordAdded(RecordAddedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordAddedEvent;
			args.Source = this;
			this.OnRecordAdded(args);
		}

		/// <summary>
		/// Invoked after a new data item has been created as a result of the user adding a new record via the troughed in UI.
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordAdded event will only be raised when a new data item (i.e. a new Customer if you were binding your app to a Customer List) is created by the End-User in the Data Presenter UI. It is exclusive to the RecordAdding event.</para>
		/// </remarks>
		/// <seealso cref="RecordAdding"/>
		public event EventHandler<RecordAddedEventArgs> RecordAdded
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordAddedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordAddedEvent, value);
			}
		}
		#endregion //RaiseRecordAdded

		#region RaiseRecordCollapsed
		/// <summary>
		/// Invoked after a specific parent record of a hierarchy is collapsed.
		/// </summary>
		protected virtual void OnRecordCollapsed(RecordCollapsedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordCollapsed(RecordCollapsedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordCollapsedEvent;
			args.Source = this;
			this.OnRecordCollapsed(args);
		}

		/// <summary>
		/// Invoked after a specific parent record of a hierarchy is collapsed.
		/// </summary>
		public event EventHandler<RecordCollapsedEventArgs> RecordCollapsed
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordCollapsedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordCollapsedEvent, value);
			}
		}
		#endregion //RaiseRecordCollapsed

		#region RaiseRecordCollapsing
		/// <summary>
		/// Invoked before a child record expansion is collapsed.
		/// </summary>
		protected virtual void OnRecordCollapsing(RecordCollapsingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordCollapsing(RecordCollapsingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordCollapsingEvent;
			args.Source = this;
			this.OnRecordCollapsing(args);
		}

		/// <summary>
		/// Invoked before a child record expansion is collapsed.
		/// </summary>
		public event EventHandler<RecordCollapsingEventArgs> RecordCollapsing
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordCollapsingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordCollapsingEvent, value);
			}
		}
		#endregion //RaiseRecordCollapsing

		#region RaiseRecordDeactivating
		/// <summary>
		/// Invoked prior to a data record control losing activation.
		/// </summary>
		/// <remarks>
		/// <para class="body">When this event is raised, the specified record is the record is the record that is about to become deactivated as a result of another record becoming activated (see <see cref="RecordActivatingEvent"/>).</para>
		/// </remarks>
		protected virtual void OnRecordDeactivating(RecordDeactivatingEventArgs args)
		{
			this.RaiseEventHelper(args);

			if (this.IsRecordDeactivatingDirectHandled != null)
				this.IsRecordDeactivatingDirectHandled(this, args);
		}

		internal void RaiseRecordDeactivating(RecordDeactivatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordDeactivatingEvent;
			args.Source = this;
			this.OnRecordDeactivating(args);
		}

		/// <summary>
		/// Invoked prior to a data record control losing activation.
		/// </summary>
		public event EventHandler<RecordDeactivatingEventArgs> RecordDeactivating
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordDeactivatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordDeactivatingEvent, value);
			}
		}

		private event EventHandler<RecordDeactivatingEventArgs> IsRecordDeactivatingDirectHandled;

		/// <summary>
		/// Occurs after the RecordDeactivating routed event has been raised.
		/// </summary>
		/// <remarks>
		/// <p class="body">The RecordDeactivatingDirect event can be used to handle that event after the routed event, i.e. after elements that were interested in the RecordDeactivating event had an opportunity to handle it themselves.</p>
		/// </remarks>
		public event EventHandler<RecordDeactivatingEventArgs> RecordDeactivatingDirect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.IsRecordDeactivatingDirectHandled += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.IsRecordDeactivatingDirectHandled -= value;
			}
		}
		#endregion //RaiseRecordDeactivating

		#region RaiseRecordFilterChanged
		/// <summary>
		/// Invoked once a record filter has been changed.
		/// </summary>
		/// <seealso cref="RecordFilterChangingEvent"/>
		protected virtual void OnRecordFilterChanged(RecordFilterChangedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordFilterChanged(RecordFilterChangedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordFilterChangedEvent;
			args.Source = this;
			this.OnRecordFilterChanged(args);
		}

		/// <summary>
		/// Invoked once a record filter has been changed.
		/// </summary>
		/// <seealso cref="RecordFilterChangingEvent"/>
		public event EventHandler<RecordFilterChangedEventArgs> RecordFilterChanged
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordFilterChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordFilterChangedEvent, value);
			}
		}
		#endregion //RaiseRecordFilterChanged

		#region RaiseRecordFilterChanging
		/// <summary>
		/// Invoked before a record filter has been changed.
		/// </summary>
		/// <seealso cref="RecordFilterChanged"/>
		protected virtual void OnRecordFilterChanging(RecordFilterChangingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordFilterChanging(RecordFilterChangingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordFilterChangingEvent;
			args.Source = this;
			this.OnRecordFilterChanging(args);
		}

		/// <summary>
		/// Invoked before a record filter has been changed.
		/// </summary>
		/// <seealso cref="RecordFilterChanged"/>
		public event EventHandler<RecordFilterChangingEventArgs> RecordFilterChanging
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordFilterChangingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordFilterChangingEvent, value);
			}
		}
		#endregion //RaiseRecordFilterChanging																			   

		#region RaiseRecordFilterDropDownOpening

		/// <summary>
		/// Invoked before the record filter drop down is displayed.
		/// </summary>
		/// <remarks>
		/// <para class="body">A cancellable event occuring before the record filter drop down is opened. Developers have the ability to populate the record filters item collection from here. This way the developer can still take advantage of the inherent record filter ui, and add their own record filters.</para>
		/// </remarks>
		/// <seealso cref="RecordFilterDropDownPopulatingEvent"/>
		protected virtual void OnRecordFilterDropDownOpening(RecordFilterDropDownOpeningEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		/// <summary>
		/// Invoked before the record filter drop down is displayed.
		/// </summary>
		/// <remarks>
		/// <para class="body">A cancellable event occuring before the record filter drop down is opened. Developers have the ability to populate the record filters item collection from here. This way the developer can still take advantage of the inherent record filter ui, and add their own record filters.</para>
		/// </remarks>
		/// <seealso cref="RecordFilterDropDownPopulatingEvent"/>
		internal void RaiseRecordFilterDropDownOpening(RecordFilterDropDownOpeningEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordFilterDropDownOpeningEvent;
			args.Source = this;
			this.OnRecordFilterDropDownOpening(args);
		}


		/// <summary>
		/// Invoked before the record filter drop down is displayed.
		/// </summary>
		/// <remarks>
		/// <para class="body">A cancellable event occuring before the record filter drop down is opened. Developers have the ability to populate the record filters item collection from here. This way the developer can still take advantage of the inherent record filter ui, and add their own record filters.</para>
		/// </remarks>
		/// <seealso cref="RecordFilterDropDownPopulatingEvent"/>
		public event EventHandler<RecordFilterDropDownOpeningEventArgs> RecordFilterDropDownOpening
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordFilterDropDownOpeningEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordFilterDropDownOpeningEvent, value);
			}
		}
		#endregion //RaiseRecordFilterDropDownOpening

		#region RaiseRecordFilterDropDownPopulating

		/// <summary>
		/// Invoked before the record filter drop down is displayed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="RecordFilterDropDownPopulating"/> event is an informational event that is raised after the <see cref="RecordFilterDropDownOpening"/> event occur so the caller has the opportunity to populate the record filter drop down list.</para>
		/// <para class="body">This event will be raised after the <see cref="RecordFilterDropDownOpeningEvent"/>. It is a notification event that is raised before the drop down is populated with records filters. Since this notification event is raised after the RecordFilterDropDownOpening event, the item collection is empty regardless of the setting of the FilterUIType property. Because this event is purely informational, canceling it will have no affect.</para>
		/// </remarks>
		/// <seealso cref="RecordFilterDropDownOpeningEvent"/>
		protected virtual void OnRecordFilterDropDownPopulating(RecordFilterDropDownPopulatingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordFilterDropDownPopulating(RecordFilterDropDownPopulatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordFilterDropDownPopulatingEvent;
			args.Source = this;
			this.OnRecordFilterDropDownPopulating(args);
		}


		/// <summary>
		/// Invoked before the record filter drop down is displayed.
		/// </summary>
		/// <seealso cref="RecordFilterDropDownOpeningEvent"/>
		/// <seealso cref="RecordFilterDropDownPopulating"/>
		public event EventHandler<RecordFilterDropDownPopulatingEventArgs> RecordFilterDropDownPopulating
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordFilterDropDownPopulatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordFilterDropDownPopulatingEvent, value);
			}
		}
		#endregion //RaiseRecordFilterDropDownPopulating

		#region RaiseRecordsDeleted
		/// <summary>
		/// Called after data record has been deleted
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordsDeleted event is a notification event and can't be cancelled. The event will be raised after a user has deleted one or more records.</para>
		/// </remarks>
		/// <seealso cref="RecordsDeletingEvent"/>
		protected virtual void OnRecordsDeleted(RecordsDeletedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordsDeleted(RecordsDeletedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordsDeletedEvent;
			args.Source = this;
			this.OnRecordsDeleted(args);
		}
		/// <summary>
		/// Called after data record has been deleted
		/// </summary>
		/// <seealso cref="RecordsDeletingEvent"/>
		public event EventHandler<RecordsDeletedEventArgs> RecordsDeleted
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordsDeletedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordsDeletedEvent, value);
			}
		}
		#endregion //RaiseRecordsDeleted

		#region RaiseRecordsDeleting
		/// <summary>
		/// Called before data record is about to be deleted
		/// </summary>
		/// <remarks>
		/// <para class="body">The RecordsDeleting event is raised before one or more records are deleted. It can be cancelled to prevent the record Deletion.</para>
		/// </remarks>
		/// <seealso cref="RecordsDeletedEvent"/>
		protected virtual void OnRecordsDeleting(RecordsDeletingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordsDeleting(RecordsDeletingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordsDeletingEvent;
			args.Source = this;
			this.OnRecordsDeleting(args);
		}
		/// <summary>
		/// Called before data record is about to be deleted
		/// </summary>
		/// <seealso cref="RecordsDeletedEvent"/>
		public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordsDeletingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordsDeletingEvent, value);
			}
		}
		#endregion //RaiseRecordsDeleting

		#region RaiseRecordExpanded
		/// <summary>
		/// Invoked after a specific parent record of a hierarchy is expanded.
		/// </summary>
		/// <seealso cref="RecordExpanding"/>
		protected virtual void OnRecordExpanded(RecordExpandedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordExpanded(RecordExpandedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordExpandedEvent;
			args.Source = this;
			this.OnRecordExpanded(args);
		}
		/// <summary>
		/// Invoked after a specific parent record of a hierarchy is expanded.
		/// </summary>
		/// <seealso cref="RecordExpanding"/>
		public event EventHandler<RecordExpandedEventArgs> RecordExpanded
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordExpandedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordExpandedEvent, value);
			}
		}
		#endregion //RaiseRecordExpanded

		#region RaiseRecordExpanding

		/// <summary>
		/// Invoked before a specific parent record of a hierarchy is expanded.
		/// </summary>
		/// <seealso cref="RecordExpanded"/>
		protected virtual void OnRecordExpanding(RecordExpandingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordExpanding(RecordExpandingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordExpandingEvent;
			args.Source = this;
			this.OnRecordExpanding(args);
		}
		/// <summary>
		/// Invoked before a specific parent record of a hierarchy is expanded.
		/// </summary>
		/// <seealso cref="RecordExpanded"/>
		public event EventHandler<RecordExpandingEventArgs> RecordExpanding
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordExpandingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordExpandingEvent, value);
			}
		}
		#endregion //RaiseRecordExpanding

		#region RaiseRecordFixedLocationChanged
		/// <summary>
		/// Invoked after a record's fixed location has changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="RecordFixedLocationChanged"/> event is raised after the the location of a record has been changed via a drag-n-drop operation or the <see cref="Record.FixedLocation"/> property being explictly changed by the developer.</para>
		/// </remarks>
		/// <seealso cref="RecordFixedLocationChangingEvent"/>
		protected virtual void OnRecordFixedLocationChanged(RecordFixedLocationChangedEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordFixedLocationChanged(RecordFixedLocationChangedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordFixedLocationChangedEvent;
			args.Source = this;
			this.OnRecordFixedLocationChanged(args);
		}

		/// <summary>
		/// Invoked after a record's fixed location has changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="RecordFixedLocationChanged"/> event is raised after the the location of a record has been changed via a drag-n-drop operation or the <see cref="Record.FixedLocation"/> property being explictly changed by the developer.</para>
		/// </remarks>
		/// <seealso cref="RecordFixedLocationChangingEvent"/>
		public event EventHandler<RecordFixedLocationChangedEventArgs> RecordFixedLocationChanged
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordFixedLocationChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordFixedLocationChangedEvent, value);
			}
		}
		#endregion //RaiseRecordFixedLocationChanged

		#region RaiseRecordFixedLocationChanging
		/// <summary>
		/// Invoked before a record's fixed location is about to change.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="RecordFixedLocationChanging"/> event is raised before the location of a record is about to be changed via a drag-n-drop operation or the <see cref="Record.FixedLocation"/> property being explictly changed by the developer.</para>
		/// </remarks>
		/// <seealso cref="RecordFixedLocationChangedEvent"/>
		protected virtual void OnRecordFixedLocationChanging(RecordFixedLocationChangingEventArgs args)
		{
			this.RaiseEventHelper(args);
		}

		internal void RaiseRecordFixedLocationChanging(RecordFixedLocationChangingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordFixedLocationChangingEvent;
			args.Source = this;
			this.OnRecordFixedLocationChanging(args);
		}

		/// <summary>
		/// Invoked before a record's fixed location is changed.
		/// </summary>
		/// <remarks>
		/// <para class="body">The <see cref="RecordFixedLocationChanging"/> event is raised before the location of a record is about to be changed via a drag-n-drop operation or the <see cref="Record.FixedLocation"/> property being explictly changed by the developer.</para>
		/// </remarks>
		/// <seealso cref="RecordFixedLocationChangedEvent"/>
		public event EventHandler<RecordFixedLocationChangingEventArgs> RecordFixedLocationChanging
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordFixedLocationChangingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordFixedLocationChangingEvent, value);
			}
		}
		#endregion //RaiseRecordFixedLocationChanging

		#region RaiseRecordsInViewChanged

		/// <summary>
		/// Invoked when the records that are in the view area have been changed.
		/// </summary>
		/// <remarks>
		/// <p class="body">For maximum performance, this event does not necessarily guarantee that RecordsInView information has actually changed.</p>
		/// </remarks>
		/// <seealso cref="DataPresenterBase.RecordsInView"/>
		/// <seealso cref="DataPresenterBase.FirstRecordInView"/>
		/// <seealso cref="DataPresenterBase.LastRecordInView"/>
		/// <seealso cref="Record.IsInView"/>
		protected virtual void OnRecordsInViewChanged(RecordsInViewChangedEventArgs args)
		{
			this.RaiseEventHelper(args);

			if (this._recordsInViewChangedHandler != null)
				this._recordsInViewChangedHandler(this, args);
		}

		private object ProcessPostedRecordsInViewChanged(object param)
		{
			// Just because we were about to raise this, the scroll version may have changed since
			// we last raised this. In that case we want to raise it for each scroll version.
			//
			if (param is int)
			{
				int postedVersion = (int)param;
				if (postedVersion == this.ScrollVersion)
					this.ScrollVersion++;
			}

			this._postRecordsInViewChangedOperation = null;

			this.RaiseRecordsInViewChanged(new RecordsInViewChangedEventArgs());

			return null;
		}

		internal void RaiseRecordsInViewChanged(RecordsInViewChangedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordsInViewChangedEvent;
			args.Source = this;
			this.OnRecordsInViewChanged(args);
		}

		/// <summary>
		/// Invoked when the records that are in the view area have been changed.
		/// </summary>
		/// <seealso cref="DataPresenterBase.RecordsInView"/>
		/// <seealso cref="DataPresenterBase.FirstRecordInView"/>
		/// <seealso cref="DataPresenterBase.LastRecordInView"/>
		/// <seealso cref="Record.IsInView"/>
		public event EventHandler<RecordsInViewChangedEventArgs> RecordsInViewChanged
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordsInViewChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordsInViewChangedEvent, value);
			}
		}
		#endregion //RaiseRecordsInViewChanged
	}
}
