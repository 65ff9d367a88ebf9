// Stand-in for the grid vendor's Infragistics.Shared.DynamicResourceString (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Shared
{
	public partial class DynamicResourceString
	{
		public DynamicResourceString() { }

		public partial class ID
		{
			public ID() { }
			public ID(System.Globalization.CultureInfo p0, string p1, object[] p2) { }
		}
		public DynamicResourceString(Infragistics.Shared.ResourceCustomizer p0, System.Globalization.CultureInfo p1, string p2, object[] p3) { }
		protected virtual string GetStringFromResource(string resourceName, System.Globalization.CultureInfo culture) { return default; }
	}
}
