// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldCollection : System.Collections.Generic.IEnumerable<Field>
	{
		public FieldCollection() { }
		public int UnboundFieldsCount { get; set; }
		public int IndexOf(string p0) { return default; }
		public int Count { get; set; }
		public int ExpandableFieldsCount { get; set; }
		/// <summary>
		/// Enumeration yields no fields and both indexers give null here, while the real collection
		/// returns its fields.
		/// </summary>
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.DataPresenter.Field> GetEnumerator() { yield break; }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
		public Infragistics.Windows.DataPresenter.Field this[int p0] { get { return default; } set { } }
		public Infragistics.Windows.DataPresenter.Field this[string name] { get { return default; } }
		public System.Collections.Generic.IEnumerable<Infragistics.Windows.DataPresenter.Field> FieldsWithDataValueChangedScopeSetToAllRecords { get; set; }
		public int NotCollapsedExpandableFieldsCount { get; set; }
	}
}
