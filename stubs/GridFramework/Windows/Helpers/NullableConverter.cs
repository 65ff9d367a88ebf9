// Stand-in for the grid vendor's Infragistics.Windows.Helpers.NullableConverter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Helpers
{
	public partial class NullableConverter<T>
	{
		public NullableConverter() { }
	}
}
