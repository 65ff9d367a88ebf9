// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GridUtilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GridUtilities
	{
		public GridUtilities() { }

		public partial class MeetsCriteria_Type
		{
			public MeetsCriteria_Type() { }
			public MeetsCriteria_Type(System.Type p0, bool p1) { }
		}

		public partial class EnumeratorCollection<T>
		{
			public EnumeratorCollection() { }
			public EnumeratorCollection(Infragistics.Windows.DataPresenter.GridUtilities.EmptyEnumerable<Infragistics.Windows.DataPresenter.DataRecord> p0, int p1) { }
		}

		public partial class EmptyEnumerable<T>
		{
			public EmptyEnumerable() { }
		}

		public partial class AggregateComparer<T>
		{
			public AggregateComparer() { }
			public AggregateComparer(System.Collections.Generic.IComparer<Infragistics.Windows.DataPresenter.ItemLayoutInfo>[] p0) { }
		}

		public partial class MeetsCriteriaComplement
		{
			public MeetsCriteriaComplement() { }
			public MeetsCriteriaComplement(Infragistics.Windows.DataPresenter.GridUtilities.IMeetsCriteria p0) { }
		}

		public partial class MeetsCriteria_FilteredInRecords
		{
			public MeetsCriteria_FilteredInRecords() { }
		}

		public partial class MeetsCriteria_RecordVisible
		{
			public MeetsCriteria_RecordVisible() { }
		}

		public partial class MeetsCriteriaChain
		{
			public MeetsCriteriaChain() { }
			public MeetsCriteriaChain(Infragistics.Windows.DataPresenter.GridUtilities.MeetsCriteria_RecordVisible p0, Infragistics.Windows.DataPresenter.GridUtilities.MeetsCriteria_FilteredInRecords p1, bool p2) { }
		}

		public interface IMeetsCriteria
		{
		}

		public delegate void MethodDelegate();
		public static Infragistics.Windows.DataPresenter.RecordManager GetFieldRecordManager(System.Windows.FrameworkElement p0, Infragistics.Windows.DataPresenter.Field p1, bool p2) { return default; }
		public static Infragistics.Windows.DataPresenter.FieldLayout GetFieldLayout(Infragistics.Windows.DataPresenter.ISelectableItem p0) { return default; }
		public static System.Windows.ValidateValueCallback ValidateNonNegativeInt { get; }
		public static Infragistics.Windows.DataPresenter.ExpansionIndicator GetExpansionIndicator(Infragistics.Windows.DataPresenter.DataRecordPresenter p0) { return default; }
		public static bool IsVariableHeightRecordMode(Infragistics.Windows.DataPresenter.DataRecordSizingMode p0) { return default; }
		public static int GetCount(object p0) { return default; }
		public static object CreateGridBagLayoutManager(Infragistics.Windows.DataPresenter.FieldLayout p0, object p1) { return default; }
		public static Infragistics.Windows.DataPresenter.Field GetFieldFromControl(System.Windows.Controls.Control p0) { return default; }
		public static bool IsRecordOfType(Infragistics.Windows.DataPresenter.Record p0, Infragistics.Windows.DataPresenter.RecordType p1) { return default; }
		public static int Compare(object p0, object p1) { return default; }
		public static object Antirecursion { get; }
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
		public static object CoerceFieldElementVisibility { get; }
		public static bool IsObjectOfType(object p0, System.Type p1) { return default; }
		public static void ValidateNotNull(System.Collections.Generic.IList<Infragistics.Windows.DataPresenter.Record> p0, string p1) { }
		public static System.Windows.Data.BindingBase CreateRecordContentMarginBinding(Infragistics.Windows.DataPresenter.FieldLayout p0, bool p1, System.Type p2) { return default; }
		public static bool AreKeysEqual(string p0, string p1) { return default; }
		public static Infragistics.Windows.DataPresenter.RecordCollectionBase GetParentCollection(Infragistics.Windows.DataPresenter.RecordCollectionBase p0) { return default; }
		public static bool CompareLists(Infragistics.Collections.WeakList<Infragistics.Windows.DataPresenter.DataRecord> p0, System.Collections.Generic.List<Infragistics.Windows.DataPresenter.DataRecord> p1) { return default; }
		public static void ValidateNotNull(Infragistics.Windows.DataPresenter.LayoutItem p0) { }
		public static T[] RemoveAll<T>(T[] p0, object p1) { return default; }
		public static System.Collections.Generic.ICollection<T2> GetConvertedCollection<T1, T2>(System.Collections.ICollection p0, int p1, System.Converter<T1, T2> p2) { return default; }
		public static System.Collections.Generic.List<T> ToList<T>(System.Collections.Generic.IEnumerable<T> p0, bool p1) { return default; }
		public static T[] ToArray<T>(System.Collections.Generic.Dictionary<Infragistics.Windows.DataPresenter.Field, Infragistics.Windows.DataPresenter.ItemLayoutInfo>.ValueCollection p0) { return default; }
		public static System.Collections.Generic.IEnumerable<T> Filter<T>(System.Collections.Generic.IEnumerable<T> p0, Infragistics.Windows.DataPresenter.GridUtilities.IMeetsCriteria p1) { return default; }
	}
}
