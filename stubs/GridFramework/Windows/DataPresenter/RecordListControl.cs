// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordListControl (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordListControl : System.Windows.Controls.ItemsControl
	{
		public RecordListControl() { }
		public static System.Windows.DependencyProperty VerticalScrollBarVisibilityProperty { get; set; }
		public static System.Windows.DependencyProperty HorizontalScrollBarVisibilityProperty { get; set; }
		public RecordListControl(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public System.Windows.Controls.Primitives.IScrollInfo ScrollInfo { get; set; }
		public System.Windows.Controls.Panel Panel { get; set; }
	}
}
