// Stand-in for the grid vendor's Infragistics.Windows.Editors.TextEditorBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Editors
{
	public partial class TextEditorBase : ValueEditor
	{
		public TextEditorBase() { }
		public void ConvertDisplayTextToValue(string p0, out object p1, out System.Exception p2) { p1 = default; p2 = default; }
		public void ConvertValueToDisplayText(object p0, out string p1, out System.Exception p2) { p1 = default; p2 = default; }
		public System.Windows.Data.IValueConverter ValueToDisplayTextConverterResolved { get; set; }
	}
}
