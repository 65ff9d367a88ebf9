// Stand-in for the grid vendor's Infragistics.Windows.Reporting.ReportSettings (its assembly is not available):
// the members the copied grid code uses, with plain bodies.
namespace Infragistics.Windows.Reporting
{
	public partial class ReportSettings
	{
		public Infragistics.Windows.DataPresenter.HorizontalPaginationMode HorizontalPaginationMode { get; set; }
	}
}
