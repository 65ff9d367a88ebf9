// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.CustomizationsManager (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class CustomizationsManager
	{
		public CustomizationsManager() { }
		public CustomizationsManager(Infragistics.Windows.DataPresenter.DataPresenterBase p0) { }
		public void ClearCustomizations(Infragistics.Windows.DataPresenter.CustomizationType p0) { }
		public string SaveCustomizations() { return default; }
		public void SaveCustomizations(System.IO.Stream p0) { }
		public void LoadCustomizations(object p0) { }
	}
}
