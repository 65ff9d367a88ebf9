// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.TypedList (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class TypedList<T> : System.Collections.Generic.List<T>
	{
		public TypedList() { }
		public TypedList(object p0) { }
	}
}
