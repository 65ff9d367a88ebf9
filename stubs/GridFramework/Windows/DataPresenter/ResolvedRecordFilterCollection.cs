// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ResolvedRecordFilterCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ResolvedRecordFilterCollection
	{
		public ResolvedRecordFilterCollection() { }
		public bool? MeetsCriteria(Infragistics.Windows.DataPresenter.DataRecord p0) { return default; }
		public void OnFieldLayoutAdded(Infragistics.Windows.DataPresenter.FieldLayout p0) { }
		public void BumpVersion() { }
		public bool DoesFilterCriteriaUseAllValues(Infragistics.Windows.DataPresenter.Field p0, Infragistics.Windows.DataPresenter.DataRecord p1) { return default; }
		public ResolvedRecordFilterCollection(Infragistics.Windows.DataPresenter.RecordManager p0) { }
	}
}
