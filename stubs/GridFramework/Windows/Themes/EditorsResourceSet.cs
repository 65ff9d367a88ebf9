// Stand-in for the grid vendor's Infragistics.Windows.Themes.EditorsResourceSet<T> (its assembly is not
// available): the members the copied grid code uses, with plain bodies.
namespace Infragistics.Windows.Themes
{
	public partial class EditorsResourceSet<T>
	{
		public static ResourceSetLocator Location { get; } = new ResourceSetLocator { Grouping = "Editors" };
	}
}
