// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.TemplateDataRecord (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class TemplateDataRecord : DataRecord
	{
		public TemplateDataRecord() : base(null, null) { }
		public TemplateDataRecord(Infragistics.Windows.DataPresenter.FieldLayout p0, Infragistics.Windows.DataPresenter.RecordCollectionBase p1) : base(p0, p1) { }
	}
}
