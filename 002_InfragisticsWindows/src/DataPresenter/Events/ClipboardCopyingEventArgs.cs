using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Event arguments for copying cell values to the clipboard.
	/// </summary>
	public class ClipboardCopyingEventArgs : ClipboardOperationEventArgs
	{
		#region Constructor

        internal ClipboardCopyingEventArgs( ClipboardCellValueHolderCollection values )
			: base( values )
		{
        }		 

		#endregion // Constructor

		#region Methods

			#region GetLabelValueHolder

		/// <summary>
		/// Returns a <see cref="CellValueHolder"/> for the label associated with the specified column in the source cell matrix.
		/// </summary>
		/// <param name="column">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.FieldCount"/>.</param>
		/// <returns>The <see cref="CellValueHolder"/> for the label at the specified column.</returns>
		public CellValueHolder GetLabelValueHolder(int column)
		{
			Field field = GetSourceField( column );

			return GetLabelValueHolder( field );
		}

		/// <summary>
		/// Returns a <see cref="CellValueHolder"/> for the label associated with the specified <see cref="Field"/> in the source cell matrix.
		/// </summary>
		/// <param name="field">A <see cref="Field"/> object whose label value to return.</param>
		/// <returns>The <see cref="CellValueHolder"/> for the label in the specified field.</returns>
		public CellValueHolder GetLabelValueHolder( Field field )
		{
			return ( ( ClipboardCellValueHolderCollection )this.Values ).GetLabel( field );
		} 

			#endregion //GetLabelValueHolder

			#region GetSourceCell

		/// <summary>
		/// Gets the <see cref="Cell"/> at the specified index in the source cell matrix.
		/// </summary>
		/// <param name="row">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.RecordCount"/>.</param>
		/// <param name="column">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.FieldCount"/>.</param>
		/// <returns>The cell at the specified index.</returns>
		public Cell GetSourceCell( int row, int column )
		{
			return this.Values.GetCell( row, column );
		}

			#endregion //GetSourceCell

			#region GetSourceField

		/// <summary>
		/// Gets the <see cref="Field"/> object associated with the specified column in the source cell matrix.
		/// </summary>
		/// <param name="column">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.FieldCount"/>.</param>
		/// <returns>The Field at the specified column.</returns>
		public Field GetSourceField( int column )
		{
			return this.Values.GetField( column );
		}

			#endregion //GetSourceField

			#region GetSourceFieldIndex

		/// <summary>
		/// Returns the index of the specified field within the source field collection.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> object.</param>
		/// <returns>The (zero-based) index of the field.</returns>
		public int GetSourceFieldIndex( Field field )
		{
			return this.Values.IndexOf( field );
		}

			#endregion //GetSourceFieldIndex

			#region GetSourceRecordIndex

		/// <summary>
		/// Returns the index of the specified record within the source record collection.
		/// </summary>
		/// <remarks>
		/// The index is expressed as the count of 'visible' siblings (as exposed by a collection's GetItem method where it represents the number of siblings that can be seen, after expansions are taken into account) that precede the record.
		/// </remarks>
		/// <param name="record">The <see cref="DataRecord"/> object whose index is to be retrieved.</param>
		/// <returns>The index of the record.</returns>
		public int GetSourceRecordIndex( DataRecord record )
		{
			return this.Values.IndexOf( record );
		}

			#endregion //GetSourceRecordIndex

			#region GetSourceRecord

		/// <summary>
		/// Gets the <see cref="DataRecord"/> at the specified index in the source cell matrix.
		/// </summary>
		/// <param name="row">An integer value greater than or equal to 0 and less than <see cref="ClipboardOperationEventArgs.RecordCount"/>.</param>
		/// <returns>The DataRecord at the specified index.</returns>
		public DataRecord GetSourceRecord( int row )
		{
			return this.Values.GetRecord( row );
		} 

			#endregion //GetSourceRecord

		#endregion //Methods
	}
}
