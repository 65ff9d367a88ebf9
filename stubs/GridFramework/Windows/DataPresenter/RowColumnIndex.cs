// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.RowColumnIndex (its assembly is not
// available): a row and column position, as the clipboard code compares it.
namespace Infragistics.Windows.DataPresenter
{
	public partial class RowColumnIndex
	{
		public RowColumnIndex() { }

		public RowColumnIndex(int row, int column)
		{
			this.Row = row;
			this.Column = column;
		}

		public int Row { get; set; }
		public int Column { get; set; }

		public bool Equals(int row, int column)
		{
			return this.Row == row && this.Column == column;
		}
	}
}
