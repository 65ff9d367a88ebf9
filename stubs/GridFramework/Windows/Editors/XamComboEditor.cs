// Stand-in for the grid vendor's Infragistics.Windows.Editors.XamComboEditor (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Editors
{
	public partial class XamComboEditor : ValueEditor
	{
		public XamComboEditor() { }
		public object ItemsProvider { get; set; }
	}
}
