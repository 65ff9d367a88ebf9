// Stand-in for the grid vendor's Infragistics.Windows.Themes.Internal.DataPresenterRoyale (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes.Internal
{
	public partial class DataPresenterRoyale
	{
		public DataPresenterRoyale() { }

		public partial class Locator
		{
			public Locator() { }
		}
	}
}
