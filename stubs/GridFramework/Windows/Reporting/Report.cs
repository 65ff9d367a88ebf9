// Stand-in for the grid vendor's Infragistics.Windows.Reporting.Report (its assembly is not available):
// the members the copied grid code uses, with plain bodies.
namespace Infragistics.Windows.Reporting
{
	public partial class Report
	{
		public ReportSettings ReportSettings { get; set; }
	}
}
