// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldLayoutItemBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	internal partial class FieldLayoutItemBase : Infragistics.Controls.Layouts.Primitives.ILayoutItem
	{
		public FieldLayoutItemBase() { }
		public virtual Infragistics.Windows.DataPresenter.ItemSizeType SizeTypeWidth { get; set; }
		public virtual Infragistics.Windows.DataPresenter.ItemSizeType SizeTypeHeight { get; set; }
		public virtual void SetPreferredWidth(double p0, Infragistics.Windows.DataPresenter.ItemSizeType p1) { }
		public virtual void SetPreferredHeight(double p0, Infragistics.Windows.DataPresenter.ItemSizeType p1) { }
		public virtual Infragistics.Windows.DataPresenter.DataRecordSizingMode RecordSizingMode { get; set; }
		public virtual double GetSize(Infragistics.Windows.DataPresenter.LayoutItemSize p0) { return default; }
		public virtual Infragistics.Windows.DataPresenter.FixedFieldLocation FixedLocation { get; set; }
		public double GetDefaultCellSize(Infragistics.Windows.DataPresenter.LayoutItemSize p0, object p1) { return default; }
		public double GetDefaultLabelSize(Infragistics.Windows.DataPresenter.LayoutItemSize p0, object p1) { return default; }
		public bool IsLabel { get; set; }
		public double GetSynchronizedSize(Infragistics.Windows.DataPresenter.LayoutItemSize p0, object p1) { return default; }
		public static bool ShouldSynchronize(Infragistics.Windows.DataPresenter.LayoutItemSize p0, Infragistics.Windows.DataPresenter.Field p1) { return default; }
		public void OnWidthChanged() { }
		public void OnHeightChanged() { }
		public FieldLayoutItemBase(Infragistics.Windows.DataPresenter.Field p0, bool p1) { }
		public Infragistics.Windows.DataPresenter.Field Field { get; set; }
		protected virtual System.Windows.Visibility GetVisibility() { return default; }
		public System.Windows.Visibility Visibility { get; set; }
	}
}
