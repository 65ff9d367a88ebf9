// Stand-in for the grid vendor's Infragistics.Windows.Themes.Internal.DataPresenterOffice2k7Black (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes.Internal
{
	public partial class DataPresenterOffice2k7Black
	{
		public DataPresenterOffice2k7Black() { }

		public partial class Locator
		{
			public Locator() { }
		}
	}
}
