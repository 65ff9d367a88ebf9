// Stand-in for the grid vendor's Infragistics.Shared.ResourceCustomizer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Shared
{
	public partial class ResourceCustomizer
	{
		public ResourceCustomizer() { }
		public string GetCustomizedString(string p0) { return default; }
	}
}
