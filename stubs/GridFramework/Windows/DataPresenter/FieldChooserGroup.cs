// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldChooserGroup (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldChooserGroup
	{
		public FieldChooserGroup() { }
		public FieldChooserGroup(Infragistics.Windows.DataPresenter.FieldLayout p0, object p1) { }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
	}
}
