// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.LayoutItem (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class LayoutItem : Infragistics.Controls.Layouts.Primitives.ILayoutItem
	{
		public LayoutItem() { }
		public virtual double GetSize(Infragistics.Windows.DataPresenter.LayoutItemSize p0) { return default; }
		public virtual double PreferredHeight { get; set; }
		public virtual double PreferredWidth { get; set; }
		public virtual void SetPreferredWidth(double value, Infragistics.Windows.DataPresenter.ItemSizeType type) { }
		public virtual void SetPreferredHeight(double value, Infragistics.Windows.DataPresenter.ItemSizeType type) { }
		protected virtual System.Windows.Visibility GetVisibility() { return default; }
		public System.Windows.Visibility Visibility { get; set; }
	}
}
