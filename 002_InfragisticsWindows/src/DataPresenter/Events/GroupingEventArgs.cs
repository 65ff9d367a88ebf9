using System;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.Grouping"/> event
    /// </summary>
    public class GroupingEventArgs : CancelableRoutedEventArgs
    {
		#region Private Members

		private FieldLayout _layout;
		private FieldSortDescription[] _groups;

		#endregion Private Members

		#region Constructor

		/// <summary>
        /// Initializes a new instance of the <see cref="GroupingEventArgs"/> class.
        /// </summary>
        /// <param name="layout">The <see cref="FieldLayout"/> object whose records will be affected by the grouping operation.</param>
        /// <param name="groups">Array of <see cref="FieldSortDescription"/> objects defining the proposed groups.</param>
        public GroupingEventArgs(FieldLayout layout, FieldSortDescription[] groups)
        {
            this._groups = groups;
            this._layout = layout;
        } 

		#endregion //Constructor

		#region Public Properties

		#region FieldLayout

		/// <summary>
		/// Returns the <see cref="FieldLayout"/> whose records will be affected by the grouping operation.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return this._layout; }
		}

		#endregion //FiledLayout

		#region Groups

		/// <summary>
		/// Returns an array of <see cref="FieldSortDescription"/> objects defining the proposed groups.
		/// </summary>
		public FieldSortDescription[] Groups
		{
			get
			{
				return this._groups;
			}
		} 

		#endregion // Groups

		#endregion // Public Properties
	}
}
