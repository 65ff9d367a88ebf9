using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Licensing;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterCommands

	/// <summary>
	/// Centralized collection of commands that are typically performed on the <see cref="XamDataGrid"/>.
	/// </summary>
	public class DataPresenterCommands : Commands<DataPresenterBase>
	{
		const ModifierKeys AllCtrlShiftModifiers = ModifierKeys.Control | ModifierKeys.Shift;

		#region State Bits

		private const long StateSelectionExists = 0x1;
		private const long StateActiveRecord = 0x4;
		private const long StateRecordExpandable = 0x8;
		private const long StateRecordExpanded = 0x10;
		private const long StateFirstDisplayedRecord = 0x20;
		private const long StateLastDisplayedRecord = 0x40;
		private const long StateFirstRecordOverall = 0x80;
		private const long StateLastRecordOverall = 0x100;
		private const long StateActiveCell = 0x800;
		private const long StateFirstCellInRecord = 0x1000;
		private const long StateLastCellInRecord = 0x2000;
		private const long StateFirstDisplayedCell = 0x4000;
		private const long StateLastDisplayedCell = 0x8000;
		private const long StateFirstCellOverall = 0x10000;
		private const long StateLastCellOverall = 0x20000;
		private const long StateVerticalNavigation = 0x40000;
		private const long StateHorizontalNavigation = 0x80000;
		private const long StateInEditMode = 0x100000;
		private const long StateDataRecordsSelected = 0x200000;
		private const long StateActiveRecordDirty = 0x400000;
		private const long StateFilterCellActive = 0x800000;
		private const long StateActiveCellHasFilters = 0x1000000;
		private const long StateFilterRecordActive = 0x2000000;
		private const long StateActiveRecordHasFilters = 0x4000000;
		private const long StatePagingLeftRightDisabled = 0x10000000;
		private const long StatePagingUpDownDisabled = 0x20000000;

		#endregion //State Bits

        #region Command Definitions
        #region Static Variables

        /// <summary>
		/// Clear the selection of all cells / records ('Ctrl+S' key).
		/// </summary>
		public static readonly RoutedCommand ClearAllSelected = new IGRoutedCommand("ClearAllSelected", typeof(DataPresenterCommands),
			0,
			StateSelectionExists );

		/// <summary>
		/// Expands the active record ('Right' key).
		/// </summary>
		public static readonly RoutedCommand ExpandRecord = new IGRoutedCommand("ExpandRecord", typeof(DataPresenterCommands),
			StateRecordExpanded,
			StateRecordExpandable );

		/// <summary>
		/// Collapses the active record ('Left' key).
		/// </summary>
		public static readonly RoutedCommand CollapseRecord = new IGRoutedCommand("CollapseRecord", typeof(DataPresenterCommands),
			0,
			StateRecordExpandable |
			StateRecordExpanded );

		/// <summary>
		/// Enter edit mode and place the cursor at the end of the string ('F2' key).
		/// </summary>
		public static readonly RoutedCommand StartEditMode = new IGRoutedCommand("StartEditMode", typeof(DataPresenterCommands),
			StateInEditMode,
			StateActiveCell );

		/// <summary>
		/// End edit mode and discard changes ('Esc' key).
		/// </summary>
		public static readonly RoutedCommand EndEditModeAndDiscardChanges = new IGRoutedCommand("EndEditModeAndDiscardChanges", typeof(DataPresenterCommands),
			0,
			StateInEditMode |
			StateActiveCell );

		/// <summary>
		/// End edit mode and accept changes ('F2' key).
		/// </summary>
		public static readonly RoutedCommand EndEditModeAndAcceptChanges = new IGRoutedCommand("EndEditModeAndAcceptChanges", typeof(DataPresenterCommands),
			0,
			StateInEditMode |
			StateActiveCell );

		/// <summary>
		/// End edit mode, accept changes, and commit the record ('Enter' key).
		/// </summary>
		public static readonly RoutedCommand EndEditModeAndCommitRecord = new IGRoutedCommand("EndEditModeAndCommitRecord", typeof(DataPresenterCommands),
			0,
			StateInEditMode |
			StateActiveCell );

		/// <summary>
		/// End edit mode and commit changes to the active record and in the data source.
		/// </summary>
		public static readonly RoutedCommand CommitChangesToActiveRecord = new IGRoutedCommand("CommitChangesToActiveRecord", typeof(DataPresenterCommands),
			0,
			StateActiveRecordDirty |
			StateActiveRecord );

		/// <summary>
		/// End edit mode and discard all changes to the active record.
		/// </summary>
		public static readonly RoutedCommand DiscardChangesToActiveRecord = new IGRoutedCommand("DiscardChangesToActiveRecord", typeof(DataPresenterCommands),
			0,
			StateActiveRecordDirty |
			StateActiveRecord );

		/// <summary>
		/// End edit mode and commit changes to all record and in the data source.
		/// </summary>
		public static readonly RoutedCommand CommitChangesToAllRecords = new IGRoutedCommand("CommitChangesToAllRecords", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// End edit mode and discard all changes to all records.
		/// </summary>
		public static readonly RoutedCommand DiscardChangesToAllRecords = new IGRoutedCommand("DiscardChangesToAllRecords", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Navigate up by one cell ('Up', 'Ctrl+Shift+Up' keys).
		/// </summary>
		public static readonly RoutedCommand CellAbove = new IGRoutedCommand("CellAbove", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate down by one cell ('Down', 'Ctrl+Shift+Down' keys).
		/// </summary>
		public static readonly RoutedCommand CellBelow = new IGRoutedCommand("CellBelow", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate left by one cell ('Left', 'Ctrl+Shift+Left' keys).
		/// </summary>
		public static readonly RoutedCommand CellLeft = new IGRoutedCommand("CellLeft", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate right by one cell ('Right', 'Ctrl+Shift+Right' keys).
		/// </summary>
		public static readonly RoutedCommand CellRight = new IGRoutedCommand("CellRight", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate to the next cell, using the tab order of the current record ('Tab' key).
		/// </summary>
		public static readonly RoutedCommand CellNextByTab = new IGRoutedCommand("CellNextByTab", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate to the previous cell, using the tab order of the current record ('Shift+Tab' key).
		/// </summary>
		public static readonly RoutedCommand CellPreviousByTab = new IGRoutedCommand("CellPreviousByTab", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate to the next cell in the same record.
		/// </summary>
		public static readonly RoutedCommand CellNext = new IGRoutedCommand("CellNext", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate to the previous cell in the same record.
		/// </summary>
		public static readonly RoutedCommand CellPrevious  = new IGRoutedCommand("CellPrevious", typeof(DataPresenterCommands),
			0,
			StateActiveCell );

		/// <summary>
		/// Navigate to the first cell in the same record ('Home', 'Shift+Home' keys).
		/// </summary>
		public static readonly RoutedCommand CellFirstInRecord = new IGRoutedCommand("CellFirstInRecord", typeof(DataPresenterCommands),
			StateFirstCellInRecord,
			StateActiveRecord );

		/// <summary>
		/// Navigate to the last cell in the same record ('End', 'Shift+End' keys).
		/// </summary>
		public static readonly RoutedCommand CellLastInRecord = new IGRoutedCommand("CellLastInRecord", typeof(DataPresenterCommands),
			StateLastCellInRecord,
			StateActiveRecord );

		/// <summary>
		/// Navigate to the first cell in the first displayed record ('Home', 'Shift+Home' keys).
		/// </summary>
		public static readonly RoutedCommand CellFirstDisplayed = new IGRoutedCommand("CellFirstDisplayed", typeof(DataPresenterCommands),
			StateFirstDisplayedCell,
			0 );

		/// <summary>
		/// Navigate to the last cell in the last displayed record ('End', 'Shift+End' keys).
		/// </summary>
		public static readonly RoutedCommand CellLastDisplayed = new IGRoutedCommand("CellLastDisplayed", typeof(DataPresenterCommands),
			StateLastDisplayedCell, 
			0 );

		/// <summary>
		/// Navigate to the first cell in the first record ('Home', 'Shift+Home' keys).
		/// </summary>
		public static readonly RoutedCommand CellFirstOverall = new IGRoutedCommand("CellFirstOverall", typeof(DataPresenterCommands),
			StateFirstCellOverall, 
			0 );

		/// <summary>
		/// Navigate to the last cell in the last record ('End', 'Shift+End' keys).
		/// </summary>
		public static readonly RoutedCommand CellLastOverall = new IGRoutedCommand("CellLastOverall", typeof(DataPresenterCommands),
			StateLastCellOverall, 
			0 );

		/// <summary>
		/// Navigate up the number of cells that are visible within the viewport ('Ctrl+Shift+Page Up' key).
		/// </summary>
		public static readonly RoutedCommand CellPageAbove = new IGRoutedCommand("CellPageAbove", typeof(DataPresenterCommands),
			StatePagingUpDownDisabled |
			StateHorizontalNavigation |
			StateFirstCellOverall, 
			StateActiveCell );

		/// <summary>
		/// Navigate down the number of cells that are visible within the viewport ('Ctrl+Shift+Page Down' key).
		/// </summary>
		public static readonly RoutedCommand CellPageBelow = new IGRoutedCommand("CellPageBelow", typeof(DataPresenterCommands),
			StatePagingUpDownDisabled |
			StateHorizontalNavigation |
			StateLastCellOverall,
			StateActiveCell );

		/// <summary>
		/// Navigate left the number of cells that are visible within the viewport ('Ctrl+Shift+Page Up' key).
		/// </summary>
		public static readonly RoutedCommand CellPageLeft = new IGRoutedCommand("CellPageLeft", typeof(DataPresenterCommands),
			StatePagingLeftRightDisabled |
			StateVerticalNavigation |
			StateFirstCellOverall, 
			StateActiveCell );

		/// <summary>
		/// Navigate right the number of cells that are visible within the viewport ('Ctrl+Shift+Page Down' key).
		/// </summary>
		public static readonly RoutedCommand CellPageRight = new IGRoutedCommand("CellPageRight", typeof(DataPresenterCommands),
			StatePagingLeftRightDisabled |
			StateVerticalNavigation |
			StateLastCellOverall, 
			StateActiveCell );

		/// <summary>
		/// Navigate up by one record ('Up', 'Ctrl+Shift+Up' keys).
		/// </summary>
		public static readonly RoutedCommand RecordAbove = new IGRoutedCommand("RecordAbove", typeof(DataPresenterCommands),
			0, 
			StateActiveRecord );

		/// <summary>
		/// Navigate down by one record ('Down', 'Ctrl+Shift+Down' keys).
		/// </summary>
		public static readonly RoutedCommand RecordBelow = new IGRoutedCommand("RecordBelow", typeof(DataPresenterCommands),
			0, 
			StateActiveRecord );

		/// <summary>
		/// Navigate left by one record ('Left', 'Ctrl+Shift+Left' keys).
		/// </summary>
		public static readonly RoutedCommand RecordLeft = new IGRoutedCommand("RecordLeft", typeof(DataPresenterCommands),
			0, 
			StateActiveRecord );

		/// <summary>
		/// Navigate right by one record ('Right', 'Ctrl+Shift+Right' keys).
		/// </summary>
		public static readonly RoutedCommand RecordRight = new IGRoutedCommand("RecordRight", typeof(DataPresenterCommands),
			0, 
			StateActiveRecord );

		/// <summary>
		/// Navigate to the next record.
		/// </summary>
		public static readonly RoutedCommand RecordNext = new IGRoutedCommand("RecordNext", typeof(DataPresenterCommands),
			0, 
			StateActiveRecord );

		/// <summary>
		/// Navigate to the previous record.
		/// </summary>
		public static readonly RoutedCommand RecordPrevious = new IGRoutedCommand("RecordPrevious", typeof(DataPresenterCommands),
			0, 
			StateActiveRecord );

		/// <summary>
		/// Navigate to the first record in the first displayed record page ('Home', 'Shift+Home', 'Ctrl+Shift+Home', 'Page Up', 'Shift+Page Up', 'Ctrl+Page Up' keys).
		/// </summary>
		public static readonly RoutedCommand RecordFirstDisplayed = new IGRoutedCommand("RecordFirstDisplayed", typeof(DataPresenterCommands),
			StateFirstDisplayedRecord, 
			0 );

		/// <summary>
		/// Navigate to the last record in the last displayed record page ('End', 'Shift+End', 'Ctrl+Shift+End', 'Page Down', 'Shift+Page Down', 'Ctrl+Page Down' keys).
		/// </summary>
		public static readonly RoutedCommand RecordLastDisplayed = new IGRoutedCommand("RecordLastDisplayed", typeof(DataPresenterCommands),
			StateLastDisplayedRecord, 
			0 );

		/// <summary>
		/// Navigate to the first record ('Down', 'Ctrl+Home', 'Ctrl+Shift+Home' keys).
		/// </summary>
		public static readonly RoutedCommand RecordFirstOverall = new IGRoutedCommand("RecordFirstOverall", typeof(DataPresenterCommands),
			StateFirstRecordOverall, 
			0 );

		/// <summary>
		/// Navigate to the last record ('Ctrl+End', 'Ctrl+Shift+End' keys).
		/// </summary>
		public static readonly RoutedCommand RecordLastOverall = new IGRoutedCommand("RecordLastOverall", typeof(DataPresenterCommands),
			StateLastRecordOverall,
			0 );

		/// <summary>
		/// Navigate up the number of records that are visible within the viewport ('Ctrl+Shift+Page Up', 'Page Up', 'Shift+Page Up' keys).
		/// </summary>
		public static readonly RoutedCommand RecordPageAbove = new IGRoutedCommand("RecordPageAbove", typeof(DataPresenterCommands),
			StatePagingUpDownDisabled |
			StateHorizontalNavigation |
			StateFirstRecordOverall, 
			StateActiveRecord );

		/// <summary>
		/// Navigate down the number of records that are visible within the viewport ('Ctrl+Shift+Page Down', 'Page Down', 'Shift+Page Down')' keys).
		/// </summary>
		public static readonly RoutedCommand RecordPageBelow = new IGRoutedCommand("RecordPageBelow", typeof(DataPresenterCommands),
			StatePagingUpDownDisabled |
			StateHorizontalNavigation |
			StateLastRecordOverall, 
			StateActiveRecord );

		/// <summary>
		/// Navigate left the number of records that are visible within the viewport ('Ctrl+Shift+Page Up', 'Page Up', 'Shift+Page Up' keys).
		/// </summary>
		public static readonly RoutedCommand RecordPageLeft = new IGRoutedCommand("RecordPageLeft", typeof(DataPresenterCommands),
			StatePagingLeftRightDisabled |
			StateVerticalNavigation |
			StateFirstRecordOverall, 
			StateActiveRecord );

		/// <summary>
		/// Navigate right the number of records that are visible within the viewport ('Ctrl+Shift+Page Down', 'Page Down', 'Shift+Page Down' keys).
		/// </summary>
		public static readonly RoutedCommand RecordPageRight = new IGRoutedCommand("RecordPageRight", typeof(DataPresenterCommands),
			StatePagingLeftRightDisabled |
			StateVerticalNavigation |
			StateLastRecordOverall, 
			StateActiveRecord );

		/// <summary>
		/// Show the FieldChooserDialog.
		/// </summary>
		public static readonly RoutedCommand ShowFieldChooser = new IGRoutedCommand("ShowFieldChooser", typeof(DataPresenterCommands), 0, 0);

		/// <summary>
		/// Toggle the selection state of the active cell using 'Space', 'Ctrl+Space', 'Alt+Shift+Space', 'Alt+Shift+Ctrl+Space' keys.
		/// </summary>
		public static readonly RoutedCommand ToggleActiveCellSelectionState = new IGRoutedCommand("ToggleActiveCellSelectionState", typeof(DataPresenterCommands),
			StateInEditMode,
			StateActiveCell );

		/// <summary>
		/// Toggle the selection state of the active record using 'Space', 'Ctrl+Space', 'Alt+Shift+Space', 'Alt+Shift+Control+Space' keys.
		/// </summary>
		public static readonly RoutedCommand ToggleActiveRecordSelectionState = new IGRoutedCommand("ToggleActiveRecordSelectionState", typeof(DataPresenterCommands),
			0,
			StateActiveRecord );

		/// <summary>
		/// Delete the selected records ('Delete' key).
		/// </summary>
		public static readonly RoutedCommand DeleteSelectedDataRecords = new IGRoutedCommand("DeleteSelectedDataRecords", typeof(DataPresenterCommands),
			0,
			StateDataRecordsSelected );

		/// <summary>
		/// Toggles the visibility of the cell filter dropdown.
		/// </summary>
		public static readonly RoutedCommand ToggleFilterOperatorDropDown = new IGRoutedCommand("ToggleFilterOperatorDropDown", typeof(DataPresenterCommands),
			0,
			StateFilterCellActive );


		/// <summary>
		/// Clear the filters on the active cell.
		/// </summary>
		public static readonly RoutedCommand ClearActiveCellFilters = new IGRoutedCommand("ClearActiveCellFilters", typeof(DataPresenterCommands),
			0,
			StateFilterCellActive |
			StateActiveCellHasFilters );

		/// <summary>
		/// Clears the filters on all cells in the active record.
		/// </summary>
		public static readonly RoutedCommand ClearActiveRecordCellFilters = new IGRoutedCommand("ClearActiveRecordCellFilters", typeof(DataPresenterCommands),
			0,
			StateFilterRecordActive |
			StateActiveRecordHasFilters );


		/// <summary>
		/// Fixes/anchors the active column to the left (for horizontal LTR coordinate system) or right (RTL) edge of the data area.
		/// </summary>
		public static readonly RoutedCommand FixFieldNear = new IGRoutedCommand("FixFieldNear", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Fixes/anchors the active column to the right (for horizontal LTR coordinate system) or left (RTL) edge of the data area.
		/// </summary>
		public static readonly RoutedCommand FixFieldFar = new IGRoutedCommand("FixFieldFar", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Unfixes the active column. The column will now scroll normally in the horizontal direction.
		/// </summary>
		public static readonly RoutedCommand UnfixField = new IGRoutedCommand("UnfixField", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Fixes/anchors the active record to the top of the data area after all of the records. Ensures it will always be viewable in the data area.
		/// </summary>
		public static readonly RoutedCommand FixRecordTop = new IGRoutedCommand("FixRecordTop", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Fixes/anchors the active record to the bottom of the data area. Ensures it will always be viewable within the data area.
		/// </summary>
		public static readonly RoutedCommand FixRecordBottom = new IGRoutedCommand("FixRecordBottom", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Unfixes the active record. The record will now scroll normally in the vertical direction.
		/// </summary>
		public static readonly RoutedCommand UnfixRecord = new IGRoutedCommand("UnfixRecord", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Cut current text selection i.e. remove the selected text and put it to the clipboard.
		/// </summary>
		public static readonly RoutedCommand Cut = ApplicationCommands.Cut;

		/// <summary>
		/// Copy the contents of the active cell or selected cells and records to the clipboard ('Ctrl+C', 'Ctrl+Insert', 'Alt+C', 'Alt+Insert' keys).
		/// </summary>
		public static readonly RoutedCommand Copy = ApplicationCommands.Copy;

		/// <summary>
		/// Paste text from clipboard.
		///	Note: the clipboard content is to be in string format (regardless whether the clipboard content
		///	is Text, Unicode Text, Rtf, etc). Trying to paste any other clipboard content type will cause a failure.
		/// </summary>
		public static readonly RoutedCommand Paste = ApplicationCommands.Paste;

		/// <summary>
		/// Undoes the last modification by restoring the cell/record to its original value(s) ('Ctrl+Z', 'Alt+Backspace' keys).
		/// </summary>
		public static readonly RoutedCommand Undo = ApplicationCommands.Undo;

		/// <summary>
		/// Repeats (redoes) the last modification by restoring the cell/record to its final value(s) ('Ctrl+Y', 'Alt+Shift+Backspace' keys).
		/// </summary>
		public static readonly RoutedCommand Redo = ApplicationCommands.Redo;

		/// <summary>
		/// Clears the contents of the active cell ('Ctrl+Shift+Delete' key).
		/// </summary>
		public static readonly RoutedCommand ClearCellContents = new IGRoutedCommand("ClearCellContents", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Toggles the IsExpanded state of the active record.
		/// </summary>
		public static readonly RoutedCommand ToggleRecordIsExpanded = new IGRoutedCommand("ToggleRecordIsExpanded", typeof(DataPresenterCommands), 0, 0 );

		/// <summary>
		/// Causes the width of the active cell's Field to conform to its widest cell.
		/// </summary>
		public static readonly RoutedCommand AutoSizeField = new IGRoutedCommand("AutoSizeField", typeof(DataPresenterCommands), 0, 0 );


        /// <summary>
        /// Toggles the CollapsedState of the Card that contains the active cell. Note this only applies when CardView is used in Data Mode
        /// </summary>
        public static readonly RoutedCommand ToggleCardCollapsedState = new IGRoutedCommand("ToggleCardCollapsedState", typeof(DataPresenterCommands), 0, 0 );

        /// <summary>
        /// Toggles the CollapsedState of all empty cells within Cards in the data area.
        /// </summary>
        public static readonly RoutedCommand ToggleEmptyCardCellsCollapsedState = new IGRoutedCommand("ToggleEmptyCardCellsCollapsedState", typeof(DataPresenterCommands), 0, 0 );

        #endregion //Static Variables        

		#region Static Constructor

		static DataPresenterCommands()
		{
			Commands<DataPresenterBase>.Initialize( GetCommandWrappers() );
		}

		#endregion //Static Constructor

        #region CommandWrappers

        private static CommandWrapper[] GetCommandWrappers()
		{
			return new CommandWrapper[]
				{
					new CommandWrapper(ClearAllSelected, 0, StateSelectionExists,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.S, ModifierKeys.Control) })),
					new CommandWrapper(ExpandRecord, StateActiveCell | StateRecordExpanded, StateVerticalNavigation | StateRecordExpandable,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Right) })),
					new CommandWrapper(ExpandRecord, StateActiveCell | StateRecordExpanded, StateHorizontalNavigation | StateRecordExpandable,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Down) })),
					new CommandWrapper(CollapseRecord, StateActiveCell, StateVerticalNavigation | StateRecordExpandable | StateRecordExpanded,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Left) })),
					new CommandWrapper(CollapseRecord, StateActiveCell, StateHorizontalNavigation | StateRecordExpandable | StateRecordExpanded,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Up) })),
					new CommandWrapper(StartEditMode, StateInEditMode, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.F2) })),
					new CommandWrapper(EndEditModeAndAcceptChanges, 0, StateInEditMode | StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.F2) })),
					new CommandWrapper(EndEditModeAndCommitRecord, 0, StateInEditMode | StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Enter) })),
					new CommandWrapper(EndEditModeAndDiscardChanges, 0, StateInEditMode | StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Escape) })),
					new CommandWrapper(DiscardChangesToActiveRecord, StateInEditMode, StateActiveRecordDirty | StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Escape) })),
					new CommandWrapper(CommitChangesToActiveRecord, StateInEditMode, StateActiveRecordDirty | StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Enter) })),
					new CommandWrapper(CellAbove, StateInEditMode, StateActiveCell, CreateGestureCombinations(Key.Up, AllCtrlShiftModifiers)),
					new CommandWrapper(CellBelow, StateInEditMode, StateActiveCell, CreateGestureCombinations(Key.Down, AllCtrlShiftModifiers)),
					new CommandWrapper(CellLeft, StateInEditMode, StateActiveCell, CreateGestureCombinations(Key.Left, AllCtrlShiftModifiers)),
					new CommandWrapper(CellRight, StateInEditMode, StateActiveCell, CreateGestureCombinations(Key.Right, AllCtrlShiftModifiers)),
					new CommandWrapper(CellNextByTab, 0, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Tab) })),
					new CommandWrapper(CellPreviousByTab, 0, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Tab, ModifierKeys.Shift) })),
					new CommandWrapper(CellNext, 0, StateActiveCell),
					new CommandWrapper(CellPrevious, 0, StateActiveCell ),
					new CommandWrapper(CellFirstInRecord, StateInEditMode | StateFirstCellInRecord, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Home), new KeyGesture(Key.Home, ModifierKeys.Shift) })),
					new CommandWrapper(CellLastInRecord, StateInEditMode | StateLastCellInRecord, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.End), new KeyGesture(Key.End, ModifierKeys.Shift) })),
					new CommandWrapper(CellFirstDisplayed, StateInEditMode, StateFirstCellInRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Home), new KeyGesture(Key.Home, ModifierKeys.Shift) })),
					new CommandWrapper(CellLastDisplayed, StateInEditMode, StateLastCellInRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.End), new KeyGesture(Key.End, ModifierKeys.Shift) })),
					new CommandWrapper(CellFirstOverall, StateInEditMode, StateFirstDisplayedCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Home), new KeyGesture(Key.Home, ModifierKeys.Shift) })),
					new CommandWrapper(CellLastOverall, StateInEditMode, StateLastDisplayedCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.End), new KeyGesture(Key.End, ModifierKeys.Shift) })),
					new CommandWrapper(CellFirstOverall, StateInEditMode | StateFirstCellOverall, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Home, ModifierKeys.Control), new KeyGesture(Key.Home, AllCtrlShiftModifiers) })),
					new CommandWrapper(CellLastOverall, StateInEditMode | StateLastCellOverall, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.End, ModifierKeys.Control), new KeyGesture(Key.End, AllCtrlShiftModifiers) })),
					new CommandWrapper(CellPageAbove, StateInEditMode | StatePagingUpDownDisabled | StateHorizontalNavigation | StateFirstCellOverall, StateActiveCell,
						CreateGestureCombinations(Key.PageUp, AllCtrlShiftModifiers)),
					new CommandWrapper(CellPageBelow, StateInEditMode | StatePagingUpDownDisabled | StateHorizontalNavigation | StateLastCellOverall, StateActiveCell,
						CreateGestureCombinations(Key.PageDown, AllCtrlShiftModifiers)),
					new CommandWrapper(CellPageLeft, StateInEditMode | StatePagingLeftRightDisabled | StateVerticalNavigation | StateFirstCellOverall, StateActiveCell,
						CreateGestureCombinations(Key.PageUp, AllCtrlShiftModifiers)),
					new CommandWrapper(CellPageRight, StateInEditMode | StatePagingLeftRightDisabled | StateVerticalNavigation | StateLastCellOverall, StateActiveCell,
						CreateGestureCombinations(Key.PageDown, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordAbove, StateActiveCell, StateActiveRecord, CreateGestureCombinations(Key.Up, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordBelow, StateActiveCell, StateActiveRecord, CreateGestureCombinations(Key.Down, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordLeft, StateActiveCell, StateActiveRecord, CreateGestureCombinations(Key.Left, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordRight, StateActiveCell, StateActiveRecord, CreateGestureCombinations(Key.Right, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordNext, StateActiveCell, StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Tab) })),
					new CommandWrapper(RecordPrevious, StateActiveCell, StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Tab, ModifierKeys.Shift) })),
					new CommandWrapper(RecordFirstDisplayed, StateActiveCell | StateFirstDisplayedRecord, 0,
						new InputGestureCollection(new KeyGesture[] {
							new KeyGesture(Key.Home ),
							new KeyGesture(Key.Home, ModifierKeys.Shift ),
							new KeyGesture(Key.Home, AllCtrlShiftModifiers),
							new KeyGesture(Key.PageUp ),
							new KeyGesture(Key.PageUp, ModifierKeys.Shift ),
							new KeyGesture(Key.PageUp, ModifierKeys.Control) })),
					new CommandWrapper(RecordLastDisplayed, StateActiveCell | StateLastDisplayedRecord, 0,
						new InputGestureCollection(new KeyGesture[] {
							new KeyGesture(Key.End ),
							new KeyGesture(Key.End, ModifierKeys.Shift),
							new KeyGesture(Key.End, AllCtrlShiftModifiers),
							new KeyGesture(Key.PageDown ),
							new KeyGesture(Key.PageDown, ModifierKeys.Shift),
							new KeyGesture(Key.PageDown, ModifierKeys.Control) })),
					new CommandWrapper(RecordFirstOverall, StateActiveRecord, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Right ), new KeyGesture(Key.Down ) })),
					new CommandWrapper(RecordFirstOverall, StateActiveCell | StateFirstRecordOverall, StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Home, ModifierKeys.Control), new KeyGesture(Key.Home, AllCtrlShiftModifiers) })),
					new CommandWrapper(RecordLastOverall, StateActiveCell | StateLastRecordOverall, StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.End, ModifierKeys.Control), new KeyGesture(Key.End, AllCtrlShiftModifiers) })),
					new CommandWrapper(RecordFirstOverall, StateActiveCell | StateFirstRecordOverall, StateFirstDisplayedRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Home ), new KeyGesture(Key.Home, ModifierKeys.Shift) })),
					new CommandWrapper(RecordLastOverall, StateActiveCell | StateLastRecordOverall, StateLastDisplayedRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.End ), new KeyGesture(Key.End, ModifierKeys.Shift) })),
					new CommandWrapper(RecordPageAbove, StateHorizontalNavigation | StateActiveCell | StateFirstRecordOverall, StateFirstDisplayedRecord | StateActiveRecord,
						CreateGestureCombinations(Key.PageUp, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordPageBelow, StateHorizontalNavigation | StateActiveCell | StateLastRecordOverall, StateLastDisplayedRecord | StateActiveRecord,
						CreateGestureCombinations(Key.PageDown, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordPageLeft, StateVerticalNavigation | StateActiveCell | StateFirstRecordOverall, StateFirstDisplayedRecord | StateActiveRecord,
						CreateGestureCombinations(Key.PageUp, AllCtrlShiftModifiers)),
					new CommandWrapper(RecordPageRight, StateVerticalNavigation | StateActiveCell | StateLastRecordOverall, StateLastDisplayedRecord | StateActiveRecord,
						CreateGestureCombinations(Key.PageDown, AllCtrlShiftModifiers)),
					new CommandWrapper(ToggleActiveCellSelectionState, StateInEditMode, StateActiveCell,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Space), new KeyGesture(Key.Space, ModifierKeys.Control) }),
						ModifierKeys.Alt | ModifierKeys.Shift ),
					new CommandWrapper(ToggleActiveRecordSelectionState, StateActiveCell, StateActiveRecord,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Space), new KeyGesture(Key.Space, ModifierKeys.Control) }),
						ModifierKeys.Alt | ModifierKeys.Shift ),
					new CommandWrapper(DeleteSelectedDataRecords, StateInEditMode, StateDataRecordsSelected,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Delete) })),
					new CommandWrapper(ClearActiveCellFilters, 0, StateActiveCellHasFilters),
					new CommandWrapper(ClearActiveRecordCellFilters, 0, StateActiveRecordHasFilters),
					new CommandWrapper(ToggleFilterOperatorDropDown, 0, StateFilterCellActive),
					new CommandWrapper(FixFieldNear, 0, 0 ),
					new CommandWrapper(FixFieldFar, 0, 0 ),
					new CommandWrapper(UnfixField, 0, 0 ),
					new CommandWrapper(FixRecordTop, 0, 0 ),
					new CommandWrapper(FixRecordBottom, 0, 0 ),
					new CommandWrapper(UnfixRecord, 0, 0 ),
					new CommandWrapper(Copy, StateInEditMode, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.C, ModifierKeys.Control), new KeyGesture(Key.Insert, ModifierKeys.Control) } ),
						ModifierKeys.Alt ),
					new CommandWrapper(Cut, StateInEditMode, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.X, ModifierKeys.Control), new KeyGesture(Key.Delete, ModifierKeys.Shift) } ),
						ModifierKeys.Alt ),
					new CommandWrapper(Paste, StateInEditMode, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.V, ModifierKeys.Control), new KeyGesture(Key.Insert, ModifierKeys.Shift) } ),
						ModifierKeys.Alt ),
					new CommandWrapper(Undo, StateInEditMode, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Z, ModifierKeys.Control) } ),
						ModifierKeys.Alt | ModifierKeys.Shift ),
					new CommandWrapper(Redo, StateInEditMode, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Y, ModifierKeys.Control) } ),
						ModifierKeys.Alt | ModifierKeys.Shift ),
					new CommandWrapper(ClearCellContents, StateInEditMode | StateDataRecordsSelected, 0,
						new InputGestureCollection(new KeyGesture[] { new KeyGesture(Key.Delete) } ),
						ModifierKeys.Control | ModifierKeys.Shift ),
					new CommandWrapper(ToggleRecordIsExpanded, 0, 0 ),
					new CommandWrapper(ShowFieldChooser, 0, 0 ),
					new CommandWrapper(AutoSizeField, 0, 0 ),
					new CommandWrapper(ToggleCardCollapsedState, 0, 0 ),
					new CommandWrapper(ToggleEmptyCardCellsCollapsedState, 0, 0 )
				};
		}

		#endregion //GetCommandWrappers

		#endregion //Command Definitions

		#region CommandWrapper Creation Helpers

		static private InputGestureCollection CreateGestureCombinations( Key key, ModifierKeys modifiers )
		{
			InputGestureCollection gestures = new InputGestureCollection();
			AddGesture( gestures, key, modifiers, ModifierKeys.Control | ModifierKeys.Shift );
			AddGesture( gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift );
			AddGesture( gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Shift );
			AddGesture( gestures, key, modifiers, ModifierKeys.Alt | ModifierKeys.Control );
			AddGesture( gestures, key, modifiers, ModifierKeys.Shift );
			AddGesture( gestures, key, modifiers, ModifierKeys.Control );
			AddGesture( gestures, key, modifiers, ModifierKeys.Alt );
			AddGesture( gestures, key, modifiers, ModifierKeys.None );
			return gestures;
		}
		
		static private void AddGesture( InputGestureCollection gestures, Key key, ModifierKeys gestureModifiers, ModifierKeys modifierToCheck )
		{
			if ( ( gestureModifiers & modifierToCheck ) == modifierToCheck )
				gestures.Add( new KeyGesture( key, modifierToCheck ) );
		}

		#endregion //CreateGestureCombinations	
    
		#region LoadCommands

		/// <summary>
		/// Explicitly load the commands.
		/// </summary>
		/// <remarks>
		/// <para class="body">This member of the command library class is for advanced users. DataPresenterCommands is typically 
		/// loaded when the XamDataGrid control is instantiated. <b>DataPresenterCommands</b> may need to be explictly loaded 
		/// if using command bindings using the DataPresenterCommands at design time.</para>
		/// </remarks>
		public static void LoadCommands()
		{

		}

		#endregion //Load

		#region Instance

		internal static DataPresenterCommands Instance
		{
			get
			{
				if ( g_instance == null )
				{
					g_instance = new DataPresenterCommands();
				}

				return g_instance;
			}
		}

		private static DataPresenterCommands g_instance;

		#endregion //Instance

		#region Base Class Override Implementation

		#region ProcessKeyboardInput

		/// <summary>
		/// Determines whether the key event should be processed.
		/// </summary>
		/// <param name="e">The key event arguments.</param>
		/// <param name="commandHost">The host of the commands.</param>
		public override bool ProcessKeyboardInput( KeyEventArgs e, ICommandHost commandHost )
		{
			DataPresenterBase dp = commandHost as DataPresenterBase;
			if (dp != null && 
				Keyboard.FocusedElement is DependencyObject && 
				FocusManager.GetFocusScope((DependencyObject)Keyboard.FocusedElement)
				!= FocusManager.GetFocusScope(dp)) 

			{
				
				return false;
			}

			return base.ProcessKeyboardInput( e, commandHost );

		}
		#endregion //ProcessKeyboardInput

		#endregion //Base Class Override Implementation		
	}

	#endregion //DataPresenterCommands

}
