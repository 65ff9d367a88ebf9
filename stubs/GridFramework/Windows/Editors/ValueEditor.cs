// Stand-in for the grid vendor's Infragistics.Windows.Editors.ValueEditor (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Editors
{
	public partial class ValueEditor : System.Windows.Controls.Control
	{
		public ValueEditor() { }
		public bool ValidateValue(object p0, out System.Exception p1) { p1 = default; return default; }
		public void ConvertTextToValue(string p0, out object p1, out System.Exception p2) { p1 = default; p2 = default; }
		public void ConvertValueToText(object p0, out string p1, out System.Exception p2) { p1 = default; p2 = default; }
		public System.Windows.Data.IValueConverter ValueToTextConverterResolved { get; set; }
		public object ValueType { get; set; }
		public bool IsExtentBasedOnValue(System.Windows.Controls.Orientation p0) { return default; }
	}
}
