using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Event arguments for the <see cref="DataPresenterBase.CellChanged"/> event.
    /// </summary>
    public class CellChangedEventArgs : System.Windows.RoutedEventArgs
    {
		#region Private Members

		private Cell cell;
		private ValueEditor editor;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CellChangedEventArgs"/> class.
		/// </summary>
		/// <param name="cell">The cell who's value has changed.</param>
		/// <param name="editor">The editor responsible for displaying and editing the cell value.</param>
		internal CellChangedEventArgs( Cell cell, ValueEditor editor )
		{
			this.cell = cell;
			this.editor = editor;
		} 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns the <see cref="Cell"/> object whose value changed.
		/// </summary>
        public Cell Cell
        {
            get { return this.cell; }
        }

		/// <summary>
		/// Returns the editor associated with the specified cell.
		/// </summary>
		/// <remarks>
		/// <para>Note that a clone of the editor that originated the change event is provided rather than the actual editor. This is due to a potential issue resulting from the fact that editors are re-used by the editing infrastructure, such that the value property of an existing editor instance will not be completely static, but will rather sometimes reflect a different CellValuePresenter's value. As such, cloning is employed both to ensure that the value reported by the editor will appropriately reflect the data value associated with the provided cell, and to ensure additional integrity via the fact that the clone will also obey read-only (and other editor setting) rules.</para>
		/// </remarks>
        public ValueEditor Editor
        {
            get { return this.editor; }
        } 

		#endregion //Public Properties
	}
}
