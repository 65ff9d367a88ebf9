// Stand-in for the grid vendor's Infragistics.Windows.Internal.PropertyDescriptorProvider (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Internal
{
	public partial class PropertyDescriptorProvider
	{
		public PropertyDescriptorProvider() { }
		public static System.ComponentModel.ITypedList GetTypedListFromContainingList(System.Collections.IEnumerable p0, out System.Type p1) { p1 = default; return default; }
	}
}
