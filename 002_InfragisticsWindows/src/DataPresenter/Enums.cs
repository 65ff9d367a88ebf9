/*
 * Option, state and flag enums shared by the settings, records, fields, clipboard, export and
 * navigation code. Most option enums give 0 to Default or another neutral member, so an unset
 * field or default(T) holds that member. Enums marked Flags use powers of two that combine with
 * bitwise or. In the others, a member whose name sounds combined is its own separate value. States
 * and FieldChooserStates are backed by long, and AutoFitState and ItemSizeType by byte.
 */
using System;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// OnTop, OnTopFixed, OnBottom and OnBottomFixed have the same values, 1 to 4, as in
	/// FilterRecordLocation.
	/// </summary>
	public enum AddNewRecordLocation
	{
		Default = 0,
		OnTop = 1,
		OnTopFixed = 2,
		OnBottom = 3,
		OnBottomFixed = 4,
	}

	/// <summary>
	/// Each member is a separate bit, so Copy | Paste is 6 and a test such as (value &amp; Paste)
	/// != 0 picks out one member. All is -1 with every bit set, so it passes that test for every
	/// member.
	/// </summary>
	[Flags]
	public enum AllowClipboardOperations
	{
		None = 0,
		Cut = 1,
		Copy = 2,
		Paste = 4,
		ClearContents = 8,
		All = -1,
	}

	/// <summary>
	/// Not a flags enum. NearOrFar is the distinct value 4, whereas Near | Far gives 3, which is
	/// Far.
	/// </summary>
	public enum AllowFieldFixing
	{
		Default = 0,
		No = 1,
		Near = 2,
		Far = 3,
		NearOrFar = 4,
	}

	public enum AllowFieldHiding
	{
		Default = 0,
		Never = 1,
		ViaFieldChooserOnly = 2,
		Always = 3,
	}

	public enum AllowFieldMoving
	{
		Default = 0,
		Yes = 1,
		No = 2,
		WithinLogicalRow = 3,
		WithinLogicalColumn = 4,
	}

	/// <summary>
	/// TopOrBottom is likewise its own value 4, and Top | Bottom equals 3, which is Bottom.
	/// </summary>
	public enum AllowRecordFixing
	{
		Default = 0,
		No = 1,
		Top = 2,
		Bottom = 3,
		TopOrBottom = 4,
	}

	public enum AutoArrangeCells
	{
		Default = 0,
		Never = 1,
		LeftToRight = 2,
		TopToBottom = 3,
	}

	public enum AutoArrangePrimaryFieldReservation
	{
		Default = 0,
		None = 1,
		ReserveFirstRow = 2,
		ReserveFirstColumn = 3,
		ReserveFirstRowOrColumnBasedOnFlow = 4,
		ReserveFirstCell = 5,
	}

	public enum AutoFitCards
	{
		None = 0,
		Horizontally = 1,
		Vertically = 2,
		HorizontallyAndVertically = 3,
	}

	public enum AutoFitMode
	{
		Default = 0,
		Never = 1,
		Always = 2,
		OnlyWithVisibleStarFields = 3,
		ExtendLastField = 4,
	}

	/// <summary>
	/// Stored in a byte; WidthAndHeight is Width | Height, that is 1 + 2 = 3.
	/// </summary>
	[Flags]
	internal enum AutoFitState : byte
	{
		None = 0,
		Width = 1,
		Height = 2,
		WidthAndHeight = 3,
	}

	/// <summary>
	/// Bits combine; for example, SkipEditCell | UseTemplateRecordAsFallback is 5.
	/// </summary>
	[Flags]
	internal enum AutoSizeCalculationFlags
	{
		None = 0,
		SkipEditCell = 1,
		RecalculateRecords = 2,
		UseTemplateRecordAsFallback = 4,
	}

	public enum BindingRetentionMode
	{
		AutoRelease = 0,
		Retain = 1,
	}

	public enum CalculationScope
	{
		Default = 0,
		FullUnsortedList = 1,
		FullSortedList = 2,
		FilteredSortedList = 3,
	}

	public enum CellClickAction
	{
		Default = 0,
		SelectCell = 1,
		SelectRecord = 2,
		EnterEditModeIfAllowed = 3,
	}

	public enum CellContainerGenerationMode
	{
		Recycle = 0,
		LazyLoad = 2,
		PreLoad = 3,
	}

	/// <summary>
	/// Values 3 to 18 form four blocks of four, one per label position: above, below, left of and
	/// right of the value. Each block lists three alignments and then Stretch. For example, 12 is
	/// the second entry of the left-of block, AlignMiddle.
	/// </summary>
	public enum CellContentAlignment
	{
		Default = 0,
		LabelOnly = 1,
		ValueOnly = 2,
		LabelAboveValueAlignLeft = 3,
		LabelAboveValueAlignCenter = 4,
		LabelAboveValueAlignRight = 5,
		LabelAboveValueStretch = 6,
		LabelBelowValueAlignLeft = 7,
		LabelBelowValueAlignCenter = 8,
		LabelBelowValueAlignRight = 9,
		LabelBelowValueStretch = 10,
		LabelLeftOfValueAlignTop = 11,
		LabelLeftOfValueAlignMiddle = 12,
		LabelLeftOfValueAlignBottom = 13,
		LabelLeftOfValueStretch = 14,
		LabelRightOfValueAlignTop = 15,
		LabelRightOfValueAlignMiddle = 16,
		LabelRightOfValueAlignBottom = 17,
		LabelRightOfValueStretch = 18,
	}

	public enum CellPageSpanStrategy
	{
		NextPageFillWithPreviousCell = 1,
		NextPage = 2,
		Continue = 3,
	}

	public enum CellPresentation
	{
		GridView = 0,
		CardView = 1,
	}

	internal enum CellTemplateType
	{
		ValueOnly = 0,
		LabelOnly = 1,
		ValueAndLabel = 2,
	}

	internal enum CellValueProviderSource
	{
		Unknown = 0,
		SelectedRecords = 1,
		SelectedCells = 2,
		SelectedFields = 3,
		ActiveRecord = 4,
		ActiveCell = 5,
	}

	public enum CellValueType
	{
		Raw = 0,
		Converted = 1,
		EditAsType = 2,
	}

	public enum ChildRecordsDisplayOrder
	{
		Default = 0,
		AfterParent = 1,
		BeforeParent = 2,
		BeforeParentHeadersAttached = 3,
	}

	/// <summary>
	/// MixedSelection is the zero value.
	/// </summary>
	public enum ClipboardError
	{
		MixedSelection = 0,
		NonRectangularSelection = 1,
		NotEnoughColumns = 2,
		NotEnoughRows = 3,
		ReadOnlyCell = 4,
		ConversionError = 5,
		ValidationError = 6,
		SetCellValueError = 7,
		UpdateRecordError = 8,
		InsertRecordError = 9,
		Exception = 10,
	}

	public enum ClipboardErrorAction
	{
		Continue = 0,
		ClearCellAndContinue = 1,
		Stop = 2,
		Revert = 3,
	}

	/// <summary>
	/// A single operation numbered 0 to 3, unlike the bit values of AllowClipboardOperations, where
	/// Copy is 2 rather than 1. A value cannot be cast from one enum to the other.
	/// </summary>
	public enum ClipboardOperation
	{
		Cut = 0,
		Copy = 1,
		Paste = 2,
		ClearContents = 3,
		Delete = 4,
	}

	/// <summary>
	/// All is 0x7fffffff, every bit except the sign bit, so it includes each member from
	/// GroupingAndSorting (1) to CardViewSettings (32). For example, GroupingAndSorting | Summaries
	/// is 17.
	/// </summary>
	[Flags]
	public enum CustomizationType
	{
		None = 0,
		GroupingAndSorting = 1,
		FieldExtent = 2,
		FieldPosition = 4,
		RecordFilters = 8,
		Summaries = 16,
		CardViewSettings = 32,
		All = 0x7fffffff,
	}

	internal enum DataChangeType
	{
		Reset = 0,
		CellDataChange = 1,
		RecordDataChange = 2,
		AddRecord = 3,
		RemoveRecord = 4,
		ItemMoved = 5,
		Unknown = 6,
	}

	public enum DataDisplayMode
	{
		Flat = 0,
		Hierarchical = 1,
		FlattenedHierarchical = 2,
	}

	public enum DataErrorDisplayMode
	{
		Default = 0,
		None = 1,
		ErrorIcon = 2,
		Highlight = 3,
		ErrorIconAndHighlight = 4,
	}

	public enum DataErrorOperation
	{
		CellValueGet = 0,
		CellValueSet = 1,
		RecordUpdate = 2,
		RecordAdd = 3,
		RecordDelete = 4,
		Other = 5,
	}

	public enum DataRecordSizingMode
	{
		Default = 0,
		Fixed = 1,
		IndividuallySizable = 2,
		SizedToContentAndFixed = 3,
		SizedToContentAndIndividuallySizable = 4,
		SizableSynchronized = 5,
	}

	/// <summary>
	/// ReuseRecordsViaEnumerator is the zero value.
	/// </summary>
	public enum DataSourceResetBehavior
	{
		ReuseRecordsViaEnumerator = 0,
		ReuseRecordsViaIndexOf = 1,
		DiscardExistingRecords = 2,
	}

	public enum DataValueChangedScope
	{
		Default = 0,
		AllAllocatedRecords = 1,
		OnlyRecordsInView = 2,
	}

	public enum ExpandableFieldRecordExpansionMode
	{
		Default = 0,
		ExpandAlways = 1,
		ShowExpansionIndicator = 2,
		ShowExpansionIndicatorIfSiblingsExist = 3,
	}

	public enum ExpandableFieldRecordHeaderDisplayMode
	{
		Default = 0,
		AlwaysDisplayHeader = 1,
		NeverDisplayHeader = 2,
		DisplayHeaderOnlyWhenExpanded = 3,
		DisplayHeaderOnlyWhenCollapsed = 4,
	}

	public enum ExpansionIndicatorDisplayMode
	{
		Default = 0,
		Always = 1,
		Never = 2,
		CheckOnDisplay = 3,
		CheckOnExpand = 4,
	}

	/// <summary>
	/// Label | DataCells is 3; All is -1 and so contains every bit.
	/// </summary>
	[Flags]
	public enum FieldAutoSizeOptions
	{
		None = 0,
		Label = 1,
		DataCells = 2,
		Summaries = 4,
		FilterCells = 8,
		All = -1,
	}

	public enum FieldAutoSizeScope
	{
		Default = 0,
		RecordsInView = 1,
		ViewableRecords = 2,
		AllRecords = 3,
	}

	public enum FieldChooserDisplayOrder
	{
		Alphabetical = 0,
		SameAsDataPresenter = 1,
	}

	internal enum FieldChooserDropType
	{
		None = 0,
		HideField = 1,
		ShowField = 2,
	}

	/// <summary>
	/// Bit flags on a 64-bit base; ItemSelected | IsDraggingItem is 5.
	/// </summary>
	[Flags]
	public enum FieldChooserStates : long
	{
		ItemSelected = 1L,
		SelectedItemVisible = 2L,
		IsDraggingItem = 4L,
	}

	public enum FieldGroupByMode
	{
		Default = 0,
		Date = 1,
		FirstCharacter = 2,
		First2Characters = 3,
		First3Characters = 4,
		First4Characters = 5,
		Hour = 6,
		Minute = 7,
		Month = 8,
		OutlookDate = 9,
		Quarter = 10,
		Second = 11,
		Text = 12,
		Value = 13,
		Year = 14,
	}

	/// <summary>
	/// Auto is the zero value, so an unset unit type holds it.
	/// </summary>
	public enum FieldLengthUnitType
	{
		Auto = 0,
		Pixel = 1,
		Star = 2,
		InitialAuto = 3,
	}

	public enum FieldPositionChangeReason
	{
		Moved = 0,
		Fixed = 1,
		Unfixed = 2,
		Hidden = 3,
		Displayed = 4,
	}

	public enum FieldSortComparisonType
	{
		Default = 0,
		CaseInsensitive = 1,
		CaseSensitive = 2,
	}

	public enum FilterClearButtonLocation
	{
		Default = 0,
		None = 1,
		RecordSelector = 2,
		FilterCell = 3,
		RecordSelectorAndFilterCell = 4,
	}

	public enum FilterEvaluationTrigger
	{
		Default = 0,
		OnCellValueChange = 1,
		OnLeaveCell = 2,
		OnLeaveRecord = 3,
		OnEnterKey = 4,
		OnEnterKeyOrLeaveCell = 5,
		OnEnterKeyOrLeaveRecord = 6,
	}

	public enum FilterOperandUIType
	{
		Default = 0,
		None = 1,
		Disabled = 2,
		TextBox = 3,
		Combo = 4,
		DropDownList = 5,
		UseFieldEditor = 6,
	}

	public enum FilterRecordLocation
	{
		Default = 0,
		OnTop = 1,
		OnTopFixed = 2,
		OnBottom = 3,
		OnBottomFixed = 4,
	}

	public enum FilterUIType
	{
		Default = 0,
		LabelIcons = 1,
		FilterRecord = 2,
	}

	public enum FixedFieldLocation
	{
		Scrollable = 0,
		FixedToNearEdge = 1,
		FixedToFarEdge = 2,
	}

	public enum FixedFieldSplitterType
	{
		Near = 0,
		Far = 1,
	}

	public enum FixedFieldUIType
	{
		Default = 0,
		None = 1,
		Button = 2,
		Splitter = 3,
		ButtonAndSplitter = 4,
	}

	public enum FixedRecordLocation
	{
		Scrollable = 0,
		FixedToTop = 1,
		FixedToBottom = 2,
	}

	/// <summary>
	/// Numbered differently from the public FixedRecordLocation. There FixedToTop is 1, while here
	/// 1 is None and Top is 2, so converting between the two needs a mapping, not a cast.
	/// </summary>
	internal enum FixedRecordLocationInternal
	{
		Default = 0,
		None = 1,
		Top = 2,
		Bottom = 3,
	}

	public enum FixedRecordSortOrder
	{
		Default = 0,
		FixOrder = 1,
		Sorted = 2,
	}

	public enum FixedRecordUIType
	{
		Default = 0,
		None = 1,
		Button = 2,
	}

	public enum GroupByAreaLocation
	{
		None = 0,
		AboveDataArea = 1,
		BelowDataArea = 2,
	}

	public enum GroupByAreaMode
	{
		MultipleFieldLayoutsFull = 0,
		MultipleFieldLayoutsCompact = 1,
		DefaultFieldLayoutOnly = 2,
	}

	internal enum GroupByAreaMultiDropType
	{
		None = 0,
		Grouping = 1,
		Ungrouping = 2,
		Regrouping = 3,
	}

	public enum GroupBySummaryDisplayMode
	{
		Default = 0,
		SummaryCellsAlwaysBelowDescription = 1,
		Text = 2,
	}

	public enum HeaderPlacement
	{
		Default = 0,
		OnTopOnly = 1,
		OnRecordBreak = 2,
	}

	public enum HeaderPlacementInGroupBy
	{
		Default = 0,
		OnTopOnly = 1,
		WithDataRecords = 2,
	}

	public enum HeaderPrefixAreaDisplayMode
	{
		Default = 0,
		None = 1,
		FieldChooserButton = 2,
	}

	public enum HighlightPrimaryField
	{
		Default = 0,
		Highlight = 1,
		SameAsOtherFields = 2,
	}

	/// <summary>
	/// Byte-backed, with Explicit as the zero value.
	/// </summary>
	internal enum ItemSizeType : byte
	{
		Explicit = 0,
		AutoMode = 1,
		ExplicitAutoSize = 2,
		Pixels = 3,
		AutoSized = 4,
		AllSizes = 5,
	}

	public enum LabelClickAction
	{
		Default = 0,
		Nothing = 1,
		SortByOneFieldOnly = 2,
		SortByMultipleFields = 3,
		SelectField = 4,
		SortByOneFieldOnlyTriState = 5,
		SortByMultipleFieldsTriState = 6,
	}

	public enum LabelLocation
	{
		Default = 0,
		InCells = 1,
		SeparateHeader = 2,
		Hidden = 3,
	}

	/// <summary>
	/// Widths take 0 to 2 and heights 3 to 5, in the same min, preferred, max order. So value % 3
	/// gives the position within that order, and value &gt;= 3 marks a height.
	/// </summary>
	internal enum LayoutItemSize
	{
		MinWidth = 0,
		PreferredWidth = 1,
		MaxWidth = 2,
		MinHeight = 3,
		PreferredHeight = 4,
		MaxHeight = 5,
		ItemWidth = 6,
		ItemHeight = 7,
	}

	internal enum LayoutManagerType
	{
		Header = 0,
		Record = 1,
		Cell = 2,
	}

	public enum NonSpecificNotificationBehavior
	{
		Default = 0,
		RefreshValue = 1,
		BypassIfEnumerable = 2,
		BypassIfBindingList = 3,
		BypassIfObservable = 4,
	}

	/// <summary>
	/// Returned by IViewPanel.LayoutStyle.
	/// </summary>
	public enum PanelLayoutStyle
	{
		GridViewVertical = 0,
		GridViewHorizontal = 1,
		Custom = 2,
	}

	/// <summary>
	/// Passed to IViewPanel.GetNavigationTargetRecord together with PanelSiblingNavigationStyle.
	/// </summary>
	public enum PanelNavigationDirection
	{
		Left = 0,
		Right = 1,
		Above = 2,
		Below = 3,
		Next = 4,
		Previous = 5,
	}

	/// <summary>
	/// The argument of IViewPanel.Scroll.
	/// </summary>
	public enum PanelNavigationScrollType
	{
		PageAbove = 0,
		PageBelow = 1,
		PageLeft = 2,
		PageRight = 3,
	}

	/// <summary>
	/// Even values do not wrap and odd values wrap; 0 and 1 cross parents, while 2 and 3 stay
	/// within the parent.
	/// </summary>
	public enum PanelSiblingNavigationStyle
	{
		AcrossParentsNoWrap = 0,
		AcrossParentsAndWrap = 1,
		StayWithinParentNoWrap = 2,
		StayWithinParentAndWrap = 3,
	}

	public enum RecordFilterAction
	{
		Default = 0,
		Hide = 1,
		Disable = 2,
		None = 3,
	}

	public enum RecordFilterScope
	{
		Default = 0,
		AllRecords = 1,
		SiblingDataRecords = 2,
	}

	/// <summary>
	/// PreloadRecords is the zero value.
	/// </summary>
	public enum RecordLoadMode
	{
		PreloadRecords = 0,
		LoadOnDemand = 1,
	}

	public enum RecordSelectorLocation
	{
		Default = 0,
		AboveCellArea = 1,
		BelowCellArea = 2,
		LeftOfCellArea = 3,
		RightOfCellArea = 4,
		None = 5,
	}

	/// <summary>
	/// One bit per record kind; TemplateAddRecord | FilterRecord is 9.
	/// </summary>
	[Flags]
	public enum RecordSeparatorLocation
	{
		None = 0,
		TemplateAddRecord = 1,
		FixedRecords = 2,
		SummaryRecord = 4,
		FilterRecord = 8,
	}

	[Flags]
	internal enum RecordSeparatorVisibility
	{
		/// <summary>
		/// Before | After is 3.
		/// </summary>
		None = 0,
		Before = 1,
		After = 2,
	}

	/// <summary>
	/// DataRecord is the zero value.
	/// </summary>
	public enum RecordType
	{
		DataRecord = 0,
		GroupByField = 1,
		GroupByFieldLayout = 2,
		ExpandableFieldRecord = 3,
		SummaryRecord = 4,
		FilterRecord = 5,
		HeaderRecord = 6,
	}

	/// <summary>
	/// ProceedWithUpdate is the zero value.
	/// </summary>
	public enum RecordUpdatingAction
	{
		ProceedWithUpdate = 0,
		CancelUpdateRetainChanges = 1,
		CancelUpdateDiscardChanges = 2,
	}

	public enum ScrollBehaviorOnListChange
	{
		Default = 0,
		PreserveScrollOffset = 1,
		PreserveRecordsInView = 2,
	}

	/// <summary>
	/// DeferredWithScrollTips is the zero value.
	/// </summary>
	public enum ScrollingMode
	{
		DeferredWithScrollTips = 0,
		Deferred = 1,
		Immediate = 2,
	}

	/// <summary>
	/// Each member is one bit, from 2^0 up to 2^29, held in a long. For example, Record |
	/// IsInEditMode | RecordHasPendingChanges is 4 + 1048576 + 4194304 = 5242884.
	/// </summary>
	[Flags]
	public enum States : long
	{
		ItemsSelected = 1L,
		Records = 2L,
		Record = 4L,
		RecordExpandable = 8L,
		RecordExpanded = 16L,
		RecordFirstDisplayed = 32L,
		RecordLastDisplayed = 64L,
		RecordFirstOverall = 128L,
		RecordLastOverall = 256L,
		GroupByRecord = 512L,
		ExpandableFieldRecord = 1024L,
		Cell = 2048L,
		CellFirstInRecord = 4096L,
		CellLastInRecord = 8192L,
		CellFirstDisplayed = 16384L,
		CellLastDisplayed = 32768L,
		CellFirstOverall = 65536L,
		CellLastOverall = 131072L,
		/// <summary>
		/// Four bits describe the navigation layout: grid vertical and horizontal here, and card
		/// vertical and horizontal at 2^28 and 2^29.
		/// </summary>
		NavigationLayoutStyleGridViewVertical = 262144L,
		NavigationLayoutStyleGridViewHorizontal = 524288L,
		IsInEditMode = 1048576L,
		DataRecordsSelected = 2097152L,
		RecordHasPendingChanges = 4194304L,
		FilterCell = 8388608L,
		FilterCellHasActiveFilters = 16777216L,
		FilterRecord = 33554432L,
		FilterRecordHasActiveFilters = 67108864L,
		CellsSelected = 134217728L,
		NavigationLayoutStyleCardViewVertical = 268435456L,
		NavigationLayoutStyleCardViewHorizontal = 536870912L,
	}

	/// <summary>
	/// The low four bits name locations and the next three name scopes; for example, Top |
	/// InGroupByRecords is 1 + 64 = 65.
	/// </summary>
	[Flags]
	public enum SummaryDisplayAreas
	{
		None = 0,
		Top = 1,
		TopFixed = 2,
		Bottom = 4,
		BottomFixed = 8,
		TopLevelOnly = 16,
		DataRecordsOnly = 32,
		InGroupByRecords = 64,
	}

	public enum SummaryPosition
	{
		Default = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		UseSummaryPositionField = 4,
	}

	public enum SummaryUIType
	{
		Default = 0,
		SingleSelect = 1,
		SingleSelectForNumericsOnly = 2,
		MultiSelect = 3,
		MultiSelectForNumericsOnly = 4,
	}

	public enum SupportDataErrorInfo
	{
		Default = 0,
		None = 1,
		RecordsOnly = 2,
		CellsOnly = 3,
		RecordsAndCells = 4,
	}

	/// <summary>
	/// OnRecordChangeOrLostFocus is the zero value, so an unset mode holds it.
	/// </summary>
	public enum UpdateMode
	{
		OnRecordChangeOrLostFocus = 0,
		OnRecordChange = 1,
		OnCellChangeOrLostFocus = 2,
		OnCellChange = 3,
		OnUpdate = 4,
	}

	public enum ViewStateChangedAction
	{
		InvalidateFieldLayouts = 0,
		InvalidateArrange = 1,
		InvalidateMeasure = 2,
		InvalidateRender = 3,
	}
}
