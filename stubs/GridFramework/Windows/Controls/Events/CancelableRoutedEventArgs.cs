// Stand-in for the grid vendor's Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls.Events
{
	public partial class CancelableRoutedEventArgs : System.Windows.RoutedEventArgs
	{
		public CancelableRoutedEventArgs() { }
		public bool Cancel { get; set; }
	}
}
