using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.CellDeactivating"/> event.
    /// </summary>
    public class CellDeactivatingEventArgs : CancelableRoutedEventArgs
    {
		#region Private Members

		private Cell cell;

		#endregion //Private Members

		#region Constructor

		/// <summary>
        /// Initializes a new instance of the <see cref="CellDeactivatingEventArgs"/> class.
        /// </summary>
        /// <param name="cell">The cell that is being deactivated.</param>
        internal CellDeactivatingEventArgs(Cell cell)
        {						  
            this.cell = cell;
        } 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
        /// Gets the <see cref="Cell"/> that is being deactivated.
        /// </summary>
        public Cell Cell
        {
            get { return this.cell; }
        } 

		#endregion //Public Properties
    }
}
