// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataPresenterExportControl (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataPresenterExportControl : DataPresenterExportControlBase
	{
		public DataPresenterExportControl() { }
		public void OnEndExport() { }
		public bool ProcessRecords(Infragistics.Windows.DataPresenter.IExportOptions p0) { return default; }
		public void BindToDataSource() { }
		public void CloneSourceDataPresenter(object p0, Infragistics.Windows.DataPresenter.IExportOptions p1) { }
		public DataPresenterExportControl(Infragistics.Windows.DataPresenter.DataPresenterBase p0, Infragistics.Windows.DataPresenter.IDataPresenterExporter p1) { }
	}
}
