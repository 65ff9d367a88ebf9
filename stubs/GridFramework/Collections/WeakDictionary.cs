// Stand-in for the grid vendor's Infragistics.Collections.WeakDictionary (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Collections
{
	public partial class WeakDictionary<T1, T2> : System.Collections.Generic.Dictionary<T1, T2>
	{
		public WeakDictionary() { }
		public WeakDictionary(bool p0, bool p1) { }
	}
}
