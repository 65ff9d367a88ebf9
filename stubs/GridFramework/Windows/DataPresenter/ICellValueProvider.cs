// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ICellValueProvider (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public interface ICellValueProvider
	{
		Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; }
		Infragistics.Windows.DataPresenter.CellValueHolder GetValue(Infragistics.Windows.DataPresenter.CellKey p0);
		Infragistics.Windows.DataPresenter.CellValueHolder GetValue(int p0, int p1);
		Infragistics.Windows.DataPresenter.ICellValueProvider GetCurrentCellValues(bool p0);
		void ReplaceRecord(int p0, Infragistics.Windows.DataPresenter.DataRecord p1);
		Infragistics.Windows.DataPresenter.Field GetField(int p0);
		int FieldCount { get; }
		Infragistics.Windows.DataPresenter.DataRecord GetRecord(int p0);
		int RecordCount { get; }
	}
}
