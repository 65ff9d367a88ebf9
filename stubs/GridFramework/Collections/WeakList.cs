// Stand-in for the grid vendor's Infragistics.Collections.WeakList (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Collections
{
	public partial class WeakList<T> : System.Collections.Generic.List<T>
	{
		public WeakList() { }
	}
}
