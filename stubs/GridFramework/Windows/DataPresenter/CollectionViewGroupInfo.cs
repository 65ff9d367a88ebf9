// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CollectionViewGroupInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CollectionViewGroupInfo : GroupInfo
	{
		public CollectionViewGroupInfo() { }
		public void Dispose() { }
		public CollectionViewGroupInfo(System.Windows.Data.CollectionViewGroup p0) { }
	}
}
