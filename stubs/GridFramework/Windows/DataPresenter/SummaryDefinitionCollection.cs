// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SummaryDefinitionCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SummaryDefinitionCollection
	{
		public SummaryDefinitionCollection() { }
		public void BumpDataVersion() { }
	}
}
