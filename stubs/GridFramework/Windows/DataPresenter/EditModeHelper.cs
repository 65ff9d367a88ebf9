// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.EditModeHelper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class EditModeHelper
	{
		public EditModeHelper() { }
		public Infragistics.Windows.DataPresenter.CellValuePresenter CellValuePresenter { get; set; }
		public EditModeHelper(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public void EndEditMode(bool p0, bool p1) { }
		public void ClearCellValuePresenter() { }
	}
}
