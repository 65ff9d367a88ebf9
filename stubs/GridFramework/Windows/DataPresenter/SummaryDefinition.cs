// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.SummaryDefinition (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class SummaryDefinition
	{
		public SummaryDefinition() { }

		public partial class SerializationInfo
		{
			public SerializationInfo() { }
		}
	}
}
