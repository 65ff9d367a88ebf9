// Stand-in for the grid vendor's Infragistics.Windows.Helpers.HashSet (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class HashSet : System.Collections.Generic.HashSet<object>
	{
		public HashSet() { }
		public void AddItems(object p0) { }
		public bool Exists(System.Windows.RoutedEvent p0) { return default; }
		public System.Collections.Generic.IEnumerable<T> ToArray<T>() { return default; }
	}
}
