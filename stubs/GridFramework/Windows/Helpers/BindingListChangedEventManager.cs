// Stand-in for the grid vendor's Infragistics.Windows.Helpers.BindingListChangedEventManager (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class BindingListChangedEventManager
	{
		public BindingListChangedEventManager() { }
		public static void AddListener(System.ComponentModel.IBindingList p0, System.Windows.IWeakEventListener p1) { }
		public static void RemoveListener(System.ComponentModel.IBindingList p0, System.Windows.IWeakEventListener p1) { }
	}
}
