using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Event arguments for clipboard operations.
	/// </summary>
	public abstract class ClipboardOperationEventArgs : CancelableRoutedEventArgs
	{
		#region Private Members

		private CellValueHolderCollection _values;

		#endregion // Private Members

		#region Constructor

        internal ClipboardOperationEventArgs(CellValueHolderCollection values)
		{
			_values = values;
		} 

		#endregion // Constructor

		#region Public Properties

			#region FieldCount

		/// <summary>
		/// Returns the number of columns in the cell matrix.
		/// </summary>
		public int FieldCount
		{
			get
			{
				return Values.FieldCount;
			}
		} 

			#endregion //FieldCount

			#region RecordCount

		/// <summary>
		/// Returns the number of rows in the cell matrix.
		/// </summary>
		public int RecordCount
		{
			get
			{
				return Values.RecordCount;
			}
		} 

			#endregion //RecordCount

			#region Values

		/// <summary>
		/// Returns a collection of values that will be copied.
		/// </summary>
		/// <remarks>
		/// <para class="notes"><note type="caution">Values exposed through this collection are immutable.<br />If the destination structure is different an excpetion will be thrown when the PasteOperation event is raised.</note><note type="caution">Setting or Caching values from that other structures in the paste or copying operations is not necessarily recommended because the order may change depending on the mapping operations. For example if the user is sorting records as part of the paste operation then that order might not be reflected by the respective collections.</note></para>
		/// </remarks>
		public CellValueHolderCollection Values
		{
			get
			{
				return _values;
			}
		}

			#endregion //Values	
    
		#endregion //Public Properties
	}
}
