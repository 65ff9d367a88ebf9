/*
 * Contracts through which other code plugs into the data presenter: an exporter that receives the
 * presenter, options and records, a group-by evaluator, and panel interfaces that carry
 * navigation, scrolling and visibility requests to the layout. All members are signatures only,
 * and implementers supply the behaviour.
 */
using System;
using System.Collections;
using System.Windows;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	public interface IDataPresenterExporter
	{
		/// <summary>
		/// Receives the presenter and an IExportOptions; EndExport later gets a flag saying whether
		/// the export was cancelled.
		/// </summary>
		void BeginExport( DataPresenterBase dataPresenter, IExportOptions exportOptions );

		void ProcessRecord( Record record, ProcessRecordParams processRecordParams );

		void EndExport( bool cancelled );

		void OnObjectCloned( DependencyObject sourceDependencyObject, DependencyObject targetDependencyObject );

		bool InitializeRecord( Record record, ProcessRecordParams processRecordParams );
	}

	/// <summary>
	/// Eight read-only flags, each naming a part of the presenter's state to leave out.
	/// </summary>
	public interface IExportOptions
	{
		bool ExcludeExpandedState { get; }

		bool ExcludeFieldLayoutSettings { get; }

		bool ExcludeFieldSettings { get; }

		bool ExcludeGroupBySettings { get; }

		bool ExcludeRecordFilters { get; }

		bool ExcludeRecordVisibility { get; }

		bool ExcludeSortOrder { get; }

		bool ExcludeSummaries { get; }
	}

	/// <summary>
	/// Computes a data record's group value, tests whether a group-by record contains it, and
	/// supplies a comparer for sorting.
	/// </summary>
	public interface IGroupByEvaluator
	{
		object GetGroupByValue( GroupByRecord groupByRecord, DataRecord record );

		bool DoesGroupContainRecord( GroupByRecord groupByRecord, DataRecord record );

		IComparer SortComparer { get; }
	}

	public interface IRecordPresenterContainer
	{
		RecordPresenter RecordPresenter { get; }
	}

	public interface IViewPanel
	{
		/// <summary>
		/// Takes the current record, a direction, the selection host, the Shift and Ctrl states, a
		/// sibling style, and a record type that the target is restricted to.
		/// </summary>
		Record GetNavigationTargetRecord( Record currentRecord, PanelNavigationDirection navigationDirection, ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle, Type restrictToRecordType );

		bool EnsureRecordIsVisible( Record record );

		bool EnsureCellIsVisible( Cell cell );

		void Scroll( PanelNavigationScrollType scrollType );

		void OnActiveRecordChanged( Record record );

		void OnSelectedItemsChanged( );

		Record GetFirstDisplayedRecord( Type recordType );

		Record GetLastDisplayedRecord( Type recordType );

		Record GetFirstOverallRecord( Type recordType );

		Record GetLastOverallRecord( Type recordType );

		PanelLayoutStyle LayoutStyle { get; }
	}

	/// <summary>
	/// Scroll positions are integers, and the two methods convert between a record and its
	/// position.
	/// </summary>
	public interface IViewPanelInfo
	{
		int OverallScrollCount { get; }

		int OverallScrollPosition { get; set; }

		int GetOverallScrollPositionForRecord( Record record );

		Record GetRecordAtOverallScrollPosition( int scrollPosition );

		bool IsOkToScroll( );

		void OnRecordsInViewChanged( );
	}

	internal interface IWrapperLayoutItem
	{
		Infragistics.Controls.Layouts.Primitives.ILayoutItem InnerLayoutItem { get; }

		/// <summary>
		/// Nullable, so a wrapper can hold no explicit size at all.
		/// </summary>
		double? ExplicitWidth { get; set; }

		double? ExplicitHeight { get; set; }
	}
}
