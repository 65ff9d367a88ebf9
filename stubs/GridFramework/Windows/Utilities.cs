// Stand-in for the grid vendor's Infragistics.Windows.Utilities (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows
{
	public partial class Utilities
	{
		public Utilities() { }

		// Depth-first search of the visual tree below element for the first element of the type;
		// an element of one of the stop types is not searched into.
		public static T GetDescendantFromType<T>(System.Windows.DependencyObject element, bool includeNonVisualChildren, System.Windows.DependencyObject startAfter = null, params System.Type[] typesToIgnore) where T : System.Windows.DependencyObject
		{
			return GetDescendantFromType(element, typeof(T), includeNonVisualChildren, startAfter, typesToIgnore) as T;
		}

		public static System.Windows.DependencyObject GetDescendantFromType(System.Windows.DependencyObject element, System.Type type, bool includeNonVisualChildren, System.Windows.DependencyObject startAfter = null, params System.Type[] typesToIgnore)
		{
			if (element == null)
				return null;
			int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(element);
			for (int i = 0; i < count; i++)
			{
				System.Windows.DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(element, i);
				if (type.IsInstanceOfType(child) && child != startAfter)
					return child;
				if (typesToIgnore != null && System.Array.Exists(typesToIgnore, t => t.IsInstanceOfType(child)))
					continue;
				System.Windows.DependencyObject found = GetDescendantFromType(child, type, includeNonVisualChildren, startAfter, typesToIgnore);
				if (found != null)
					return found;
			}
			return null;
		}
		/// <summary>
		/// In this stub the members below do no work: GetParent and each GetAncestorFromType
		/// overload give null where the library walks up the element tree, GetDescendantFromName
		/// gives null instead of the named descendant, and ShowMessageBox shows no box and gives
		/// MessageBoxResult.None where the library displays the message.
		/// </summary>
		public static System.Windows.DependencyObject GetParent(System.Windows.DependencyObject p0, bool p1) { return default; }
		public static System.Globalization.CultureInfo GetNonNeutralCulture(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { return default; }
		public static System.Windows.FrameworkElement GetDescendantFromName(System.Windows.FrameworkElement p0, string p1) { return default; }
		public static void ValidateTargetTypeOfStyle(System.Windows.Style p0, System.Type p1, string p2) { }
		public static object GetAncestorPropertyValue(System.Windows.Media.Visual p0, object p1, Infragistics.Windows.DataPresenter.DataPresenterBase p2) { return default; }
		public static System.Windows.MessageBoxResult ShowMessageBox(Infragistics.Windows.DataPresenter.DataPresenterBase p0, string p1, string p2, System.Windows.MessageBoxButton p3, System.Windows.MessageBoxImage p4) { return default; }
		public static bool IsNumericType(System.Type p0) { return default; }
		public static System.Windows.DependencyObject GetParent(System.Windows.DependencyObject p0) { return default; }
		public static object GetAncestorFromType(System.Windows.FrameworkElement p0, System.Type p1, bool p2, object p3, System.Type p4) { return default; }
		public static object GetAncestorFromType(System.Windows.DependencyObject p0, System.Type p1, bool p2, System.Windows.Media.Visual p3) { return default; }
		public static object GetItemsHostFromItem(System.Windows.Media.Visual p0) { return default; }
		public static object GetAncestorFromType(System.Windows.DependencyObject p0, System.Type p1, bool p2) { return default; }
		public static bool SetPropertyFromStyle(System.Windows.FrameworkElement p0, System.Windows.DependencyProperty p1, System.Windows.Style p2, System.Windows.DependencyProperty p3, bool p4) { return default; }
		public static System.Windows.Data.Binding CreateBindingObject(object p0, System.Windows.Data.BindingMode p1, object p2) { return default; }
		public static object GetPropertyValueFromStyle(System.Windows.Style p0, System.Windows.DependencyProperty p1, bool p2, bool p3) { return default; }
	}
}
