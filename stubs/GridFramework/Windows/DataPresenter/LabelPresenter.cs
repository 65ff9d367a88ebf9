// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.LabelPresenter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class LabelPresenter : System.Windows.Controls.ContentControl
	{
		public LabelPresenter() { }
		public bool IsInFieldChooser { get; set; }
		public bool IsInGroupByArea { get; set; }
		public bool StartDragHelper(System.Windows.Input.MouseEventArgs p0, bool p1) { return default; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
	}
}
