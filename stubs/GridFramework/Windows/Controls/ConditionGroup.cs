// Stand-in for the grid vendor's Infragistics.Windows.Controls.ConditionGroup (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls
{
	public partial class ConditionGroup
	{
		public ConditionGroup() { }
		public void Add(Infragistics.Windows.Controls.ICondition p0) { }
		public void Clear() { }
		public object LogicalOperator { get; set; }
		public System.Collections.Generic.IEnumerator<Infragistics.Windows.Controls.ICondition> GetEnumerator() { yield break; }
	}
}
