// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.DataItemPresenter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class DataItemPresenter : System.Windows.Controls.ContentControl
	{
		public DataItemPresenter() { }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		public static System.Windows.DependencyProperty FieldProperty { get; set; }
	}
}
