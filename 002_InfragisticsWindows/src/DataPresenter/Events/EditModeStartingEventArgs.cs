using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Event arguments for the <see cref="DataPresenterBase.EditModeStarting"/> event.
    /// </summary>
    public class EditModeStartingEventArgs : EditModeEventArgs
    {
		#region Private Members

		private bool cancel;

		#endregion //Private Members

		#region Constructor

		/// <summary>
        /// Initializes a new instance of the <see cref="EditModeStartingEventArgs"/> class.
        /// </summary>
        /// <param name="cell">The <see cref="Cell"/> object in edit mode.</param>
        /// <param name="editor">The <see cref="ValueEditor"/> object that is active in the cell.</param>
        public EditModeStartingEventArgs(Cell cell, ValueEditor editor)
            : base(cell, editor)
        {
        } 

		#endregion //Constructor

		#region Public Properties

		#region Cancel

		/// <summary>
		/// Gets/sets a value that indicates whether the associated cell has been cancelled from entering edit mode.
		/// </summary>
        public bool Cancel
        {
            get { return this.cancel; }
            set { this.cancel = value; }
        }

		#endregion //Cancel

		#endregion
	}
}
