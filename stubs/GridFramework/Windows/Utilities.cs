// Stand-in for the grid vendor's Infragistics.Windows.Utilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows
{
	public partial class Utilities
	{
		public Utilities() { }
		public static System.Windows.DependencyObject GetParent(System.Windows.DependencyObject p0, bool p1) { return default; }
		public static System.Globalization.CultureInfo GetNonNeutralCulture(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { return default; }
		public static System.Windows.FrameworkElement GetDescendantFromName(System.Windows.FrameworkElement p0, string p1) { return default; }
		public static void ValidateTargetTypeOfStyle(System.Windows.Style p0, System.Type p1, string p2) { }
		public static object GetAncestorPropertyValue(System.Windows.Media.Visual p0, object p1, Infragistics.Windows.DataPresenter.DataPresenterBase p2) { return default; }
		public static System.Windows.MessageBoxResult ShowMessageBox(Infragistics.Windows.DataPresenter.DataPresenterBase p0, string p1, string p2, System.Windows.MessageBoxButton p3, System.Windows.MessageBoxImage p4) { return default; }
		public static bool IsNumericType(System.Type p0) { return default; }
		public static System.Windows.DependencyObject GetParent(System.Windows.DependencyObject p0) { return default; }
		public static object GetAncestorFromType(System.Windows.Controls.Panel p0, System.Type p1, bool p2, object p3, System.Type p4) { return default; }
		public static object GetAncestorFromType(System.Windows.DependencyObject p0, System.Type p1, bool p2, Infragistics.Windows.DataPresenter.DataRecordPresenter p3) { return default; }
		public static object GetItemsHostFromItem(System.Windows.Media.Visual p0) { return default; }
		public static object GetAncestorFromType(System.Windows.DependencyObject p0, System.Type p1, bool p2) { return default; }
		public static bool SetPropertyFromStyle(System.Windows.FrameworkElement p0, System.Windows.DependencyProperty p1, System.Windows.Style p2, System.Windows.DependencyProperty p3, bool p4) { return default; }
		public static System.Windows.Data.BindingBase CreateBindingObject(System.Windows.DependencyProperty p0, System.Windows.Data.BindingMode p1, Infragistics.Windows.DataPresenter.DataPresenterBase p2) { return default; }
		public static object GetPropertyValueFromStyle(System.Windows.Style p0, System.Windows.DependencyProperty p1, bool p2, bool p3) { return default; }
		public static T GetDescendantFromType<T>(Infragistics.Windows.DataPresenter.DataRecordPresenter p0, bool p1) { return default; }
		public static T GetDescendantFromType<T>(System.Windows.FrameworkElement p0, bool p1, object p2, System.Type p3) { return default; }
		public static T GetDescendantFromType<T>(Infragistics.Windows.DataPresenter.RecordPresenter p0, bool p1, object p2) { return default; }
	}
}
