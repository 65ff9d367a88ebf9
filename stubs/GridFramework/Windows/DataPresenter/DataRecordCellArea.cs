// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataRecordCellArea (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataRecordCellArea : RecordCellAreaBase
	{
		public DataRecordCellArea() { }
		public static object FieldLayoutProperty { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public object Content { get; set; }
	}
}
