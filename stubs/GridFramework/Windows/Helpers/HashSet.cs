// Stand-in for the grid vendor's Infragistics.Windows.Helpers.HashSet (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class HashSet : System.Collections.Generic.HashSet<object>
	{
		public HashSet() { }
		public void AddItems(object p0) { }
		public bool Exists(object p0) { return default; }
		public Infragistics.Windows.DataPresenter.GridUtilities.MethodDelegate[] ToArray<T>() { return default; }
	}
}
