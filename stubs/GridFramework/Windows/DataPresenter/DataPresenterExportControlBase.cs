// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataPresenterExportControlBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataPresenterExportControlBase : DataPresenterBase
	{
		public DataPresenterExportControlBase() { }
		public Infragistics.Windows.DataPresenter.FieldLayout GetClonedFieldLayout(Infragistics.Windows.DataPresenter.FieldLayout p0) { return default; }
		public Infragistics.Windows.DataPresenter.Field GetClonedField(object p0) { return default; }
		public Infragistics.Windows.DataPresenter.DataPresenterBase SourceDataPresenter { get; set; }
		public int ReportVersion { get; set; }
	}
}
