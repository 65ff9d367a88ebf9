// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SummaryResult (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SummaryResult : System.ComponentModel.INotifyPropertyChanged
	{
		public SummaryResult() { }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public bool IsDirty(bool p0) { return default; }
		public void EnsureCalculated() { }
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
