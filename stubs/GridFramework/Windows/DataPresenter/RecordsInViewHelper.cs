// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordsInViewHelper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordsInViewHelper
	{
		public RecordsInViewHelper() { }
		public RecordsInViewHelper(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
	}
}
