// Stand-in for the grid vendor's Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Reporting
{
	public interface IEmbeddedVisualPaginatorFactory
	{
		Infragistics.Windows.Reporting.IEmbeddedVisualPaginator Create();
	}
}
