// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RecordPresenter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class RecordPresenter : System.Windows.Controls.ContentControl
	{
		public RecordPresenter() { }
		public void InitializeNestedDataContent() { }
		public static object FieldLayoutProperty { get; set; }
		public System.Windows.FrameworkElement GetNestedContentSite() { return default; }
		public object NestedContent { get; set; }
		public void FocusIfAppropriate() { }
		public void ClearContainerForItem(object p0) { }
		public bool IsExpanded { get; set; }
		public object InternalClip { get; set; }
		public System.Windows.FrameworkElement GetRecordContentSite() { return default; }
		public System.WeakReference WeakRef { get; set; }
		public static System.Windows.DependencyProperty ExpansionIndicatorVisibilityProperty { get; set; }
		public static System.Windows.DependencyProperty IsExpandedProperty { get; set; }
		public bool ShouldDisplayRecordContent { get; set; }
		public bool HasHeaderContent { get; set; }
		public bool IsHeaderRecord { get; set; }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		internal virtual void PrepareContainerForItem(object p0, bool p1) { }
		public static System.Windows.DependencyProperty RecordProperty { get; set; }
		internal virtual void UpdateAutoFitProperties() { }
		public Infragistics.Windows.DataPresenter.Record Record { get; set; }
		protected virtual void OnRecordPropertyChanged(System.ComponentModel.PropertyChangedEventArgs p0) { }
		protected virtual void OnRecordChanged(Infragistics.Windows.DataPresenter.Record p0, Infragistics.Windows.DataPresenter.Record p1) { }
		public static object TemplateRecordPresenterId { get; set; }
		public static System.Windows.DependencyProperty TemplateCardViewProperty { get; set; }
		public static System.Windows.DependencyProperty TemplateGridViewProperty { get; set; }
		internal virtual Infragistics.Windows.DataPresenter.Record GetRecordForMeasure() { return default; }
		internal virtual System.Windows.DataTemplate GetRecordContentAreaTemplate(Infragistics.Windows.DataPresenter.FieldLayoutTemplateGenerator generator) { return default; }
		internal virtual string GetRecordDescription() { return default; }
		internal virtual System.Windows.Controls.ControlTemplate GetDefaultTemplateProperty(System.Windows.DependencyProperty templateProperty) { return default; }
		public void PrepareContainerForItem(object p0) { }
		public void InitializeNestedContent(System.Windows.FrameworkElement p0) { }
		public void InitializeGroupByRecordContentVisibility(bool p0) { }
		public void InitializeHeaderContent(bool p0) { }
		public bool TreatAsCollapsed { get; set; }
		public bool IsClearingBindings { get; set; }
		public bool ShouldDisplayGroupByRecordContent { get; set; }
		public bool IsDeactivated { get; set; }
		public bool IsArrangedInView { get; set; }
		public void InvalidateStyle() { }
		public void InvalidateGridViewPanelFlat() { }
	}
}
