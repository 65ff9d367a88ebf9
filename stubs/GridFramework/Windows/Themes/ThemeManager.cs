// Stand-in for the grid vendor's Infragistics.Windows.Themes.ThemeManager (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes
{
	public partial class ThemeManager
	{
		public ThemeManager() { }
		public static void RegisterGroupings(System.Type p0, object p1, object p2, object p3) { }
		public static System.Windows.RoutedEvent ThemeChangedEvent { get; set; }
		public static System.Windows.DependencyProperty ThemeProperty { get; set; }
		public static System.Windows.ResourceDictionary GetResourceSet(string p0, object p1) { return default; }
	}
}
