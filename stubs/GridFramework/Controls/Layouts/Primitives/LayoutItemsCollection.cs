// Stand-in for the grid vendor's Infragistics.Controls.Layouts.Primitives.LayoutItemsCollection (its assembly is not available):
// the items of a layout manager, each with its constraint.
using System.Collections.Generic;

namespace Infragistics.Controls.Layouts.Primitives
{
	public class LayoutItemsCollection : List<ILayoutItem>
	{
		private Dictionary<object, object> _constraints = new Dictionary<object, object>();

		public void Add(ILayoutItem item, object constraint)
		{
			this.Add(item);
			_constraints[item] = constraint;
		}

		public object GetConstraint(object item)
		{
			object constraint;
			return item != null && _constraints.TryGetValue(item, out constraint) ? constraint : null;
		}
	}
}
