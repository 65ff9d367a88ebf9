using System;
using Microsoft.Win32;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Event arguments for pasting cell values from the clipboard.
	/// </summary>
	public class ClipboardPastingEventArgs : ClipboardOperationEventArgs
	{
		#region Private Members

		private System.Windows.IDataObject _dataObject;

		#endregion // Private Members

		#region Constructor

		internal ClipboardPastingEventArgs(CellValueHolderCollection values, System.Windows.IDataObject dataObject)
			: base(values)
		{
			_dataObject = dataObject;
		} 

		#endregion // Constructor

		#region Public Properties

			#region DataObject

		/// <summary>
		/// Gets the <see cref="System.Windows.IDataObject"/> object that holds the cell matrix data to paste.
		/// </summary>
		/// <remarks>
		/// <para class="notes"><note type="caution">The contents of the data can change so the referenced information may or may not be relevant.</note></para>
		/// </remarks>
		public System.Windows.IDataObject DataObject
		{
			get
			{
				return _dataObject;
			}
		} 

			#endregion //DataObject	

		#endregion //Public Properties

		#region Methods

		#region GetTargetCell

		/// <summary>
		/// Gets the <see cref="Cell"/> at the specified index in the target cell matrix.
		/// </summary>
		/// <param name="row">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.RecordCount"/>.</param>
		/// <param name="column">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.FieldCount"/>.</param>
		/// <returns>The cell at the specified index.</returns>
		public Cell GetTargetCell(int row, int column)
		{
			return this.Values.GetCell(row, column);
		}

		#endregion //GetTargetCell

		#region GetTargetField

		/// <summary>
		/// Gets the <see cref="Field"/> object associated with the specified column in the target cell matrix.
		/// </summary>
		/// <param name="column">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.FieldCount"/>.</param>
		/// <returns>The Field at the specified column.</returns>
		public Field GetTargetField(int column)
		{
			return this.Values.GetField(column);
		}

		#endregion //GetTargetField

		#region GetTargetFieldIndex

		/// <summary>
		/// Returns the index of the specified field within the target field collection.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> object.</param>
		/// <returns>The (zero-based) index of the field.</returns>
		public int GetTargetFieldIndex(Field field)
		{
			return this.Values.IndexOf(field);
		}

		#endregion //GetTargetFieldIndex


		#region GetTargetRecord

		/// <summary>
		/// Gets the <see cref="DataRecord"/> at the specified index in the target cell matrix.
		/// </summary>
		/// <param name="row">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.RecordCount"/>.</param>
		/// <returns>The DataRecord at the specified index.</returns>
		public DataRecord GetTargetRecord(int row)
		{
			return this.Values.GetRecord(row);
		}

		#endregion //GetTargetRecord

		#region GetTargetRecordIndex

		/// <summary>
		/// Returns the index of the specified record within the target record collection.
		/// </summary>
		/// <remarks>
		/// The index is expressed as the count of 'visible' siblings (as exposed by a collection's GetItem method where it represents the number of siblings that can be seen, after expansions are taken into account) that precede the record.
		/// </remarks>
		/// <param name="record">The <see cref="DataRecord"/> object whose index is to be retrieved.</param>
		/// <returns>The index of the record.</returns>
		public int GetTargetRecordIndex( DataRecord record )
		{
			return this.Values.IndexOf(record);
		}

		#endregion //GetTargetRecordIndex

		#endregion //Methods
	}
}
