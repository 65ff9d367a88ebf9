/*
 * Singleton comparer that orders records by their visible position.
 */
namespace Infragistics.Windows.DataPresenter
{
	using System.Collections.Generic;

	#region RecordVisiblePositionComparer Class

	internal class RecordVisiblePositionComparer : Infragistics.Windows.Helpers.ClassComparer<Record>
	{
		#region Constructor

		private RecordVisiblePositionComparer()
		{
		}

		#endregion // Constructor

        #region Base class overrides

        #region CompareOverride

        /// <summary>
        /// Siblings in the same ParentCollection compare by VisibleIndex. Records from different
        /// collections fall back to OverallSelectionPosition.
        /// </summary>
        protected override int CompareOverride(Record x, Record y)
        {
			// Since we only compare groupbyrecords in the same collection first,
			// we should compare them by the VisibleIndex not the OverallPosition.
			//
			if (x.ParentCollection == y.ParentCollection)
				return x.VisibleIndex.CompareTo(y.VisibleIndex);

            return x.OverallSelectionPosition.CompareTo(y.OverallSelectionPosition);
        }

        #endregion //CompareOverride

        #endregion // Base class overrides

        #region Member Variables

		internal static readonly IComparer<Record> Instance = new RecordVisiblePositionComparer();

        #endregion // Member Variables
    }

	#endregion // RecordVisiblePositionComparer Class
}
