// Stand-in for the grid vendor's Infragistics.Collections.ISparseArrayMultiItem (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Collections
{
	public interface ISparseArrayMultiItem
	{
		object GetItemAtScrollIndex(int scrollIndex);
		int ScrollCount { get; }
	}
}
