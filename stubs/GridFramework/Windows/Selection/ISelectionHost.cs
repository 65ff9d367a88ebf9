// Stand-in for the grid vendor's Infragistics.Windows.Selection.ISelectionHost (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Selection
{
	public interface ISelectionHost
	{
		Infragistics.Windows.Selection.ISelectableItem GetNearestCompatibleItem(Infragistics.Windows.Selection.ISelectableItem p0, System.Windows.Input.MouseEventArgs p1);
		bool IsItemSelectableWithCurrentSelection(Infragistics.Windows.Selection.ISelectableItem item);
		Infragistics.Windows.Selection.ISelectableItem GetPivotItem(Infragistics.Windows.Selection.ISelectableItem item);
		Infragistics.Windows.Scrolling.AutoScrollInfo GetAutoScrollInfo(Infragistics.Windows.Selection.ISelectableItem item);
		void EnterSnakingMode(Infragistics.Windows.Selection.ISelectableItem item);
		void DoAutoScrollVertical(Infragistics.Windows.Selection.ISelectableItem item, Infragistics.Windows.Scrolling.ScrollDirection direction, Infragistics.Windows.Scrolling.ScrollSpeed speed);
		void DoAutoScrollHorizontal(Infragistics.Windows.Selection.ISelectableItem item, Infragistics.Windows.Scrolling.ScrollDirection direction, Infragistics.Windows.Scrolling.ScrollSpeed speed);
		bool DeselectRange(Infragistics.Windows.Selection.ISelectableItem item);
		bool DeselectItem(Infragistics.Windows.Selection.ISelectableItem item);
		void ClearSnapshot();
		bool ActivateItem(Infragistics.Windows.Selection.ISelectableItem item, bool preventScrollItemIntoView);
		Infragistics.Windows.Selection.ISelectableItem TranslateItem(Infragistics.Windows.Selection.ISelectableItem item);
		void SnapshotSelection(Infragistics.Windows.Selection.ISelectableItem item);
		void SetPivotItem(Infragistics.Windows.Selection.ISelectableItem item, bool isRangeSelect);
		bool SelectRange(Infragistics.Windows.Selection.ISelectableItem item, bool clearExistingSelection);
		bool SelectItem(Infragistics.Windows.Selection.ISelectableItem item, bool clearExistingSelection);
		void OnMouseUp(System.Windows.Input.MouseEventArgs e);
		void OnDragEnd(bool canceled);
		void OnDragMove(System.Windows.Input.MouseEventArgs e);
		bool OnDragStart(Infragistics.Windows.Selection.ISelectableItem item, System.Windows.Input.MouseEventArgs e);
		bool IsMaxSelectedItemsReached(Infragistics.Windows.Selection.ISelectableItem item);
		Infragistics.Windows.Selection.SelectionStrategyBase GetSelectionStrategyForItem(Infragistics.Windows.Selection.ISelectableItem item);
		System.Windows.FrameworkElement RootElement { get; }
	}
}
