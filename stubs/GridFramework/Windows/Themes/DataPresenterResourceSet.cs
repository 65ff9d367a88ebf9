// Stand-in for the grid vendor's Infragistics.Windows.Themes.DataPresenterResourceSet (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes
{
	public partial class DataPresenterResourceSet<T>
	{
		public DataPresenterResourceSet() { }
		public static System.Windows.Style ExpandableFieldRecordPresenter { get; set; }
		public static System.Windows.Style DataRecordPresenter { get; set; }
		public static System.Windows.Style SummaryRecordPresenter { get; set; }
		public static Infragistics.Windows.Themes.ResourceSetLocator Location { get; } = new Infragistics.Windows.Themes.ResourceSetLocator { Grouping = "DataPresenter" };
		public static System.Windows.Style GroupByRecordPresenter { get; set; }
	}
}
