// Stand-in for the grid vendor's Infragistics.Windows.Scrolling.DeferredScrollService (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Scrolling
{
	public partial class DeferredScrollService
	{
		public DeferredScrollService() { }
		public static void RegisterDeferredScrollHost(System.Type p0) { }
	}
}
