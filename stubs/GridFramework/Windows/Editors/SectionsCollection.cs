// Stand-in for the grid vendor's Infragistics.Windows.Editors.SectionsCollection (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Editors
{
	public partial class SectionsCollection : System.Collections.Generic.List<object>
	{
		public SectionsCollection() { }
	}
}
