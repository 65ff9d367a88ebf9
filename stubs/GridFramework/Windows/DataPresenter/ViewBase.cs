// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ViewBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ViewBase : System.Windows.DependencyObject
	{
		public ViewBase() { }
		public System.Windows.Controls.ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
		public System.Windows.Controls.ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
		public object InterRecordSpacingY { get; set; }
		public object InterRecordSpacingX { get; set; }
		public bool IsLogicalFieldWidthResizingAllowed { get; set; }
		public bool IsLogicalFieldHeightResizingAllowed { get; set; }
		public bool IsFixedFieldsSupported { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayoutTemplateGenerator GetFieldLayoutTemplateGenerator(Infragistics.Windows.DataPresenter.FieldLayout p0) { return default; }
		public System.Type ItemsPanelType { get; set; }
		internal Infragistics.Windows.DataPresenter.FixedFieldInfo GetFixedFieldInfo(Infragistics.Windows.DataPresenter.RecordPresenter p0) { return default; }
		/// <summary>
		/// The stub declares ViewStateChanged but never raises it, so handlers attached here never
		/// run; the vendor's view raises it when its view state changes.
		/// </summary>
		public event System.EventHandler<Infragistics.Windows.DataPresenter.Events.ViewStateChangedEventArgs> ViewStateChanged;
		public bool DefaultAutoFit { get; set; }
		public System.Windows.Controls.Orientation LogicalOrientation { get; set; }
		public bool HasLogicalOrientation { get; set; }
		public bool IsGroupBySupported { get; set; }
		public Infragistics.Windows.DataPresenter.DataDisplayMode SupportedDataDisplayMode { get; set; }
		public bool DefaultShouldCollapseEmptyCells { get; set; }
		public bool IsNestedPanelsSupported { get; set; }
		public System.Type RecordPresenterContainerType { get; set; }
		public bool AutoFitToRecord { get; set; }
		public bool IsFixedRecordsSupported { get; set; }
		public bool IsAddNewRecordSupported { get; set; }
		public void SetBinding(object p0, object p1) { }
		public bool DefaultShouldCollapseCards { get; set; }
	}
}
