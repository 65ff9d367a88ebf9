// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CollectionViewWrapper (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CollectionViewWrapper
	{
		public CollectionViewWrapper() { }
		public CollectionViewWrapper(System.Windows.Data.CollectionView p0, Infragistics.Windows.DataPresenter.EditableCollectionViewProxy p1) { }
		public Infragistics.Windows.DataPresenter.EditableCollectionViewProxy EditableCollectionViewProxy { get; set; }
		public System.Windows.Data.CollectionView View { get; set; }
		public void MoveCurrentToPosition(int p0) { }
		public int CurrentPosition { get; set; }
	}
}
