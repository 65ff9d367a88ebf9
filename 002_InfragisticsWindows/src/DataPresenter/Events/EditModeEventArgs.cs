using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Event arguments for edit mode events.
	/// </summary>
	public abstract class EditModeEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Cell			cell;
		private ValueEditor		editor;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeEventArgs"/> class.
		/// </summary>
		/// <param name="cell">The <see cref="Cell"/> object in edit mode.</param>
		/// <param name="editor">The <see cref="ValueEditor"/> object that is active in the cell.</param>
		protected EditModeEventArgs( Cell cell, ValueEditor editor )
		{
			this.cell   = cell;
			this.editor = editor;
		} 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns a reference to the <see cref="Cell"/> object in edit mode.
		/// </summary>
        public Cell Cell
        {
            get { return this.cell; }
        }

		/// <summary>
		/// Returns a reference to the <see cref="ValueEditor"/> object associated with the <see cref="Cell"/>. Note that a clone of the editor is exposed rather than the editor itself. This is due to a potential issue resulting from the fact that editors are re-used by the editing infrastructure, such that the value property of an existing editor instance will not be completely static, but will rather sometimes reflect a different CellValuePresenter's value. As such, cloning allows us to ensure that the value reported by the editor will appropriately reflect the data value associated with the provided cell.
		/// </summary>
        public ValueEditor Editor
        {
            get { return this.editor; }
        } 

		#endregion //Pubilc Properties
  }
}
