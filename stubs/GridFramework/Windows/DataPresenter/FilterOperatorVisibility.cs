// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilterOperatorVisibility (its assembly is not available):
// the values the copied grid code uses.
namespace Infragistics.Windows.DataPresenter
{
	public enum FilterOperatorVisibility
	{
		Visible,
	}
}
