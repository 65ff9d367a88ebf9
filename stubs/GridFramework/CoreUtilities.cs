// Stand-in for the grid vendor's Infragistics.CoreUtilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics
{
	public partial class CoreUtilities
	{
		public CoreUtilities() { }
		public static void SortMerge(System.Windows.Controls.Control[] p0, object p1) { }
		public static System.Type GetUnderlyingType(object p0) { return default; }
		public static object ConvertDataValue(object p0, System.Type p1, object p2, object p3) { return default; }
		public static object GetWeakReferenceTargetSafe(System.WeakReference p0) { return default; }
		public static void RemoveAll<T>(System.Collections.Generic.List<T> p0, object p1) { }
		internal static void SortMergeGeneric<T>(T[] p0, T[] p1, Infragistics.Windows.DataPresenter.RecordManager.SameFieldRecordsSortComparer p2, int p3, int p4) { }
		public static void SortMergeGeneric<T>(object p0, object p1) { }
		public static System.Collections.Generic.IComparer<T> CreateComparer<T>(System.Comparison<T> comparison) { return System.Collections.Generic.Comparer<T>.Create(comparison); }
	}
}
