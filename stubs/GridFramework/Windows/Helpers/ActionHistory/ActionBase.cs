// Stand-in for the grid vendor's Infragistics.Windows.Helpers.ActionHistory.ActionBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers.ActionHistory
{
	public partial class ActionBase
	{
		public ActionBase() { }
		protected internal virtual Infragistics.Windows.Helpers.ActionHistory.ActionBase Perform(object context) { return default; }
		protected internal virtual bool CanPerform(object context) { return default; }
		public Infragistics.Windows.Helpers.ActionHistory.ActionBase Instance { get; set; }
	}
}
