// Stand-in for the grid vendor's Infragistics.Windows.Themes.PrimitivesResourceSet<T> (its assembly is not
// available): the members the copied grid code uses, with plain bodies.
namespace Infragistics.Windows.Themes
{
	public partial class PrimitivesResourceSet<T>
	{
		public static ResourceSetLocator Location { get; } = new ResourceSetLocator { Grouping = "Primitives" };
	}
}
