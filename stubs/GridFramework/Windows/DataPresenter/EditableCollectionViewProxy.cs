// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.EditableCollectionViewProxy (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class EditableCollectionViewProxy
	{
		public EditableCollectionViewProxy() { }
		public void CancelEdit() { }
		public bool CanCancelEdit { get; set; }
		public void CancelNew() { }
		public void EditItem(object p0) { }
		public void CommitEdit() { }
		public object CurrentEditItem { get; set; }
		public bool IsEditingItem { get; set; }
		public void CommitNew() { }
		public object CurrentAddItem { get; set; }
		public bool IsAddingNew { get; set; }
		public object AddNew() { return default; }
		public EditableCollectionViewProxy(System.Windows.Data.CollectionView p0) { }
		public System.Windows.Data.CollectionView View { get; set; }
		public static System.Type IEditableCollectionViewType { get; set; }
		public bool CanRemove { get; set; }
		public bool CanAddNew { get; set; }
	}
}
