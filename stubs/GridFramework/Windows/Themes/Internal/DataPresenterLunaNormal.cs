// Stand-in for the grid vendor's Infragistics.Windows.Themes.Internal.DataPresenterLunaNormal (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes.Internal
{
	public partial class DataPresenterLunaNormal
	{
		public DataPresenterLunaNormal() { }

		public partial class Locator
		{
			public Locator() { }
		}
	}
}
