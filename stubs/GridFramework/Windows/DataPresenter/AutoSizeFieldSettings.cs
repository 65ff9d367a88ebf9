// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.AutoSizeFieldSettings (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class AutoSizeFieldSettings
	{
		public AutoSizeFieldSettings() { }
		public Infragistics.Windows.DataPresenter.FieldAutoSizeOptions Options { get; set; }
		public AutoSizeFieldSettings(Infragistics.Windows.DataPresenter.FieldAutoSizeOptions p0, object p1) { }
	}
}
