/*
 * Orders cells by where they appear: first by the position of their records, then by the
 * navigation index of their fields. Two singleton comparers built on ClassComparer do the work.
 * The field comparer also ranks fields from different layouts by layout index and puts a field
 * with no layout ahead of one that has a layout.
 */
using System;
namespace Infragistics.Windows.DataPresenter
{
	using System.Collections.Generic;

	internal class CellVisiblePositionComparer : Infragistics.Windows.Helpers.ClassComparer<Cell>
	{
		#region Constructor

		private CellVisiblePositionComparer()
		{
		}

		#endregion // Constructor

		#region Cell Overrides

		#region CompareOverride

		protected override int CompareOverride(Cell x, Cell y)
		{
			// Record order decides. The field comparison only breaks ties between cells whose
			// records compare equal.
			int result = RecordVisiblePositionComparer.Instance.Compare(x.Record, y.Record);

			if (result == 0)
				result = FieldNavigationIndexComparer.Instance.Compare(x.Field, y.Field);

			return result;
		}
		#endregion //CompareOverride

		#endregion // Record Overrides

		internal static readonly IComparer<Cell> Instance = new CellVisiblePositionComparer();
	}

	internal class FieldNavigationIndexComparer : Infragistics.Windows.Helpers.ClassComparer<Field>
	{
		#region Constructor

		private FieldNavigationIndexComparer()
		{
		}

		#endregion // Constructor

		#region Field Overrides

		#region CompareOverride

		protected override int CompareOverride(Field x, Field y)
		{
			// A shared owner, including two null owners, compares by NavigationIndex.
			if (x.Owner == y.Owner)
			{
				int xIndex = x.NavigationIndex;
				return xIndex.CompareTo(y.NavigationIndex);
			}

			// A field may have a null FieldLayout
			if (x.Owner == null)
			{
				if (y.Owner == null)
				{
					return 0;
				}

				return -1;
			}

			if (y.Owner == null)
			{
				return 1;
			}

			// Fields from different layouts sort by layout Index, so any field of layout 0 comes
			// before any field of layout 1, whatever their navigation indexes.
			return x.Owner.Index.CompareTo(y.Owner.Index);
		}

		#endregion // CompareOverride

		#endregion // Record Overrides

		#region Member Variables

		internal static readonly IComparer<Field> Instance = new FieldNavigationIndexComparer();

		#endregion // Member Variables
	}
}
