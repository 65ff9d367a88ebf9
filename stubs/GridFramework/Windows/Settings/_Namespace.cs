// Stand-in for the grid vendor's namespace Infragistics.Windows.Settings: the copied grid code imports it; no type of it is called.
namespace Infragistics.Windows.Settings
{
}
