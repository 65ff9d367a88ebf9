// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldSettings (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldSettings : System.Windows.DependencyObject, System.ComponentModel.INotifyPropertyChanged
	{
		public FieldSettings() { }
		/// <summary>
		/// Never assigned in this stub, so each of these static DependencyProperty members is null,
		/// unlike the library, where they are registered dependency properties.
		/// </summary>
		public static System.Windows.DependencyProperty ExpandableFieldRecordPresenterStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty ExpandableFieldRecordPresenterStyleProperty { get; set; }
		public static System.Windows.DependencyProperty GroupByRecordPresenterStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty GroupByRecordPresenterStyleProperty { get; set; }
		public System.Windows.Style LabelPresenterStyle { get; set; }
		public System.Windows.Controls.StyleSelector LabelPresenterStyleSelector { get; set; }
		public static System.Windows.DependencyProperty LabelPresenterStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty ExpandedCellStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty ExpandedCellStyleProperty { get; set; }
		public System.Windows.Style EditorStyle { get; set; }
		public System.Windows.Controls.StyleSelector EditorStyleSelector { get; set; }
		public static System.Windows.DependencyProperty EditorStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty EditorStyleProperty { get; set; }
		public System.Windows.Style CellValuePresenterStyle { get; set; }
		public System.Windows.Controls.StyleSelector CellValuePresenterStyleSelector { get; set; }
		public static System.Windows.DependencyProperty CellValuePresenterStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty CellValuePresenterStyleProperty { get; set; }
		public System.Windows.Style CellPresenterStyle { get; set; }
		public System.Windows.Controls.StyleSelector CellPresenterStyleSelector { get; set; }
		public static System.Windows.DependencyProperty CellPresenterStyleSelectorProperty { get; set; }
		public static System.Windows.DependencyProperty CellPresenterStyleProperty { get; set; }
		public bool ShouldSerialize() { return default; }
		public static System.Windows.DependencyProperty LabelPresenterStyleProperty { get; set; }
		public static object FilterCellEditorStyleProperty { get; set; }
		public static object FilterCellValuePresenterStyleProperty { get; set; }
		/// <summary>
		/// Never raised in this stub; the library raises it when a setting changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
