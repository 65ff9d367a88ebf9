// Stand-in for the grid vendor's Infragistics.Windows.Helpers.FocusWithinManager (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class FocusWithinManager
	{
		public FocusWithinManager() { }
		public static System.Windows.DependencyProperty IsFocusWithinProperty { get; set; }
		public static void RegisterType(System.Type p0) { }
	}
}
