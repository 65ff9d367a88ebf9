using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Event arguments for the <see cref="DataPresenterBase.CellUpdating"/> event.
    /// </summary>
    public class CellUpdatingEventArgs : CancelableRoutedEventArgs
    {
		#region Private Members

		private DataRecord	_record;
		private Field		_field;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CellUpdatingEventArgs"/> class.
		/// </summary>
		/// <param name="record">The record associated with the updated cell.</param>
		/// <param name="field">The Field associated with the updated cell.</param>
		internal CellUpdatingEventArgs(DataRecord record, Field field)
        {
            this._record     = record;
            this._field = field;
        } 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns the <see cref="Cell"/> whose value is to be updated.
		/// </summary>
        public Cell Cell
        {
            get { return this._record.Cells[this._field]; }
        }

		/// <summary>
		/// Returns the <see cref="Field"/> object associated with the cell whose value is to be updated.
		/// </summary>
        public Field Field
        {
            get { return this._field; }
        }

		/// <summary>
		/// Returns the <see cref="DataRecord"/> object associated with the cell whose value is to be updated.
		/// </summary>
        public DataRecord Record
        {
            get { return this._record; }
        } 

		#endregion //Public Properties
	}
}
