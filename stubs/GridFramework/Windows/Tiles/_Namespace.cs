// Stand-in for the grid vendor's namespace Infragistics.Windows.Tiles: the copied grid code imports it; no type of it is called.
namespace Infragistics.Windows.Tiles
{
}
