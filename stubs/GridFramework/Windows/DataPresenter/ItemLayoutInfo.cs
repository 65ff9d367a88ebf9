// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ItemLayoutInfo (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ItemLayoutInfo
	{
		public ItemLayoutInfo() { }
		public static bool HasSamePosition(Infragistics.Windows.DataPresenter.ItemLayoutInfo p0, Infragistics.Windows.DataPresenter.ItemLayoutInfo p1) { return default; }
		public System.Windows.Visibility Visibility { get; set; }
		public bool HasSamePosition(object p0) { return default; }
		public int ColumnRight { get; set; }
		public int RowBottom { get; set; }
		public bool Contains(int p0, int p1) { return default; }
		public static bool AreEqual(Infragistics.Windows.DataPresenter.ItemLayoutInfo p0, Infragistics.Windows.DataPresenter.ItemLayoutInfo p1) { return default; }
		public int _explicitSetPositionTimeStamp { get; set; }
		public Infragistics.Windows.DataPresenter.FixedFieldLocation _fixedLocation { get; set; }
		public ItemLayoutInfo(object p0, object p1, object p2, object p3) { }
		public bool IsCollapsed { get; set; }
		public ItemLayoutInfo(int p0, int p1) { }
		public int ColumnSpan { get; set; }
		public int RowSpan { get; set; }
		public int Column { get; set; }
		public int Row { get; set; }
		/// <summary>
		/// This stub returns null, while the grid's Clone returns a copy of the layout info.
		/// </summary>
		public Infragistics.Windows.DataPresenter.ItemLayoutInfo Clone() { return default; }
	}
}
