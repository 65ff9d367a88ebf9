// Stand-in for the grid vendor's Infragistics.Windows.Helpers.HashSet (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class HashSet : System.Collections.Generic.HashSet<object>
	{
		public HashSet() { }
		public void AddItems(System.Collections.IEnumerable items) { foreach (object item in items) this.Add(item); }
		public bool Exists(object item) { return this.Contains(item); }
		public T[] ToArray<T>() { T[] array = new T[this.Count]; int i = 0; foreach (object item in this) array[i++] = (T)item; return array; }
	}
}
