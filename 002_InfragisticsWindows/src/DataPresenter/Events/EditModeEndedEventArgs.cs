using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Event arguments for the <see cref="DataPresenterBase.EditModeEnded"/> event.
    /// </summary>
    public class EditModeEndedEventArgs : EditModeEventArgs
    {
		#region Private Members

		private bool changesAccepted;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeEndedEventArgs"/> class.
		/// </summary>
		/// <param name="cell">The <see cref="Cell"/> object in edit mode.</param>
		/// <param name="editor">The <see cref="ValueEditor"/> object that is active in the cell.</param>
		/// <param name="changesAccepted">Indicates whether changes made to the cell were accepted.</param>
		public EditModeEndedEventArgs(Cell cell, ValueEditor editor, bool changesAccepted)
			: base(cell, editor)
		{
			this.changesAccepted = changesAccepted;
		} 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns a value that indicates whether the changes made to the associated cell before the edit mode ended were committed to the data store.
		/// </summary>
        public bool ChangesAccepted
        {
            get { return this.changesAccepted; }
        }

		#endregion
   }
}
