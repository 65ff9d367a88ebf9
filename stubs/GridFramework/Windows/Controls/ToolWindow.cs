// Stand-in for the grid vendor's Infragistics.Windows.Controls.ToolWindow (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls
{
	public partial class ToolWindow : System.Windows.Controls.ContentControl
	{
		public ToolWindow() { }
		public void Activate() { }
		public void Show(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public static System.Windows.DependencyProperty TitleProperty { get; set; }
		public string Title { get; set; }
		public System.Windows.ResizeMode ResizeMode { get; set; }
		public bool AllowClose { get; set; }
	}
}
