// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldLayoutSettings (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldLayoutSettings : System.Windows.DependencyObject, System.ComponentModel.INotifyPropertyChanged
	{
		public FieldLayoutSettings() { }
		/// <summary>
		/// These dependency property identifiers are null in this stub, while the real class
		/// registers them, so GetValue or SetValue with them throws here.
		/// </summary>
		public static System.Windows.DependencyProperty RecordSelectorStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty RecordSelectorStyleProperty { get; set; }
		public static System.Windows.DependencyProperty HeaderPrefixAreaStyleProperty { get; set; }
		public static System.Windows.DependencyProperty DataRecordPresenterStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty DataRecordPresenterStyleProperty { get; set; }
		public static System.Windows.DependencyProperty DataRecordCellAreaStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty DataRecordCellAreaStyleProperty { get; set; }
		public Infragistics.Windows.DataPresenter.HighlightPrimaryField HighlightPrimaryField { get; set; }
		public static System.Windows.DependencyProperty HeaderLabelAreaStyleProperty { get; set; }
		public static System.Windows.DependencyProperty HeaderPresenterStyleProperty { get; set; }
		public bool ShouldSerialize() { return default; }
		public bool? AllowAddNew { get; set; }
		public System.Windows.Style RecordListControlStyle { get; set; }
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
