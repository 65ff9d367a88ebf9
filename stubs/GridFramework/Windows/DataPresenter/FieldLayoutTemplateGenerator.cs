// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.FieldLayoutTemplateGenerator (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class FieldLayoutTemplateGenerator
	{
		public FieldLayoutTemplateGenerator() { }
		public System.Windows.Controls.Grid TemplateGrid { get; set; }
		public System.Windows.Controls.RowDefinition DefaultRowDefinition { get; set; }
		public System.Windows.Controls.ColumnDefinition DefaultColumnDefinition { get; set; }
		public void GenerateTemplates() { }
		public bool IsGeneratingTemplates { get; set; }
		public virtual Infragistics.Windows.DataPresenter.CellPresentation CellPresentation { get; set; }
		public FieldLayoutTemplateGenerator(Infragistics.Windows.DataPresenter.FieldLayout p0) { }
		internal virtual bool AreRecordsArrangedInRowsAndCols { get; set; }
		public virtual System.Windows.Controls.Orientation LogicalOrientation { get; set; }
		internal Infragistics.Windows.DataPresenter.GridFieldMap GridFieldMap { get; set; }
		public virtual Infragistics.Windows.DataPresenter.PanelNavigationDirection GetRecordNavigationDirectionFromCellNavigationDirection(Infragistics.Windows.DataPresenter.PanelNavigationDirection p0) { return default; }
		public virtual bool HasLogicalOrientation { get; set; }
		public Infragistics.Windows.DataPresenter.FieldLayout FieldLayout { get; set; }
		public System.Windows.DataTemplate GeneratedVirtualRecordContentAreaTemplate { get; set; }
		public System.Windows.DataTemplate TemplateDataRecordContentAreaTemplate { get; set; }
		public System.Windows.DataTemplate GeneratedSummaryRecordContentAreaTemplate { get; set; }
		public virtual Infragistics.Windows.DataPresenter.CellContentAlignment PrimaryFieldDefaultCellContentAlignment { get; set; }
		public virtual bool SupportsLabelHeaders { get; set; }
		public virtual Infragistics.Windows.DataPresenter.CellContentAlignment DefaultCellContentAlignment { get; set; }
		protected virtual Infragistics.Windows.DataPresenter.AutoArrangePrimaryFieldReservation DefaultAutoArrangePrimaryFieldReservation { get; set; }
		public virtual Infragistics.Windows.DataPresenter.AutoArrangeCells DefaultAutoArrangeCells { get; set; }
		public void InvalidateGeneratedTemplates() { }
	}
}
