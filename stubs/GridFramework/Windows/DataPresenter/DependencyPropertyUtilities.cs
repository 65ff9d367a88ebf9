// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DependencyPropertyUtilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DependencyPropertyUtilities
	{
		public DependencyPropertyUtilities() { }
		public static System.Windows.DependencyPropertyKey RegisterReadOnly(string p0, System.Type p1, System.Type p2, object p3, object p4) { return default; }
	}
}
