// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.Field (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class Field : System.Windows.DependencyObject, System.ComponentModel.INotifyPropertyChanged, Infragistics.Windows.Selection.ISelectableItem
	{
		public Field() { }

		public partial class FieldGridPosition
		{
			public FieldGridPosition() { }
			public int ColumnSpan { get; set; }
			public int RowSpan { get; set; }
			public int Column { get; set; }
			public int Row { get; set; }
		}

		public partial class FieldResizeInfo
		{
			public FieldResizeInfo() { }
			public void InitializeFrom(Infragistics.Windows.DataPresenter.Field.FieldResizeInfo p0) { }
			public Infragistics.Windows.DataPresenter.Field Field { get; set; }
			internal void SetSize(bool p0, bool p1, Infragistics.Windows.DataPresenter.FieldSize p2) { }
			/// <summary>
			/// Returns null here, whereas the real Clone gives a copy of the resize info.
			/// </summary>
			public Infragistics.Windows.DataPresenter.Field.FieldResizeInfo Clone() { return default; }
		}
		public void InternalSelect(bool p0) { }
		public bool IsLabelVirtualized { get; set; }
		public bool IsFilterCellVirtualized { get; set; }
		public bool IsCellVirtualized { get; set; }
		public bool AllowLabelVirtualizationResolved { get; set; }
		public bool AllowCellVirtualizationResolved { get; set; }
		public Infragistics.Windows.DataPresenter.FieldSettings Settings { get; set; }
		public bool HasSettings { get; set; }
		public Infragistics.Windows.DataPresenter.AllowFieldFixing AllowFixingResolved { get; set; }
		public static void ProcessFieldSettingsPropertyChanged(System.ComponentModel.PropertyChangedEventArgs p0, Infragistics.Windows.DataPresenter.FieldSettings p1, Infragistics.Windows.DataPresenter.DataPresenterBase p2, bool p3, bool p4, Infragistics.Windows.DataPresenter.Field p5, Infragistics.Windows.DataPresenter.FieldLayout p6, Infragistics.Windows.DataPresenter.DataPresenterBase p7) { }
		internal Infragistics.Windows.DataPresenter.GridBagConstraint LayoutConstraint { get; set; }
		internal Infragistics.Windows.DataPresenter.FilterCellElementKey FilterCellElementKey { get; set; }
		public int TemplateCellIndex { get; set; }
		internal virtual void InitializeFrom(Infragistics.Windows.DataPresenter.Field p0) { }
		/// <summary>
		/// This key and DataTypeProperty are null in this stub, while the real Field registers them
		/// as dependency properties, so passing them to GetValue or SetValue throws here.
		/// </summary>
		public static System.Windows.DependencyPropertyKey IsUnboundPropertyKey { get; set; }
		public static System.Windows.DependencyProperty DataTypeProperty { get; set; }
		internal Infragistics.Windows.DataPresenter.CellElementKey CellElementKey { get; set; }
		internal Infragistics.Windows.DataPresenter.CellTextConverterInfo _cachedCellTextConverterInfo { get; set; }
		public Infragistics.Windows.DataPresenter.DataValueChangedScope DataValueChangedScopeResolved { get; set; }
		public void PerformAutoSize(object p0, object p1, bool p2) { }
		public object AutoSizeScopeResolved { get; set; }
		public void SetFixedLocation(Infragistics.Windows.DataPresenter.FixedFieldLocation p0) { }
		public bool IsFixedLocationAllowed(Infragistics.Windows.DataPresenter.FixedFieldLocation p0) { return default; }
		public Infragistics.Windows.DataPresenter.NonSpecificNotificationBehavior NonSpecificNotificationBehaviorResolved { get; set; }
		public bool IsGroupBy { get; set; }
		public Infragistics.Windows.DataPresenter.IGroupByEvaluator GroupByEvaluatorResolved { get; set; }
		public System.Collections.IComparer SortComparerResolved { get; set; }
		public bool AllowEditResolved { get; set; }
		public Infragistics.Windows.DataPresenter.CellClickAction CellClickActionResolved { get; set; }
		public Infragistics.Windows.DataPresenter.FieldSortComparisonType SortComparisonTypeResolved { get; set; }
		public System.Windows.Visibility Visibility { get; set; }
		public System.Windows.Visibility VisibilityInCellArea { get; set; }
		public object GetConverterParameterResolved(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public System.Type DataType { get; set; }
		public System.Windows.Data.IValueConverter Converter { get; set; }
		public bool DataValueChangedNotificationsActiveResolved { get; set; }
		public bool SupportDataErrorInfoResolved { get; set; }
		public virtual bool IsUnbound { get; set; }
		public System.Globalization.CultureInfo ConverterCultureResolved { get; set; }
		public System.Type DataTypeUnderlying { get; set; }
		public System.Type EditAsTypeResolvedUnderlying { get; set; }
		public object ConvertValue(object p0, Infragistics.Windows.DataPresenter.DataRecord p1) { return default; }
		public bool CollapseWhenEmptyResolved { get; set; }
		public int Index { get; set; }
		public Infragistics.Windows.DataPresenter.LabelClickAction LabelClickActionResolved { get; set; }
		public bool AllowResizeResolved { get; set; }
		public bool IsInLayout { get; set; }
		public bool IsSelected { get; set; }
		public int NavigationIndex { get; set; }
		public Infragistics.Windows.DataPresenter.Field.FieldResizeInfo ExplicitResizeInfo { get; set; }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public Infragistics.Windows.DataPresenter.FixedFieldLocation FixedLocation { get; set; }
		public bool IsVisibleInCellArea { get; set; }
		public Infragistics.Windows.DataPresenter.FieldAutoSizeOptions AutoSizeOptionsResolved { get; set; }
		public Infragistics.Windows.DataPresenter.Field.FieldGridPosition GridPosition { get; set; }
		public Infragistics.Windows.DataPresenter.SortStatus SortStatus { get; set; }
		public System.Windows.Visibility VisibilityResolved { get; set; }
		public Infragistics.Windows.DataPresenter.ExpandableFieldRecordHeaderDisplayMode ExpandableFieldRecordHeaderDisplayModeResolved { get; set; }
		public Infragistics.Windows.DataPresenter.ExpandableFieldRecordExpansionMode ExpandableFieldRecordExpansionModeResolved { get; set; }
		public System.Windows.TextWrapping LabelTextWrappingResolved { get; set; }
		public int LabelLineCount { get; set; }
		public object Label { get; set; }
		public string Name { get; set; }
		internal Infragistics.Windows.DataPresenter.LabelElementKey LabelElementKey { get; set; }
		public System.Type EditorTypeResolved { get; set; }
		public System.Type EditAsTypeResolved { get; set; }
		public System.Windows.Style EditorStyleResolved { get; set; }
		public System.Windows.Style CellValuePresenterStyleResolved { get; set; }
		public bool IsExpandableResolved { get; set; }
		public bool IsExpandableByDefault { get; set; }
		public Infragistics.Windows.DataPresenter.CellContentAlignment CellContentAlignmentResolved { get; set; }
		public System.Windows.Visibility FilterOperatorVisibilityResolved { get; set; }
		public System.Type FilterEditAsTypeResolved { get; set; }
		public System.Type FilterEditorTypeResolved { get; set; }
		public Infragistics.Windows.DataPresenter.FilterOperandUIType FilterOperandUITypeResolved { get; set; }
		public System.Windows.Visibility FilterClearButtonVisibilityResolved { get; set; }
		public System.Windows.Style CellPresenterStyleResolved { get; set; }
		public System.Windows.Style GetFieldSettingsStyleResolved(object p0) { return default; }
		public Infragistics.Windows.DataPresenter.FieldLayout Owner { get; set; }
		/// <summary>
		/// Nothing in this stub raises this event, since RaisePropertyChangedEvent has an empty
		/// body, whereas the real Field notifies listeners through it.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public float GetAutoFitWeight(bool p0, bool p1, Infragistics.Windows.DataPresenter.AutoFitMode p2) { return default; }
		internal Infragistics.Windows.DataPresenter.FieldSize GetResizeSize(bool p0, bool p1) { return default; }
		public int LayoutItemVersion { get; set; }
		public bool SyncCellLabelWidth { get; set; }
		public bool SyncCellLabelHeight { get; set; }
		public bool IsDraggable { get; set; }
		public bool IsTabStop { get; set; }
		public bool IsSelectable { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public int NestingDepth { get; set; }
		public void RaisePropertyChangedEvent(string p0) { }
	}
}
