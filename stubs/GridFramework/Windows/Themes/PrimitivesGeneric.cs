// Stand-in for the grid vendor's Infragistics.Windows.Themes.PrimitivesGeneric (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes
{
	public partial class PrimitivesGeneric
	{
		public PrimitivesGeneric() { }

		public partial class Locator
		{
			public Locator() { }
		}
		public static System.Windows.ResourceDictionary Instance { get; set; }
	}
}
