// Stand-in for the grid vendor's Infragistics.Collections.ISparseArrayItem (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Collections
{
	public interface ISparseArrayItem
	{
		void SetOwnerData(object ownerData, Infragistics.Collections.SparseArray context);
		object GetOwnerData(Infragistics.Collections.SparseArray context);
	}
}
