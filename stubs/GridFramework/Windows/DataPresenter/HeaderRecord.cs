// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.HeaderRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class HeaderRecord : Record
	{
		public HeaderRecord() { }
		public Infragistics.Windows.DataPresenter.Record AttachedToRecord { get; set; }
	}
}
