// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.GetConvertedCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class GetConvertedCollection<T1, T2>
	{
		public GetConvertedCollection() { }
	}
}
