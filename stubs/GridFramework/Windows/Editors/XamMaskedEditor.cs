// Stand-in for the grid vendor's Infragistics.Windows.Editors.XamMaskedEditor (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Editors
{
	public partial class XamMaskedEditor : TextEditorBase
	{
		public XamMaskedEditor() { }
		public Infragistics.Windows.Editors.SectionsCollection Sections { get; set; }
	}
}
