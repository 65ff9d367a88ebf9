// Stand-in for the grid vendor's Infragistics.Windows.Helpers.ClassComparer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class ClassComparer<T> : System.Collections.Generic.IComparer<T>
	{
		public ClassComparer() { }
		protected virtual int CompareOverride(T x, T y) { return default; }
		public int Compare(T x, T y) { return default; }
	}
}
