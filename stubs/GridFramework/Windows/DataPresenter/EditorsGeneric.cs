// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.EditorsGeneric (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class EditorsGeneric
	{
		public EditorsGeneric() { }

		public partial class Locator
		{
			public Locator() { }
		}
		public static System.Windows.ResourceDictionary Instance { get; set; }
	}
}
