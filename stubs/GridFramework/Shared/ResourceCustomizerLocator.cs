// Stand-in for the grid vendor's Infragistics.Shared.ResourceCustomizerLocator (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Shared
{
	public partial class ResourceCustomizerLocator
	{
		public ResourceCustomizerLocator() { }
		public static Infragistics.Shared.ResourceCustomizer Customizer { get; set; }
	}
}
