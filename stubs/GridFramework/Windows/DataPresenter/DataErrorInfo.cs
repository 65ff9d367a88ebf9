// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataErrorInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataErrorInfo
	{
		public DataErrorInfo() { }
		public Infragistics.Windows.DataPresenter.DataErrorOperation Operation { get; set; }
		public string Message { get; set; }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public Infragistics.Windows.DataPresenter.DataRecord Record { get; set; }
		public Infragistics.Windows.DataPresenter.Cell Cell { get; set; }
		public DataErrorInfo(Infragistics.Windows.DataPresenter.DataRecord p0, Infragistics.Windows.DataPresenter.Field p1, System.Exception p2, Infragistics.Windows.DataPresenter.DataErrorOperation p3, string p4) { }
		public System.Exception Exception { get; set; }
	}
}
