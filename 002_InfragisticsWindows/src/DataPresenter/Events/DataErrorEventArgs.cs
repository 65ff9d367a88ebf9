using System;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about the <see cref="DataPresenterBase.DataError"/> event.
    /// </summary>
    /// <remarks>
    /// <para class="body">Handling the <b>DataError</b> event is a way to have custom validation apply to the data being displayed in the control. Decisions about how to respond to such errors can be made based on knowledge of what operation was being performed when the error was raised, and the intended behavior for that operation. For example, it may be appropriate to cancel a cell or record update operation, but allow it to continue when no changes are to be accepted.</para>
    /// </remarks>
    public class DataErrorEventArgs : CancelableRoutedEventArgs
    {
		#region Private Members

		DataErrorInfo _info;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DataErrorEventArgs"/> class.
		/// </summary>
		internal DataErrorEventArgs(DataErrorInfo info)
        {
			GridUtilities.ValidateNotNull( info );

			this._info = info;
        } 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
        /// Returns the <see cref="Cell"/> object, if any, associated with the data error event.
        /// </summary>
        public Cell Cell
        {
            get { return this._info.Cell; }
        }

		/// <summary>
        /// Returns the <see cref="DataRecord"/> object, if any, associated with the data error event. 
        /// </summary>
        public DataRecord Record
        {
            get { return this._info.Record; }
        }

		/// <summary>
        /// Returns the <see cref="Exception"/> object, if any, associated with the data error event.
        /// </summary>
        public System.Exception Exception
        {
            get { return this._info.Exception; }
        }

		/// <summary>
        /// Returns the <see cref="Field"/> object, if any, associated with the data error event.
        /// </summary>
        public Field Field
        {
            get { return this._info.Field; }
        }

		/// <summary>
		/// Gets or sets the error message (if any) to be displayed.
		/// </summary>
		public string Message
        {
            get { return this._info.Message; }
            set { this._info.Message = value; }
        }

		/// <summary>
		/// Returns a value from the <see cref="DataErrorOperation"/> enumeration indicating what operation was being performed when the error occurred.
		/// </summary>
        public DataErrorOperation Operation
        {
            get { return this._info.Operation; }
        } 

		#endregion //Public Properties
    }
}
