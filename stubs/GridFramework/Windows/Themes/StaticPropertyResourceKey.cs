// Stand-in for the grid vendor's Infragistics.Windows.Themes.StaticPropertyResourceKey (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes
{
	public partial class StaticPropertyResourceKey : System.Windows.ResourceKey
	{
		public StaticPropertyResourceKey() { }
		public StaticPropertyResourceKey(System.Type p0, string p1) { }
		public override System.Reflection.Assembly Assembly { get { return default; } }
	}
}
