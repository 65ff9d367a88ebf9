using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.CellActivating"/> event.
    /// </summary>
    public class CellActivatingEventArgs : CancelableRoutedEventArgs
    {
		#region Private Members

		private Cell cell;

		#endregion //Private Members

		#region Constructor

		internal CellActivatingEventArgs(Cell cell)
        {						  
            this.cell = cell;
        }  

		#endregion //Constructor

		#region Public Properties

		/// <summary>
        /// Gets the cell to be activated.
        /// </summary>
        public Cell Cell
        {
            get { return cell; }
        } 

		#endregion //Public Properties
    }
}
