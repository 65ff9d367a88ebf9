// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ValuePropertyDescriptor (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ValuePropertyDescriptor
	{
		public ValuePropertyDescriptor() { }
		public bool IsReadOnlyList(object p0) { return default; }
	}
}
