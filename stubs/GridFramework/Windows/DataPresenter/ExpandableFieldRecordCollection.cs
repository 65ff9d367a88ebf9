// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ExpandableFieldRecordCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ExpandableFieldRecordCollection : RecordCollectionBase
	{
		public ExpandableFieldRecordCollection() { }
		public void VerifyChildren() { }
		public ExpandableFieldRecordCollection(Infragistics.Windows.DataPresenter.DataRecord p0, object p1, Infragistics.Windows.DataPresenter.FieldLayout p2) { }
		public int IndexOf(Infragistics.Windows.DataPresenter.Field p0) { return default; }
		public Infragistics.Collections.SparseArray SparseArray { get; set; }
		public int Count { get; set; }
		/// <summary>
		/// Enumeration yields nothing and both indexers give null in this stub, while the real
		/// collection returns its expandable field records.
		/// </summary>
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.DataPresenter.ExpandableFieldRecord> GetEnumerator() { yield break; }
		public Infragistics.Windows.DataPresenter.ExpandableFieldRecord this[int p0] { get { return default; } set { } }
		public Infragistics.Windows.DataPresenter.ExpandableFieldRecord this[Infragistics.Windows.DataPresenter.Field field] { get { return default; } }
	}
}
