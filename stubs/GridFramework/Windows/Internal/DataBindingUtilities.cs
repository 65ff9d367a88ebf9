// Stand-in for the grid vendor's Infragistics.Windows.Internal.DataBindingUtilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Internal
{
	public partial class DataBindingUtilities
	{
		public DataBindingUtilities() { }
		public static System.Collections.IEnumerable GetSampleData() { return default; }
		public static object GetObjectForComparison(object p0) { return default; }
		public static bool GetDataSourceNullValue(System.ComponentModel.PropertyDescriptor p0, out object p1) { p1 = default; return default; }
		public static System.Collections.IEnumerable GetUnderlyingItemSource(System.Collections.IEnumerable p0, bool p1) { return default; }
		public static System.Collections.IEnumerable GetUnderlyingItemSource(System.Collections.IEnumerable p0) { return default; }
	}
}
