namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.CellActivated"/> event.
    /// </summary>
    public class CellActivatedEventArgs : System.Windows.RoutedEventArgs
    {
		#region Private Members

		private Cell cell;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CellActivatedEventArgs"/> class.
		/// </summary>
		/// <param name="cell">The cell that was activated.</param>
		internal CellActivatedEventArgs(Cell cell)
        {
            this.cell = cell;
        } 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
        /// Gets the cell that was activated
        /// </summary>
        public Cell Cell
        {
            get { return this.cell; }
        } 

		#endregion //Public Properties
	}
}
