// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FilterCellCollection (its assembly is
// not available): the cells of a filter record, as the copied grid code indexes them.
namespace Infragistics.Windows.DataPresenter
{
	public partial class FilterCellCollection : CellCollection
	{
		public new FilterCell this[Field field] { get { return default; } }
	}
}
