// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.EnumerableObjectWrapper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class EnumerableObjectWrapper
	{
		public EnumerableObjectWrapper() { }
		public EnumerableObjectWrapper(System.Collections.IEnumerable p0, string p1) { }
		public System.Collections.IEnumerable Items { get; set; }
		public EnumerableObjectWrapper(System.Collections.IEnumerable p0) { }
	}
}
