// Stand-in for the grid vendor's Infragistics.Windows.Themes.ResourceSetLocator (its assembly is not available):
// names the theme and grouping of a resource set.
namespace Infragistics.Windows.Themes
{
	public partial class ResourceSetLocator
	{
		public string Theme { get; set; }
		public string Grouping { get; set; }
	}
}
