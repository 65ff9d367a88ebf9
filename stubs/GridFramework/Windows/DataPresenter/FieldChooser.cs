// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldChooser (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldChooser : System.Windows.Controls.Control
	{
		public FieldChooser() { }
		public void ReInitializeCurrentFields() { }
		public Infragistics.Windows.DataPresenter.FieldChooserGroup CurrentFieldGroup { get; set; }
		public System.Windows.Visibility? FieldGroupSelectorVisibility { get; set; }
		public Infragistics.Windows.DataPresenter.DataPresenterBase DataPresenter { get; set; }
		public void UpdateIsDraggingItemFromDataPresenter() { }
	}
}
