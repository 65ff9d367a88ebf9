// Stand-in for the grid vendor's Infragistics.Windows.Themes.AssemblyResourceSetLoader (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes
{
	public partial class AssemblyResourceSetLoader
	{
		public AssemblyResourceSetLoader() { }
		public static void RegisterResourceSet(object p0) { }
		protected virtual void OnRegisterResourceSets(string groupingName) { }
	}
}
