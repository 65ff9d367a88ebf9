// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CellPresenter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CellPresenter : CellPresenterBase
	{
		public CellPresenter() { }
		public void InvalidateLayoutElement() { }
		public static object FieldProperty { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.DataPresenter.LabelPresenter LabelPresenter { get; set; }
		public Infragistics.Windows.DataPresenter.CellValuePresenter CellValuePresenter { get; set; }
		public void OnRecordResized() { }
	}
}
