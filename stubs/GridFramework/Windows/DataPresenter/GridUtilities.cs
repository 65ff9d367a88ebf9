// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GridUtilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GridUtilities
	{
		public GridUtilities() { }

		public partial class MeetsCriteria_Type : IMeetsCriteria
		{
			public MeetsCriteria_Type() { }
			public MeetsCriteria_Type(System.Type p0, bool p1) { }
			public bool MeetsCriteria(object item) { return default; }
		}

		public partial class EnumeratorCollection<T> : System.Collections.Generic.ICollection<T>
		{
			public EnumeratorCollection() { }
			public EnumeratorCollection(Infragistics.Windows.DataPresenter.GridUtilities.EmptyEnumerable<Infragistics.Windows.DataPresenter.DataRecord> p0, int p1) { }
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
			public System.Collections.Generic.IEnumerator<T> GetEnumerator() { yield break; }
			public bool IsReadOnly { get; set; }
			public int Count { get; set; }
			public bool Remove(T item) { return default; }
			public void CopyTo(T[] array, int arrayIndex) { }
			public bool Contains(T item) { return default; }
			public void Clear() { }
			public void Add(T item) { }
		}

		public partial class EmptyEnumerable<T> : System.Collections.Generic.IEnumerable<T>
		{
			public EmptyEnumerable() { }
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
			public System.Collections.Generic.IEnumerator<T> GetEnumerator() { yield break; }
		}

		public partial class AggregateComparer<T>
		{
			public AggregateComparer() { }
			public AggregateComparer(System.Collections.Generic.IComparer<Infragistics.Windows.DataPresenter.ItemLayoutInfo>[] p0) { }
		}

		public partial class MeetsCriteriaComplement : IMeetsCriteria
		{
			public MeetsCriteriaComplement() { }
			public MeetsCriteriaComplement(Infragistics.Windows.DataPresenter.GridUtilities.IMeetsCriteria p0) { }
			public bool MeetsCriteria(object item) { return default; }
		}

		public partial class MeetsCriteria_FilteredInRecords : IMeetsCriteria
		{
			public MeetsCriteria_FilteredInRecords() { }
			public bool MeetsCriteria(object item) { return default; }
		}

		public partial class MeetsCriteria_RecordVisible
		{
			public MeetsCriteria_RecordVisible() { }
		}

		public partial class MeetsCriteriaChain : IMeetsCriteria
		{
			public MeetsCriteriaChain() { }
			public MeetsCriteriaChain(Infragistics.Windows.DataPresenter.GridUtilities.MeetsCriteria_RecordVisible p0, Infragistics.Windows.DataPresenter.GridUtilities.MeetsCriteria_FilteredInRecords p1, bool p2) { }
			public bool MeetsCriteria(object item) { return default; }
		}

		public interface IMeetsCriteria
		{
			bool MeetsCriteria(object item);
		}

		public delegate void MethodDelegate();
		public static Infragistics.Windows.DataPresenter.RecordManager GetFieldRecordManager(System.Windows.FrameworkElement p0, Infragistics.Windows.DataPresenter.Field p1, bool p2) { return default; }
		public static Infragistics.Windows.DataPresenter.FieldLayout GetFieldLayout(Infragistics.Windows.Selection.ISelectableItem p0) { return default; }
		public static System.Windows.ValidateValueCallback ValidateNonNegativeInt { get; }
		public static Infragistics.Windows.DataPresenter.ExpansionIndicator GetExpansionIndicator(Infragistics.Windows.DataPresenter.RecordPresenter p0) { return default; }
		public static bool IsVariableHeightRecordMode(Infragistics.Windows.DataPresenter.DataRecordSizingMode p0) { return default; }
		public static int GetCount(System.Collections.IEnumerable items) { int count = 0; if (items != null) foreach (object item in items) count++; return count; }
		public static Infragistics.Windows.DataPresenter.FieldGridBagLayoutManager CreateGridBagLayoutManager(Infragistics.Windows.DataPresenter.FieldLayout p0, object p1) { return default; }
		public static Infragistics.Windows.DataPresenter.Field GetFieldFromControl(System.Windows.Controls.Control p0) { return default; }
		public static bool IsRecordOfType(Infragistics.Windows.DataPresenter.Record p0, Infragistics.Windows.DataPresenter.RecordType p1) { return default; }
		public static int Compare(object p0, object p1) { return default; }
		// Guards against re-entering an operation for the same item: Enter returns false while the
		// same item and flag are already entered.
		public static class Antirecursion
		{
			[System.ThreadStatic]
			private static System.Collections.Generic.Dictionary<System.Tuple<object, string>, int> _entered;

			public static bool Enter(object item, string flagId, bool disallowMultipleEntries)
			{
				if (_entered == null)
					_entered = new System.Collections.Generic.Dictionary<System.Tuple<object, string>, int>();
				var key = System.Tuple.Create(item, flagId);
				int count;
				_entered.TryGetValue(key, out count);
				if (count > 0 && disallowMultipleEntries)
					return false;
				_entered[key] = count + 1;
				return true;
			}

			public static void Exit(object item, string flagId)
			{
				var key = System.Tuple.Create(item, flagId);
				int count;
				if (_entered != null && _entered.TryGetValue(key, out count))
				{
					if (count > 1) _entered[key] = count - 1;
					else _entered.Remove(key);
				}
			}
		}
		public static void SwapValues(ref int p0, ref int p1) { }
		public static void SetValue(bool[] p0, object p1, object p2, bool p3) { }
		public static void MoveFixedRecords(Infragistics.Windows.DataPresenter.Record[] p0) { }
		public static Infragistics.Windows.DataPresenter.FieldCollection GetFields(Infragistics.Windows.DataPresenter.FieldLayout p0) { return default; }
		public static bool IsNullOrEmpty(object p0) { return default; }
		public static void Swap(System.Collections.Generic.IComparer<Infragistics.Windows.DataPresenter.ItemLayoutInfo>[] p0, int p1, int p2) { }
		public static int GetCountNonOptimized(Infragistics.Collections.WeakList<Infragistics.Windows.DataPresenter.FieldChooser> p0) { return default; }
		public static bool AreClose(double p0, double p1) { return default; }
		public static Infragistics.Windows.DataPresenter.VirtualizingDataRecordCellPanel GetCellPanel(Infragistics.Windows.DataPresenter.DataRecordPresenter p0, bool p1) { return default; }
		public static Infragistics.Windows.DataPresenter.DataPresenterBase GetDataPresenter(object p0) { return default; }
		public static Infragistics.Windows.DataPresenter.FieldLayout GetFieldLayout(Infragistics.Windows.DataPresenter.Record p0, Infragistics.Windows.DataPresenter.Field p1, Infragistics.Windows.DataPresenter.RecordCollectionBase p2, Infragistics.Windows.DataPresenter.RecordManager p3) { return default; }
		public static bool AreEqual(object p0, object p1) { return default; }
		public static object GetTrivialDescendantOfType(Infragistics.Windows.DataPresenter.SummaryButton p0, System.Type p1, bool p2) { return default; }
		public static object CoerceFieldElementVisibility(System.Windows.DependencyObject d, object value) { return value; }
		public static bool IsObjectOfType(object p0, System.Type p1) { return default; }
		public static void ValidateNotNull(object p0, string p1) { }
		public static System.Windows.Data.BindingBase CreateRecordContentMarginBinding(Infragistics.Windows.DataPresenter.FieldLayout p0, bool p1, System.Type p2) { return default; }
		public static bool AreKeysEqual(string p0, string p1) { return default; }
		public static Infragistics.Windows.DataPresenter.RecordCollectionBase GetParentCollection(Infragistics.Windows.DataPresenter.RecordCollectionBase p0) { return default; }
		public static bool CompareLists(object p0, object p1) { return default; }
		public static void ValidateNotNull(object p0) { }
		public static T[] RemoveAll<T>(T[] p0, object p1) { return default; }
		public static System.Collections.Generic.ICollection<T2> GetConvertedCollection<T1, T2>(System.Collections.ICollection p0, int p1, System.Converter<T1, T2> p2) { return default; }
		public static System.Collections.Generic.List<T> ToList<T>(System.Collections.IEnumerable items, bool skipNulls) { var list = new System.Collections.Generic.List<T>(); if (items != null) foreach (object item in items) if (item != null || !skipNulls) list.Add((T)item); return list; }
		public static T[] ToArray<T>(System.Collections.Generic.IEnumerable<T> items) { return new System.Collections.Generic.List<T>(items).ToArray(); }
		public static System.Collections.Generic.IEnumerable<T> Filter<T>(System.Collections.Generic.IEnumerable<T> items, Infragistics.Windows.DataPresenter.GridUtilities.IMeetsCriteria criteria) { foreach (T item in items) if (criteria.MeetsCriteria(item)) yield return item; }
		public static System.Collections.IEnumerable Filter(System.Collections.IEnumerable items, Infragistics.Windows.DataPresenter.GridUtilities.IMeetsCriteria criteria) { foreach (object item in items) if (criteria.MeetsCriteria(item)) yield return item; }
	}
}
