// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldDragManager (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldDragManager
	{
		public FieldDragManager() { }
		public System.Windows.Input.MouseEventArgs _selectionHost_LastDragMoveEventArgs { get; set; }
		public void OnMouseMove(System.Windows.Input.MouseEventArgs p0) { }
		public void OnDragEnd(System.Windows.Input.MouseEventArgs p0, bool p1) { }
	}
}
