// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.HorizontalPaginationMode (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class HorizontalPaginationMode
	{
		public HorizontalPaginationMode() { }
		public static object Scale { get; set; }
	}
}
