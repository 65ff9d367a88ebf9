// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellPlaceholder (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellPlaceholder : System.Windows.FrameworkElement
	{
		public CellPlaceholder() { }
		public static bool IsInMeasure { get; set; }
		public void EnsureHasOwnControl() { }
		public System.Windows.Controls.Control ChildCellElement { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public static System.Windows.DependencyProperty FieldProperty { get; set; }
		public static System.Windows.DependencyProperty IsLabelProperty { get; set; }
		public CellPlaceholder(bool p0) { }
	}
}
