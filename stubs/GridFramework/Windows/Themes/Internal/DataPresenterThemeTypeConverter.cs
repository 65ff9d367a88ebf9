// Stand-in for the grid vendor's Infragistics.Windows.Themes.Internal.DataPresenterThemeTypeConverter (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Themes.Internal
{
	public partial class DataPresenterThemeTypeConverter : System.ComponentModel.StringConverter
	{
		public DataPresenterThemeTypeConverter() { }
	}
}
