// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GroupByEvaluatorFactory (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GroupByEvaluatorFactory
	{
		public GroupByEvaluatorFactory() { }

		public partial class CellTextEvaluator
		{
			public CellTextEvaluator() { }
		}
	}
}
