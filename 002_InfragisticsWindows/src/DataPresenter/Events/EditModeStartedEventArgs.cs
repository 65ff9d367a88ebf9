using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Event arguments for the <see cref="DataPresenterBase.EditModeStarted"/> event.
    /// </summary>
    public class EditModeStartedEventArgs : EditModeEventArgs
    {
		#region Constructor

		/// <summary>
        /// Initializes an instance of the <see cref="EditModeStartedEventArgs"/> class.
        /// </summary>
        /// <param name="cell">The <see cref="Cell"/> object in edit mode.</param>
        /// <param name="editor">The <see cref="ValueEditor"/> object that is active in the cell.</param>
        public EditModeStartedEventArgs(Cell cell, ValueEditor editor)
            : base(cell, editor)
        {
        } 

		#endregion //Constructor
    }
}
