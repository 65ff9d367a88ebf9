// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.AutoSizeFieldLayoutInfo (its assembly is not available):
// the members the copied grid code uses, with plain bodies.
namespace Infragistics.Windows.DataPresenter
{
	public partial class AutoSizeFieldLayoutInfo
	{
		public static void ProcessPendingOperations(System.Collections.Generic.List<Infragistics.Windows.DataPresenter.FieldLayout> p0, Infragistics.Windows.DataPresenter.RecordsInViewHelper p1) { }
		public static void TransferViewableRecords(System.Collections.Generic.List<Infragistics.Windows.DataPresenter.FieldLayout> p0) { }
		public static void WalkAllRecordItems(System.Collections.Generic.List<Infragistics.Windows.DataPresenter.FieldLayout> p0) { }
		public void OnRecordsInViewChanged() { }
		internal void OnDataChanged(Infragistics.Windows.DataPresenter.DataChangeType p0, Infragistics.Windows.DataPresenter.DataRecord p1, Infragistics.Windows.DataPresenter.Field p2, Infragistics.Windows.DataPresenter.RecordManager p3) { }
		public void OnRecordExpanded(Infragistics.Windows.DataPresenter.Record p0) { }
		public bool HasAllRecordFields { get; set; }
		public void OnRecordVisibilityChanged(Infragistics.Windows.DataPresenter.Record p0) { }
	}
}
