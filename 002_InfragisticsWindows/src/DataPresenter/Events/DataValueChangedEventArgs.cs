namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.DataValueChanged"/> event.
    /// </summary>
    /// <remarks>
    /// Note that the event associated with these properties is raised when a <see cref="CellValuePresenter"/> object's <see cref="DataValue"/> property is changed.
    /// </remarks>
    public class DataValueChangedEventArgs : System.Windows.RoutedEventArgs
    {
		#region Private Members

		private DataRecord					_record;
		private Field						_field;
		private CellValuePresenter			_cellValuePresenter;
		private System.Collections.Generic.IList<DataValueInfo> _valueHistory;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DataValueChangedEventArgs"/> class.
		/// </summary>
		/// <param name="record">The <see cref="DataRecord"/> object associated with the data value being changed.</param>
		/// <param name="field">The <see cref="Field"/> object associated with the data value being changed.</param>
		/// <param name="cellValuePresenter">The <see cref="CellValuePresenter"/> object whose <see cref="DataValue"/> property's value just changed.</param>
		/// <param name="valueHistory">A list of the old data values.</param>
		internal DataValueChangedEventArgs(DataRecord	record, Field field, CellValuePresenter cellValuePresenter,	System.Collections.Generic.IList<DataValueInfo> valueHistory)
        {
            this._record     = record;
            this._field      = field;
            this._cellValuePresenter     = cellValuePresenter;
            this._valueHistory = valueHistory;
        } 

		#endregion //Constructor

		#region Public Properties

		#region CellValuePresenter

		/// <summary>
		/// Returns the <see cref="CellValuePresenter"/> object whose <see cref="DataValue"/> was changed.
		/// </summary>
		public CellValuePresenter CellValuePresenter
		{
			get { return this._cellValuePresenter; }
		} 

		#endregion //CellValuePresenter
    
		#region Field

		/// <summary>
		/// Returns the <see cref="Field"/> object associated with the <see cref="CellValuePresenter"/>.
		/// </summary>
		public Field Field
		{
			get { return this._field; }
		} 

		#endregion //Field

		#region Record

		/// <summary>
		/// Returns the <see cref="DataRecord"/> object associated with the <see cref="CellValuePresenter"/>.
		/// </summary>
		public DataRecord Record
		{
			get { return this._record; }
		} 

		#endregion //Record

		#region ValueHistory

		/// <summary>
		/// Returns a read-only list of <see cref="DataValueInfo"/> objects detailing the values that were previously bound to the <see cref="CellValuePresenter"/>.
		/// </summary>
		public System.Collections.Generic.IList<DataValueInfo> ValueHistory
		{
			get { return this._valueHistory; }
		} 

		#endregion //ValueHistory	
  
		#endregion //Public Properties
    }
}
