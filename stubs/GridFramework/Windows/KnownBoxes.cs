// Stand-in for the grid vendor's Infragistics.Windows.KnownBoxes (its assembly is not available):
// boxed values shared so that often-set dependency property values are not boxed anew.
using System.Windows;

namespace Infragistics.Windows
{
	public static class KnownBoxes
	{
		public static readonly object TrueBox = true;
		public static readonly object FalseBox = false;
		public static readonly object VisibilityVisibleBox = Visibility.Visible;
		public static readonly object VisibilityCollapsedBox = Visibility.Collapsed;

		public static object FromValue(bool value)
		{
			return value ? TrueBox : FalseBox;
		}

		public static object FromValue(System.Windows.Controls.ScrollBarVisibility value)
		{
			return value;
		}
	}
}
