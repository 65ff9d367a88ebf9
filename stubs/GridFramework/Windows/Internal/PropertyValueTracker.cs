// Stand-in for the grid vendor's Infragistics.Windows.Internal.PropertyValueTracker (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Internal
{
	public partial class PropertyValueTracker
	{
		public PropertyValueTracker() { }

		public partial class PropertyValueChangedHandler
		{
			public PropertyValueChangedHandler() { }
			public PropertyValueChangedHandler(object p0) { }
		}
		public PropertyValueTracker(object p0, object p1, object p2) { }
		public System.Windows.Threading.DispatcherPriority AsynchronousDispatcherPriority { get; set; }
		public bool ThrottleFirstInvoke { get; set; }
		public void Deactivate() { }
		public int ThrottleTime { get; set; }
		public PropertyValueTracker(object p0, string p1, object p2, bool p3) { }
	}
}
