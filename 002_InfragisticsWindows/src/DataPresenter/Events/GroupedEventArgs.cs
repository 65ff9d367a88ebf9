namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.Grouped"/> event
    /// </summary>
    public class GroupedEventArgs : System.Windows.RoutedEventArgs
    {
		#region Private Members

		private FieldLayout _layout;
		private FieldSortDescription[] _groups;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupedEventArgs"/> class.
		/// </summary>
		/// <param name="layout">The <see cref="FieldLayout"/> whose records were effected.</param>
		/// <param name="groups">The groups that were defined.</param>
        public GroupedEventArgs(FieldLayout layout, FieldSortDescription[] groups)
        {
            this._layout = layout;
            this._groups = groups;
        } 

		#endregion //Constructor

		#region Public Properties

		#region FieldLayout

		/// <summary>
		/// Returns the <see cref="FieldLayout"/> whose records were effected.
		/// </summary>
        public FieldLayout FieldLayout
        {
            get { return this._layout; }
        }

		#endregion //fieldlayout

		#region Groups

		/// <summary>
		/// Returns an array of the <see cref="FieldSortDescription"/> objects corresponding to the groups that were defined.
		/// </summary>
        public FieldSortDescription[] Groups
        {
            get
            {
                return this._groups;
            }
        } 

		#endregion //Groups

        #endregion //Public Properties
    }
}
